using System;
using System.Diagnostics;
using System.IO;

namespace Core.Utilities
{
    /// <summary>
    /// The folders and files the program works with: the template database and the other files
    /// shipped beside the program, and the temporary folder that holds the working copy of the
    /// open scenario and the reports made from it.
    /// </summary>
    public static class Files
    {
        /// <summary>
        /// The folder of the database template, the export database and the Excel templates,
        /// beside the program.
        /// </summary>
        public static string GetDatabaseDirectory()
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Constants.DatabaseDirectory);
        }

        /// <summary>
        /// The template that every new scenario is copied from.
        /// </summary>
        public static string GetDatabaseTemplatePath()
        {
            return Path.Combine(GetDatabaseDirectory(), $"{Constants.DatabaseTemplateFilename}.{Constants.DatabaseExtension}");
        }

        /// <summary>
        /// The export database that is handed to the user as a copy.
        /// </summary>
        public static string GetExportDatabasePath()
        {
            return Path.Combine(GetDatabaseDirectory(), $"{Constants.DatabaseFilename}.{Constants.DatabaseExportExtension}");
        }

        /// <summary>
        /// The full path of a file in the special images folder beside the program.
        /// </summary>
        public static string GetSpecialImagesDirectory(string filename)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Constants.SpecialImagesDirectory, filename);
        }

        /// <summary>
        /// The program's folder in the user's temporary folder, created when missing.
        /// </summary>
        public static string GetTemporaryDirectory()
        {
            var directory = Path.Combine(Path.GetTempPath(), Constants.ApplicationDirectory);
            Directory.CreateDirectory(directory);
            return directory;
        }

        /// <summary>
        /// A new, empty folder inside the temporary folder.
        /// </summary>
        public static string GetTemporarySubdirectory()
        {
            var directory = Path.Combine(GetTemporaryDirectory(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            return directory;
        }

        /// <summary>
        /// A new working database path in the temporary folder; the file itself is not created.
        /// </summary>
        public static string GetTemporaryDatabasePath()
        {
            return Path.Combine(GetTemporaryDirectory(), $"{Guid.NewGuid():N}.{Constants.DatabaseExtension}");
        }

        /// <summary>
        /// A file name in the folder that no file has yet: "name.ext", else "name (1).ext",
        /// "name (2).ext" and so on. Returns the full path when returnFullPath is true, otherwise
        /// the file name alone.
        /// </summary>
        public static string GetUniqueFilenameInPath(string directory, string filename, string extension, bool returnFullPath)
        {
            var uniqueFilename = $"{filename}.{extension}";

            for (var i = 1; File.Exists(Path.Combine(directory, uniqueFilename)); i++)
            {
                uniqueFilename = $"{filename} ({i}).{extension}";
            }

            return returnFullPath ? Path.Combine(directory, uniqueFilename) : uniqueFilename;
        }

        /// <summary>
        /// A free full path beside an existing file, with the same name and extension, e.g.
        /// "Site.showermodel" gives "Site (1).showermodel".
        /// </summary>
        public static string GetUniqueFilePathUsingExistingFilePath(string filePath)
        {
            return GetUniqueFilenameInPath(Path.GetDirectoryName(filePath), Path.GetFileNameWithoutExtension(filePath), Path.GetExtension(filePath).TrimStart('.'), true);
        }

        /// <summary>
        /// Deletes the files and folders in the temporary folder; those still held open by
        /// another program are left for the next time.
        /// </summary>
        public static void DeleteTemporaryFiles()
        {
            var directory = new DirectoryInfo(GetTemporaryDirectory());

            foreach (var file in directory.GetFiles())
            {
                try
                {
                    file.Delete();
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }

            foreach (var subdirectory in directory.GetDirectories())
            {
                try
                {
                    subdirectory.Delete(true);
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }

        /// <summary>
        /// Opens a file with the program the system has for its type.
        /// </summary>
        public static OpenFileResult OpenFile(string filePath)
        {
            try
            {
                Process.Start(new ProcessStartInfo(filePath) { UseShellExecute = true })?.Dispose();
                return new OpenFileResult { Success = true };
            }
            catch (Exception exception)
            {
                return new OpenFileResult { Success = false, Exception = exception };
            }
        }
    }

    /// <summary>
    /// Whether a file was opened, and why not when it was not.
    /// </summary>
    public class OpenFileResult
    {
        public bool Success { get; set; }

        public Exception Exception { get; set; }
    }
}
