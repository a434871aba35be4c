namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// Kind of an alert definition (Settings > Alerts): its page, and what the gateway counts for it.
    /// </summary>
    public enum AlertType
    {
        Bandwidth,
        Monitoring,
        Security
    }
}
