namespace Core.Utilities
{
    public static class DatabaseSettings
    {
        /// <summary>
        /// The connection string of a SQLite scenario database file.
        /// </summary>
        public static string DatabaseConnectionString(string databaseFilename) => $"Data Source={databaseFilename};Version=3;";
    }
}
