/*
 * Sets which traffic direction a bandwidth figure covers: both directions, download or upload.
 */
namespace LANDETRO.WebMonitor.UI.Models
{
    public enum BandwidthDirection
    {
        AllBandwidth,
        Download,
        Upload
    }
}
