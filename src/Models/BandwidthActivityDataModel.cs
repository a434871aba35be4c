/*
 * Declares four selector enumerations for traffic views, each starting with a Default member whose
 * value is 0, so an unset field of any of these types reads as Default.
 */
namespace LANDETRO.WebMonitor.UI.Models
{
    public enum BandwidthType
    {
        Default,
        AllBandwidth,
        DownloadOnly,
        UploadOnly
    }

    public enum ActivityType
    {
        Default,
        AllActivity,
        AllowedOnly,
        FilteredOnlyByPolicy,
        FilteredOnlyByAction,
        FilteredOnlyByType,
        Searches,
        Websites,
        Applications
    }

    public enum SecurityType
    {
        Default,
        AllSecurity
    }

    public enum TrafficType
    {
        Default,
        ActiveConnections,
        Bandwidth,
        Activity
    }
}
