namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// Why a request was filtered, as the activity pages tell it.
    /// </summary>
    public enum BlockedInfoType
    {
        FilteredByChoice,
        FilteredByPolicy,
        FilteredByType
    }
}
