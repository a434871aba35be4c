namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// Why a request was filtered, as the activity pages tell it.
    /// </summary>
    public enum BlockedInfoType
    {
        FilteredByChoice,
        FilteredByPolicy,
        FilteredByType,
        // The names the activity page gives them (the pairing of Helpers.Converter.ToBlockedInfo).
        Policy = FilteredByChoice,
        Action = FilteredByPolicy,
        Type = FilteredByType
    }
}
