/*
 * Events a monitoring alert can fire on.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public enum MonitoringAlertTrigger
    {
        SitesAccessed,
        Blocks,
        WarningsBypassed
    }
}
