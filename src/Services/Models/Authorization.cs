using System;
using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// The signed-in account and the address its request came from.
    /// </summary>
    public class LoginUserIdentity
    {
        public string Name { get; set; }
        public string Sid { get; set; }
        public string IPAddress { get; set; }
    }

    /// <summary>
    /// What an account may see and do in the console.
    /// </summary>
    [Serializable]
    public class AuthorizationAccess
    {
        public bool ViewDashboards { get; set; }
        public bool ViewReports { get; set; }
        public bool EditReports { get; set; }
        public bool ViewSettings { get; set; }
        public bool ViewQuarantine { get; set; }
        public bool ViewRealTimeTraffic { get; set; }
        public bool ViewQuotas { get; set; }
    }

    /// <summary>
    /// The rights of one signed-in account: its access and the users whose data it may see
    /// (empty: no restriction).
    /// </summary>
    [Serializable]
    public class AuthorizationRule
    {
        public AuthorizationAccess AuthorizationAccess { get; set; }
        public IEnumerable<long> ViewDataForUsers { get; set; }
    }

    /// <summary>
    /// A Windows account (user or group) named in an access rule.
    /// </summary>
    public class WindowsAccount
    {
        public string Name { get; set; }
        public string Sid { get; set; }
    }

    /// <summary>
    /// A stored access rule: which accounts it applies to, what they may do, and whose data they see.
    /// </summary>
    public class AuthorizationRuleSettings
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public bool Enabled { get; set; }
        public IEnumerable<WindowsAccount> ApplyTo { get; set; }
        public IEnumerable<WindowsAccount> ViewDataFor { get; set; }
        public AuthorizationAccess AuthorizationAccess { get; set; }
    }
}
