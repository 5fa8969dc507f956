using System.Data.SQLite;
using System.IO;

namespace TemplateBuilder
{
    /// <summary>
    /// Makes a SQLite database file by running a SQL script on a new, empty file.
    /// Arguments: the script, then the database file to make (replaced if it exists).
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var scriptPath = args[0];
            var databasePath = args[1];
            var temporaryPath = databasePath + ".tmp";

            File.Delete(temporaryPath);

            using (var connection = new SQLiteConnection($"Data Source={temporaryPath};Version=3;"))
            {
                connection.Open();

                using (var command = connection.CreateCommand())
                {
                    command.CommandText = File.ReadAllText(scriptPath);
                    command.ExecuteNonQuery();
                }
            }

            // The file is moved into place only once the whole script has run.
            File.Delete(databasePath);
            File.Move(temporaryPath, databasePath);
        }
    }
}
