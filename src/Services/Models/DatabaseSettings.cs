/*
 * Carries the database connection choice: the embedded file path, or the SQL Server address,
 * database name, credentials and how to sign in.
 */
using System;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// Service-side counterpart of Areas.Settings.Models.DatabaseSettings, mapped by AutoMapper (see MvcApplication.InitMapper).
    /// </summary>
    public class DatabaseSettings
    {
        public string EmbededDatabasePath { get; set; }
        public string SQLServerAddress { get; set; }
        public string DatabaseName { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// Selects between the embedded file (Firebird) and SQL Server; its numbers match the
        /// Settings area's enum.
        /// </summary>
        public DatabaseType DatabaseType { get; set; }
        public SQLServerAuthentificationType AuthentificationType { get; set; }
    }
}
