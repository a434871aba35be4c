namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// Which kind of filtered activity a statistic is about.
    /// </summary>
    public enum BlockedInfoType
    {
        FilteredByChoice,
        FilteredByPolicy,
        FilteredByType,
        // The names the activity page gives them (the pairing of Helpers.Converter.ToBlockedInfo).
        Policy = FilteredByChoice,
        Action = FilteredByPolicy,
        Type = FilteredByType,
        // No breakdown asked for (the secured-activity grids).
        NotSpecified = FilteredByType + 1
    }
}
