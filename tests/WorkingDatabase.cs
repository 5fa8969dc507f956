using Business.Services;
using Core;
using Core.Utilities;
using Data;
using System;
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A working copy of a scenario database, made as the program makes one: the file is copied to
    /// a new temporary path, which every service then opens through GlobalSettings. Disposing it
    /// flushes the settings, closes the connections and deletes the copy, as closing a scenario
    /// does. The working file is a setting of the whole process, so tests that use one belong to
    /// the <see cref="WorkingDatabaseCollection"/>.
    /// </summary>
    public sealed class WorkingDatabase : IDisposable
    {
        /// <summary>
        /// A new scenario: a copy of the template.
        /// </summary>
        public WorkingDatabase() : this(Files.GetDatabaseTemplatePath())
        {
        }

        /// <summary>
        /// An opened scenario: a copy of the given file.
        /// </summary>
        public WorkingDatabase(string sourceFilename)
        {
            Filename = Files.GetTemporaryDatabasePath();
            File.Copy(sourceFilename, Filename);
            GlobalSettings.TemporaryDatabaseFilename = Filename;
        }

        public string Filename { get; }

        public void Dispose()
        {
            ServiceManager.Instance.SharedCustomSettingsService?.FlushSettingsToDatabase();
            ServiceManager.Instance.CloseDatabaseConnections();
            EntityDbHelpers.CloseDatabaseConnections();

            GlobalSettings.TemporaryDatabaseFilename = null;
            File.Delete(Filename);
        }
    }

    [CollectionDefinition(Name, DisableParallelization = true)]
    public class WorkingDatabaseCollection
    {
        public const string Name = "Working database";
    }
}
