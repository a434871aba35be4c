namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// Which logged requests a page lists.
    /// </summary>
    public enum PageType
    {
        // Every request.
        Activity,
        // Allowed requests only.
        AllowedActivity,
        // Requests a policy acted on (anything but allowed).
        FilteredActivity,
        // Every request of a log (the bandwidth and security logs).
        All,
        // The requests of the users a report lists.
        ReportUsers
    }
}
