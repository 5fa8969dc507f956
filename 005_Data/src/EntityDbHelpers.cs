using Core;
using Core.Utilities;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;

namespace Data
{
    /// <summary>
    /// Opens the connections of the scenario database and closes them when the file is let go.
    /// </summary>
    public static class EntityDbHelpers
    {
        private static readonly List<DbConnection> PersistentConnections = new List<DbConnection>();

        /// <summary>
        /// A connection that Entity Framework opens and closes around each use.
        /// </summary>
        public static DbConnection OpenDatabaseConnection(string connectionString)
        {
            return new SQLiteConnection(connectionString);
        }

        /// <summary>
        /// A connection that is opened now and stays open until CloseDatabaseConnections.
        /// </summary>
        public static DbConnection OpenPersistentDatabaseConnection(string connectionString)
        {
            var connection = new SQLiteConnection(connectionString);
            connection.Open();

            lock (PersistentConnections)
            {
                PersistentConnections.Add(connection);
            }

            return connection;
        }

        /// <summary>
        /// Closes every persistent connection and empties the pool, so that the working file can
        /// be copied over or deleted.
        /// </summary>
        public static void CloseDatabaseConnections()
        {
            lock (PersistentConnections)
            {
                PersistentConnections.ForEach(connection => connection.Dispose());
                PersistentConnections.Clear();
            }

            SQLiteConnection.ClearAllPools();
        }

        /// <summary>
        /// Runs a statement on the working database file.
        /// </summary>
        public static void RunCustomSql(string sql)
        {
            using (var connection = new SQLiteConnection(DatabaseSettings.DatabaseConnectionString(GlobalSettings.TemporaryDatabaseFilename)))
            {
                connection.Open();

                using (var command = connection.CreateCommand())
                {
                    command.CommandText = sql;
                    command.ExecuteNonQuery();
                }
            }
        }
    }
}
