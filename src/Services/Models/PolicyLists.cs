using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// The always-blocked list: users and addresses, and sites.
    /// </summary>
    public class BlacklistPolicy
    {
        public IEnumerable<PolicyUser> Users { get; set; }
        public IEnumerable<string> Sites { get; set; }
    }

    /// <summary>
    /// A user or address of a policy list.
    /// </summary>
    public class PolicyUser
    {
        public PolicyUserType Type { get; set; }
        public string Value { get; set; }
    }
}
