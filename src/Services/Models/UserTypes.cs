namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// What an entry of a policy's user list turned out to be.
    /// </summary>
    public enum PolicyUserType
    {
        InvalidOrDuplicateInput,
        KnownUser,
        KnownGroup,
        RemoteUser,
        RemoteGroup,
        Ip4,
        Ip6,
        Invalid
    }

    /// <summary>
    /// What an entry of a report's user filter turned out to be.
    /// </summary>
    public enum ReportUserType
    {
        InvalidOrDuplicateInput,
        KnownUser,
        KnownGroup,
        RemoteUser
    }
}
