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
        IPAddress,
        // The names the activity-logging page checks an entry with: an unknown entry and a
        // known user.
        Unknown = InvalidOrDuplicateInput,
        User = KnownUser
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
