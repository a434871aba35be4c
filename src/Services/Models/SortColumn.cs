namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// The column a list is ordered by.
    /// </summary>
    public enum SortColumn
    {
        DateTime,
        Type,
        Message,
        AgentIp,
        AgentVersion,
        LastRequest,
        Date,
        QuarantineIp,
        QuarantineUrl,
        QuarantinePolicyType,
        QuarantineStatsName,
        QuarantineStatsQuarantined,
        QuarantineStatsSecurity,
        QuarantineStatsFilter,
        QuarantineStatsDownload,
        User,
        PolicyName,
        ThresholdType,
        Name,
        Threshold,
        CurrentThreshold,
        Time,
        Bandwidth
    }
}
