/*
 * How to sign in to SQL Server: Windows (0) or a SQL Server login (1).
 */
namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public enum SQLServerAuthentificationType
    {
        WindowsAuthentification = 0,
        SQLServerAuthentification = 1
    }
}
