namespace LANDETRO.WebMonitor.UI.Models
{
    /// <summary>
    /// Intervals for thresholds, from hour up to month.
    /// </summary>
    public enum ThresholdTimeInterval
    {
        Hour,
        Day,
        Week,
        Month
    }
}
