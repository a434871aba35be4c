using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Mono.Data.Sqlite;

namespace LANDETRO.WebMonitor.UI.Services.Dal
{
    /// <summary>
    /// The embedded database that holds the console's settings and the gateway's logged data.
    /// The file is created, with the schema of Schema.sql, the first time it is opened.
    /// </summary>
    public static class Database
    {
        private static readonly object schemaLock = new object();

        /// <summary>
        /// The database file: App_Data\WebMonitor.db under the application's folder.
        /// </summary>
        public static string DefaultPath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "WebMonitor.db"); }
        }

        /// <summary>
        /// Opens a connection to the embedded database file the database settings name (by
        /// default DefaultPath), creating the database and its schema when the file is missing.
        /// </summary>
        public static SqliteConnection Open()
        {
            string path = new GeneralSettingsService().GetDatabaseSettings().EmbededDatabasePath ?? DefaultPath;
            lock (schemaLock)
            {
                bool isNew = !File.Exists(path);
                if (isNew)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                }
                var connection = new SqliteConnection("Data Source=" + path + ";Version=3;");
                connection.Open();
                if (isNew)
                {
                    CreateSchema(connection);
                }
                return connection;
            }
        }

        /// <summary>
        /// Runs the schema script that ships with the program on the given connection.
        /// </summary>
        public static void CreateSchema(IDbConnection connection)
        {
            using (var stream = typeof(Database).Assembly.GetManifestResourceStream("LANDETRO.WebMonitor.UI.Services.Dal.Schema.sql"))
            using (var reader = new StreamReader(stream))
            using (var command = connection.CreateCommand())
            {
                command.CommandText = reader.ReadToEnd();
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Runs a statement whose values are given as @p0, @p1, ...; returns the rows changed.
        /// </summary>
        public static int Execute(string sql, params object[] values)
        {
            using (var connection = Open())
            using (var command = CreateCommand(connection, sql, values))
            {
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Runs a query whose values are given as @p0, @p1, ... and maps each row.
        /// </summary>
        public static List<T> Query<T>(string sql, Func<IDataRecord, T> map, params object[] values)
        {
            var result = new List<T>();
            using (var connection = Open())
            using (var command = CreateCommand(connection, sql, values))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    result.Add(map(reader));
                }
            }
            return result;
        }

        private static SqliteCommand CreateCommand(SqliteConnection connection, string sql, object[] values)
        {
            var command = connection.CreateCommand();
            command.CommandText = sql;
            for (int i = 0; i < values.Length; i++)
            {
                command.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
            }
            return command;
        }
    }
}
