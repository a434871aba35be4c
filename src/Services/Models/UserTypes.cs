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

        // The names the Settings pages of each generation use for the same kinds.
        Invalid = InvalidOrDuplicateInput,
        Unknown = InvalidOrDuplicateInput,
        User = KnownUser,
        Username = KnownUser,
        Windows = KnownUser,
        Group = KnownGroup,

        /// <summary>
        /// One IPv4 or IPv6 address.
        /// </summary>
        Ip4 = RemoteGroup + 1,
        Ip6 = Ip4,
        Ip = Ip4,
        IP = Ip4,
        IPAddress = Ip4,
        IpAddress = Ip4,

        /// <summary>
        /// A range of addresses: "first-last" or "address/prefix length".
        /// </summary>
        IpRange = Ip4 + 1,
        SubnetIpAddress = IpRange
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
