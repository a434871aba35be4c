/*
 * What a bandwidth alert narrows on; explicit values 0 to 2 keep each number fixed if members are
 * reordered.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public enum BandwidthAlertFilter
    {
        NoFilter = 0,
        Categories = 1,
        ContentType = 2
    }
}
