using Business.Services;
using BusinessObjects;
using Core;
using Core.Utilities;
using Data;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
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

    /// <summary>
    /// A residential run on the working copy, called as ResReportData calls it: the comparison
    /// parameters first, then the run's own parameters, then the result table.
    /// </summary>
    public static class ResidentialRun
    {
        public const string Chloroform = "67-66-3";

        public static void SetChloroformInWater(double concentrationInWater)
        {
            var settings = ServiceManager.Instance.SharedCustomSettingsService;
            settings.SetCustomSetting("Contaminant.CasNumber", Chloroform);
            settings.SetCustomSetting("Contaminant.ExposureRoutesAvailable", "Inhalation and Dermal");
            settings.SetCustomSetting("Contaminant.ConcentrationInWaterInUgL", concentrationInWater);
            settings.SetCustomSetting("Contaminant.ConcentrationInAirInUgL", 0.0);
        }

        public static ModelParameters Run(Dictionary<string, string> overrideSettings, ReportType reportType, bool isDefaultReport, out ObservableCollection<ResultTable> table)
        {
            var settings = ServiceManager.Instance.SharedCustomSettingsService;
            var service = new ResReportService();
            overrideSettings = overrideSettings == null ? null : new Dictionary<string, string>(overrideSettings);

            service.AssignOverrideSettingsForDefaultParameters(settings, overrideSettings, out var defaultOverrides, isDefaultReport);
            service.SetModelParameters(settings, defaultOverrides, out _, ReportType.Default);
            service.SetModelParameters(settings, overrideSettings, out var parameters, reportType);
            table = service.GenerateResultTable(parameters);
            return parameters;
        }
    }

    [CollectionDefinition(Name, DisableParallelization = true)]
    public class WorkingDatabaseCollection
    {
        public const string Name = "Working database";
    }
}
