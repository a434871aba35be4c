using System;
using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// A user, group or address a policy or list names, with what it was found to be.
    /// </summary>
    public class PolicyUser
    {
        public PolicyUserType Type { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// The always-blocked users, addresses and sites.
    /// </summary>
    public class BlacklistPolicy
    {
        public IEnumerable<string> Sites { get; set; }
        public IEnumerable<PolicyUser> Users { get; set; }
    }

    /// <summary>
    /// The always-allowed users, addresses and sites.
    /// </summary>
    public class WhitelistPolicy
    {
        public IEnumerable<string> Sites { get; set; }
        public IEnumerable<PolicyUser> Users { get; set; }
    }

    /// <summary>
    /// The temporary allowances: each lets a user or address reach a site until its end time.
    /// </summary>
    public class TemporaryWhitelistPolicy
    {
        public IEnumerable<TemporaryWhitelistPolicyEntry> Entries { get; set; }
    }

    public class TemporaryWhitelistPolicyEntry
    {
        public PolicyUser User { get; set; }
        public string Site { get; set; }
        public DateTime EndTime { get; set; }
    }
}
