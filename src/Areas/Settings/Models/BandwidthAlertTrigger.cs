/*
 * Which traffic a bandwidth alert counts: total, downloads or uploads.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public enum BandwidthAlertTrigger
    {
        TotalBandwidth,
        Downloads,
        Uploads
    }
}
