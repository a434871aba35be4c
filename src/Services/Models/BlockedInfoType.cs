namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// Why a request was filtered, as a blocked-request entry reports it.
    /// </summary>
    public enum BlockedInfoType
    {
        FilteredByChoice,
        FilteredByPolicy,
        FilteredByType
    }
}
