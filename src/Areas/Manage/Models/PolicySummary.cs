/*
 * Summarizes one policy for display: identity, type, action, enabled and expired state, a
 * preformatted last-modified string and a description, with grouped details in small nested types.
 * Most nested members are counts of configured entries; Thresholds and Notify hold yes/no flags,
 * and Schedule holds text for the first and all intervals.
 */
using LANDETRO.WebMonitor.UI.Services.Models;
using System;

namespace LANDETRO.WebMonitor.UI.Areas.Manage.Models
{
    public class PolicySummary
    {
        public Guid ID { get; set; }

        public string Name { get; set; }

        public RuleType RuleType { get; set; }

        public FilterAction Action { get; set; }

        public bool Enabled { get; set; }

        public bool IsExpired { get; set; }

        public string LastModified { get; set; }

        public string Description { get; set; }

        public Blocks Blocks { get; set; }

        public AppliesTo AppliesTo { get; set; }

        public Thresholds Thresholds { get; set; }

        public Notify Notify { get; set; }

        public Schedule Schedule { get; set; }

        public Exceptions Exceptions { get; set; } 
    }

    /// <summary>
    /// Counts of blocked entries per kind, plus flags for URL scanning, reputation index and
    /// antivirus scanning.
    /// </summary>
    public class Blocks
    { 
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

    /// <summary>
    /// Counts of users, groups and IP entries the policy applies to.
    /// </summary>
    public class AppliesTo
    {
        public int Users { get; set; }

        public int Groups { get; set; }

        public int Ips { get; set; }
    }

    /// <summary>
    /// Only whether each limit kind is set, not its value.
    /// </summary>
    public class Thresholds
    {
        public bool Bandwidth { get; set; }

        public bool Time { get; set; }

        public bool Hits { get; set; } 
    }

    public class Notify
    {
        public bool Administrator { get; set; }

        public bool User { get; set; }
    }

    public class Schedule
    { 
        public string FirstInterval { get; set; }

        public string AllIntervals { get; set; }
    }

    /// <summary>
    /// Counts of excepted entries per kind.
    /// </summary>
    public class Exceptions
    { 
        public int Urls { get; set; }

        public int Apps { get; set; }

        public int Users { get; set; }

        public int Groups { get; set; }

        public int IPs { get; set; }
    }
}
