/*
 * Holds the data shapes of a unified policy: the full editable UnifiedPolicySettings with its
 * nested parts and enums, a slim Policy for list rows, and PolicySummary with its count and flag
 * groups for the summary grid. The types carry no logic; the only code is the
 * UnifiedPolicySettings constructor. TimeIntervalType is shared by the hits notification and both
 * thresholds, and ScheduleItem is used by both the full settings and the summary.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// A unified (local gateway or remote agent) policy: its core fields, what it applies to,
    /// what it matches, its limits, schedule, notifications and exceptions. The sub-objects that
    /// the console reads without a check (activity logging, notifications, limits, schedule) start
    /// with their "not used" defaults, so a policy saved without those panels reads back whole.
    /// </summary>
    public class UnifiedPolicySettings
    {
        /// <summary>
        /// Every property this constructor leaves unset starts null. That covers ScheduleExpiry,
        /// HitsNotificationInfo, AvEnginesSetting, Reputation and each string list (included and
        /// excluded users, sites, applications and so on), so any reader of those must handle null.
        /// </summary>
        public UnifiedPolicySettings()
        {
            ActivityLogging = new ActivityLogging();
            BreacherNotificationInfo = new BreacherNotificationInfo();
            // Emails gets an empty sequence, so enumerating it on a fresh policy yields nothing;
            // Message is left null.
            AdminNotificationInfo = new AdminNotificationInfo { Emails = Enumerable.Empty<string>() };
            // With enum defaults, a fresh TimeThreshold is value 0, Minutes, Hour (no limit), and
            // a fresh BandwidthThreshold is value 0, AllBandwidth, B, Hour.
            TimeThreshold = new TimeThreshold();
            BandwidthThreshold = new BandwidthThreshold();
            // An empty schedule sequence rather than null, so a new policy enumerates zero
            // intervals.
            ScheduleItems = Enumerable.Empty<ScheduleItem>();
        }

        public Guid ID { get; set; }
        public RuleType RuleType { get; set; }
        public FilterAction Action { get; set; }
        public bool AccesApprovalEnabled { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool Enabled { get; set; }
        public int Order { get; set; }
        public DateTime LastModified { get; set; }

        public ActivityLogging ActivityLogging { get; set; }
        public ScheduleExpiry ScheduleExpiry { get; set; }
        public BreacherNotificationInfo BreacherNotificationInfo { get; set; }
        public AdminNotificationInfo AdminNotificationInfo { get; set; }
        public bool LogAlert { get; set; }
        /// <summary>
        /// Not created by the constructor, so it stays null until assigned.
        /// </summary>
        public HitsNotificationInfo HitsNotificationInfo { get; set; }
        public IEnumerable<ScheduleItem> ScheduleItems { get; set; }

        public IEnumerable<string> IncludedFileTypes { get; set; }
        public IEnumerable<string> IncludedFileTypeCategories { get; set; }
        public IEnumerable<string> IncludedCustomFileTypes { get; set; }
        public bool AvScanning { get; set; }
        /// <summary>
        /// AvScanning and the engine choices in AvEnginesSetting are separate values; the class
        /// keeps no link between them, and AvEnginesSetting starts null.
        /// </summary>
        public AvEnginesSetting AvEnginesSetting { get; set; }
        public bool DownloadWindow { get; set; }

        public TimeThreshold TimeThreshold { get; set; }
        public BandwidthThreshold BandwidthThreshold { get; set; }

        public IEnumerable<string> IncludedUsers { get; set; }
        public IEnumerable<string> IncludedGroups { get; set; }
        public IEnumerable<string> IncludedIPs { get; set; }
        public IEnumerable<string> IncludedApplications { get; set; }
        public IEnumerable<string> IncludedApplicationsCategory { get; set; }
        public IEnumerable<string> IncludedSites { get; set; }
        public bool UrlScanning { get; set; }
        public IEnumerable<string> IncludedWebCategories { get; set; }
        /// <summary>
        /// Starts null until assigned.
        /// </summary>
        public ReputationIndexRange Reputation { get; set; }

        public IEnumerable<string> ExcludedUsers { get; set; }
        public IEnumerable<string> ExcludedGroups { get; set; }
        public IEnumerable<string> ExcludedSites { get; set; }
        public IEnumerable<string> ExcludedApplications { get; set; }
        public IEnumerable<string> ExcludedIPs { get; set; }

        /// <summary>Whether the console shows the "editing a system policy" warning (set on reading).</summary>
        public bool ShowEditWarningModal { get; set; }
        /// <summary>
        /// Both modal flags start false, since the constructor does not set them.
        /// </summary>
        public bool ShowCreateWarningModal { get; set; }
    }

    public class ActivityLogging
    {
        public bool IsEnabled { get; set; }
        public bool IsFullUrlEnabled { get; set; }
    }

    public class ScheduleExpiry
    {
        public DateTime ExpireDateTime { get; set; }
    }

    public class BreacherNotificationInfo
    {
        public string Message { get; set; }
    }

    public class AdminNotificationInfo
    {
        public IEnumerable<string> Emails { get; set; }
        public string Message { get; set; }
    }

    public class HitsNotificationInfo
    {
        public int HitsCount { get; set; }
        /// <summary>
        /// This is TimeIntervalType, not the Services.Models.TimeScale enum. The two share the
        /// numbers 0..3 for Hour..Month, but TimeScale adds ThisPeriod as 4, which has no
        /// counterpart here.
        /// </summary>
        public TimeIntervalType TimeScale { get; set; }
    }

    /// <summary>
    /// A weekly interval of the policy's schedule.
    /// </summary>
    public class ScheduleItem
    {
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        /// <summary>
        /// System.DayOfWeek numbers Sunday as 0 and Saturday as 6.
        /// </summary>
        public IEnumerable<System.DayOfWeek> ActiveDays { get; set; }
    }

    public class AvEnginesSetting
    {
        public bool UseBitDefender { get; set; }
        public bool UseKaspersky { get; set; }
    }

    /// <summary>
    /// A surf-time limit; a value of 0 means no limit.
    /// </summary>
    public class TimeThreshold
    {
        public int ThresholdValue { get; set; }
        /// <summary>
        /// Minutes is 0, so a threshold whose unit was never set counts in minutes.
        /// </summary>
        public SurfTimeUnits MeasureUnit { get; set; }
        public TimeIntervalType TimeScale { get; set; }
    }

    /// <summary>
    /// A bandwidth limit; a value of 0 means no limit.
    /// </summary>
    public class BandwidthThreshold
    {
        public int ThresholdValue { get; set; }
        /// <summary>
        /// AllBandwidth is 0 and is what a new threshold holds.
        /// </summary>
        public BandwidthDirection BandwidthDirection { get; set; }
        /// <summary>
        /// Unit numbers run B = 0, KB = 1, MB = 2, GB = 3, TB = 4; a new threshold holds B.
        /// </summary>
        public BandwidthMeasureUnit MeasureUnit { get; set; }
        public TimeIntervalType TimeScale { get; set; }
    }

    /// <summary>
    /// A range of the 0..100 reputation index (100 is the best known).
    /// </summary>
    public class ReputationIndexRange
    {
        /// <summary>
        /// Both bounds are unsigned, so neither can hold a negative value.
        /// </summary>
        public uint Start { get; set; }
        public uint End { get; set; }
    }

    /// <summary>
    /// Shared by HitsNotificationInfo, TimeThreshold and BandwidthThreshold; Hour is 0 and is the
    /// default of each.
    /// </summary>
    public enum TimeIntervalType
    {
        Hour,
        Day,
        Week,
        Month
    }

    public enum SurfTimeUnits
    {
        Minutes,
        Hours
    }

    public enum BandwidthDirection
    {
        AllBandwidth,
        Download,
        Upload
    }

    public enum BandwidthMeasureUnit
    {
        B,
        KB,
        MB,
        GB,
        TB
    }

    /// <summary>
    /// One line of the policy list: what the sidebar and the order need.
    /// </summary>
    public class Policy
    {
        public Guid ID { get; set; }
        public string Name { get; set; }
        public RuleType RuleType { get; set; }
        public bool Enabled { get; set; }
        /// <summary>
        /// Expired is stored beside Enabled as its own value; nothing here derives one from the
        /// other.
        /// </summary>
        public bool Expired { get; set; }
        public int Order { get; set; }
    }

    /// <summary>
    /// A policy as the summary grid shows it: counts of what it blocks, applies to and excepts.
    /// </summary>
    public class PolicySummary
    {
        /// <summary>
        /// With no constructor, the nested groups (Blocks, AppliesTo, Thresholds, Exceptions,
        /// Notify) and ScheduleIntervals start null.
        /// </summary>
        public Guid ID { get; set; }
        public string Name { get; set; }
        public RuleType RuleType { get; set; }
        public FilterAction Action { get; set; }
        public bool Enabled { get; set; }
        public bool IsExpired { get; set; }
        public DateTime LastModified { get; set; }
        public string Description { get; set; }
        public PolicyBlocks Blocks { get; set; }
        public PolicyAppliesTo AppliesTo { get; set; }
        public PolicyThresholds Thresholds { get; set; }
        public PolicyExceptions Exceptions { get; set; }
        public PolicyNotify Notify { get; set; }
        /// <summary>
        /// Uses the same ScheduleItem type as UnifiedPolicySettings.ScheduleItems.
        /// </summary>
        public IEnumerable<ScheduleItem> ScheduleIntervals { get; set; }
    }

    public class PolicyBlocks
    {
        /// <summary>
        /// The int members are counts of entries; the three bool members only flag whether URL
        /// scanning, the reputation index and AV scanning are on.
        /// </summary>
        public int Websites { get; set; }
        public int WebCategories { get; set; }
        public int Apps { get; set; }
        public int AppCategories { get; set; }
        public int Files { get; set; }
        public int CustomFile { get; set; }
        public int FileCategories { get; set; }
        public bool IsUrlScanningEnabled { get; set; }
        public bool IsRepIndexEnabled { get; set; }
        public bool IsAvScanningEnabled { get; set; }
    }

    public class PolicyAppliesTo
    {
        public int Users { get; set; }
        public int Groups { get; set; }
        public int Ips { get; set; }
    }

    public class PolicyThresholds
    {
        /// <summary>
        /// Only yes/no per kind of limit; the values and units are not carried here.
        /// </summary>
        public bool Bandwidth { get; set; }
        public bool Time { get; set; }
        public bool Hits { get; set; }
    }

    public class PolicyExceptions
    {
        public int Urls { get; set; }
        public int Apps { get; set; }
        public int Users { get; set; }
        public int Groups { get; set; }
        public int IPs { get; set; }
    }

    public class PolicyNotify
    {
        /// <summary>
        /// Two flags: one for the administrator, one for the user.
        /// </summary>
        public bool Administrator { get; set; }
        public bool User { get; set; }
    }
}
