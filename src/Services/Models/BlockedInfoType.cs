namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// Which kind of filtered activity a statistic is about.
    /// </summary>
    public enum BlockedInfoType
    {
        FilteredByChoice,
        FilteredByPolicy,
        FilteredByType
    }
}
