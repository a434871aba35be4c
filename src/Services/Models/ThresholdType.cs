namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// What a quota limits, in the codes of QuotaUse.ThresholdType: surf time in minutes or
    /// bandwidth in megabytes.
    /// </summary>
    public enum ThresholdType
    {
        Time = 1,
        Bandwidth = 2
    }
}
