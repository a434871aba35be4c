namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// Period of a browsing limit.
    /// </summary>
    public enum TimeScale
    {
        Hour,
        Day,
        Week,
        Month
    }
}
