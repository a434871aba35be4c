namespace LANDETRO.WebMonitor.UI.Services.PolicySettings
{
    /// <summary>
    /// Period of a browsing quota.
    /// </summary>
    public enum TimeScale
    {
        Hour,
        Day,
        Week,
        Month
    }
}
