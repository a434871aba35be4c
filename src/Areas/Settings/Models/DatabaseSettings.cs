/*
 * Database connection settings covering an embedded database path and SQL Server details, with
 * DatabaseType choosing between them and AuthentificationType choosing the SQL Server
 * authentication.
 */
using LANDETRO.WebMonitor.UI.Infrastructure;
using System.ComponentModel.DataAnnotations;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class DatabaseSettings
    {
        public DatabaseType DatabaseType { get; set; }

        /// <summary>
        /// All five string fields carry WebMonitorRequired, and none of the attributes refer to
        /// DatabaseType or AuthentificationType. Paths and server and database names are capped at
        /// 512 characters, and credentials at 255.
        /// </summary>
        [WebMonitorStringLength(512)]
        [WebMonitorRequired]
        [Display(Name = "Database Path")]
        public string EmbededDatabasePath { get; set; }

        [WebMonitorStringLength(512)]
        [Display(Name = "SQL Server")]
        [WebMonitorRequired]
        public string SQLServerAddress { get; set; }

        [Display(Name = "Database")]
        [WebMonitorStringLength(512)]
        [WebMonitorRequired]
        public string DatabaseName { get; set; }

        public SQLServerAuthentificationType AuthentificationType { get; set; }

        [WebMonitorRequired]
        [Display(Name = "Username")]
        [WebMonitorStringLength(255)]
        public string UserName { get; set; }

        [WebMonitorRequired]
        [Display(Name = "Password")]
        [WebMonitorStringLength(255)]
        public string Password { get; set; }
    }
}
