namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    /// <summary>
    /// Whether a bandwidth limit is counted across all users or per user. The numbers are explicit.
    /// </summary>
    public enum BandwidthAlertType
    {
        ForAllUsers = 0,
        PerUser = 1,
        // BandwidthAlertsController names the all-users total so.
        Total = ForAllUsers
    }
}
