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
        Name,
        Bandwidth,
        Download,
        Upload,
        URL,
        Time,
        User,
        IP,
        Breached,
        VirusBreached,
        VirusName,
        SecurityName,
        Infected,
        Malicious,
        Phishing,
        Users,
        WeblogTime,
        WeblogADUser,
        WeblogIp,
        WeblogReputationIndex,
        WeblogBasicPolicyType
    }
}
