/*
 * Unit of a bandwidth alert threshold: megabytes (0) or gigabytes (1).
 */
namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public enum BandwidthAlertThresholdType
    {
        MegaByte = 0,
        GigaByte = 1
    }
}
