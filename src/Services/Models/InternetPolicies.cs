using System;
using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// A remote-filtering policy: the web-filtering rules the agents enforce off the network.
    /// </summary>
    public class RemoteFilteringPolicy
    {
        public Guid ID { get; set; }
        public string Name { get; set; }
        public bool Default { get; set; }
        public bool Enabled { get; set; }
        public int Order { get; set; }
        public string Schedule { get; set; }
        public IEnumerable<string> ApplyPolicyTo { get; set; }
        public List<CategorySubType> CategorySubTypes { get; set; }
        public IEnumerable<string> IncludedSites { get; set; }
        public IEnumerable<string> ExcludedSites { get; set; }
        public bool FilterOnReputation { get; set; }
        public int FilterOnReputationIndex { get; set; }
    }

    /// <summary>
    /// A web-filtering policy: an action per website category, override rules and notifications.
    /// </summary>
    public class WebFilteringPolicy : RemoteFilteringPolicy
    {
        public List<WebFilteringPolicyRule> OverrideRules { get; set; }
        public bool NotifyAdministrators { get; set; }
        public IEnumerable<string> NotifyAdministratorsEmails { get; set; }
        public string NotifyAdministratorsMessage { get; set; }
        public bool NotifyBreacher { get; set; }
        public string NotifyBreacherMessage { get; set; }
    }

    /// <summary>
    /// One action applied to the categories a rule lists.
    /// </summary>
    public class WebFilteringPolicyRule
    {
        public Guid? ID { get; set; }
        public Areas.Settings.Models.CategoryTypeAction CategoryTypeAction { get; set; }
        public IEnumerable<string> Rule { get; set; }
    }

    /// <summary>
    /// A streaming-media policy: which media players and streams are allowed.
    /// </summary>
    public class StreamingMediaPolicy
    {
        public Guid ID { get; set; }
        public string Name { get; set; }
        public bool Default { get; set; }
        public bool Enabled { get; set; }
        public string Schedule { get; set; }
        public IEnumerable<string> ApplyPolicyTo { get; set; }
        public IEnumerable<string> IncludedSites { get; set; }
        public IEnumerable<string> ExcludedSites { get; set; }
        public bool NotifyAdministrators { get; set; }
        public IEnumerable<string> NotifyAdministratorsEmails { get; set; }
        public string NotifyAdministratorsMessage { get; set; }
        public bool NotifyBreacher { get; set; }
        public string NotifyBreacherMessage { get; set; }
        public bool StreamingMedia { get; set; }
        public bool ImageAndVideoSearch { get; set; }
        public bool ITunes { get; set; }
        public bool QuickTime { get; set; }
        public bool Winamp { get; set; }
        public bool WindowsMediaPlayer { get; set; }
        public bool GenericSiteStreams { get; set; }
    }

    /// <summary>
    /// Whom a policy breach is told to, and what.
    /// </summary>
    public class PolicyViolationNotificationData
    {
        public bool NotifyAdministrators { get; set; }
        public IEnumerable<string> AdminNotificationEmails { get; set; }
        public string AdminMessage { get; set; }
        public bool NotifyUsers { get; set; }
        public string UserMessage { get; set; }
    }

    /// <summary>
    /// An instant-messaging policy: which chat services and social applications are allowed.
    /// </summary>
    public class InstantMessagingPolicy
    {
        public Guid Id { get; set; }
        public bool IsDefault { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool Enabled { get; set; }
        public IEnumerable<PolicyUser> Users { get; set; }
        public bool AllowGoogleTalk { get; set; }
        public bool AllowOnlinePortals { get; set; }
        public bool AllowYahooMessenger { get; set; }
        public bool AllowFacebookChat { get; set; }
        public bool AllowFacebookApps { get; set; }
        public bool AllowGooglePlusApps { get; set; }
        public bool AllowTwitterApps { get; set; }
        public bool AllowOtherSocialApps { get; set; }
        public PolicyViolationNotificationData PolicyViolationNotification { get; set; }
    }

    /// <summary>
    /// A web-browsing quota: how much time or bandwidth the users may spend on some categories
    /// and sites per period.
    /// </summary>
    public class WebBrowsingPolicy
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool Enabled { get; set; }
        public IEnumerable<PolicyUser> Users { get; set; }
        public IEnumerable<CategorySubType> LimitedCategories { get; set; }
        public IEnumerable<string> LimitedSites { get; set; }
        public IEnumerable<string> ExcludedSites { get; set; }
        public bool LimitByBandwidth { get; set; }
        public long LimitSize { get; set; }
        public int LimitUnit { get; set; }
        public TimeScale LimitPeriod { get; set; }
        public PolicyViolationNotificationData PolicyViolationNotification { get; set; }
    }
}
