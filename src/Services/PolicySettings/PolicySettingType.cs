using System;
using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Services.PolicySettings
{
    /// <summary>
    /// The kinds of policies of the Settings area, each an ordered list of its own.
    /// </summary>
    public enum PolicySettingType
    {
        WebFiltering,
        WebBrowsing,
        InstantMessaging,
        StreamingMedia,
        DownloadPolicies,
        SecurityPolicy,
        RemoteFiltering
    }

    /// <summary>
    /// The antivirus engines a virus-scanning policy can use.
    /// </summary>
    public enum AntivirusEngine
    {
        BitDefender,
        Vipre,
        Kaspersky
    }

    /// <summary>
    /// A policy as its list shows it.
    /// </summary>
    public class PolicyInfo
    {
        public Guid ID { get; set; }
        public string Name { get; set; }
        public bool Default { get; set; }
        public bool Enabled { get; set; }
        public int Order { get; set; }
        public IEnumerable<UserEntity> ApplyPolicyTo { get; set; }
    }

    /// <summary>
    /// One entry a policy applies to.
    /// </summary>
    public class UserEntity
    {
        public string Value { get; set; }
        public UserEntityType EntityType { get; set; }
    }

    public enum UserEntityType
    {
        Unknown,
        DomainUser,
        ADGroup,
        IPAddressRange
    }
}
