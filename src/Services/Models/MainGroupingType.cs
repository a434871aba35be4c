namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// Which of the logged requests the secured-activity statistics cover: all, website traffic
    /// (no application) or application traffic.
    /// </summary>
    public enum MainGroupingType
    {
        AllActivity,
        Websites,
        Applications
    }

    /// <summary>
    /// Which of the logged requests a filter keeps: all, website traffic or application traffic.
    /// </summary>
    public enum LogType
    {
        All,
        Web,
        Application
    }
}
