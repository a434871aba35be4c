/*
 * Where data is stored: embedded database (0) or SQL Server (1).
 */
namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public enum DatabaseType
    {
        EmbeddedDatabase = 0,
        SQLServer = 1
    }
}
