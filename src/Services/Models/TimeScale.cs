namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// Period of a browsing quota.
    /// </summary>
    public enum TimeScale
    {
        Hour,
        Day,
        Week,
        Month,
        // The current period of the insights: today.
        ThisPeriod
    }
}
