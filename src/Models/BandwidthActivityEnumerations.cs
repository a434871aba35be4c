/*
 * Declares enumerations for drill-down targets, report and grid kinds, chart measures, time
 * scales, date ranges, licensing states, policy actions, page kinds and auto-update targets.
 * Members take implicit values from 0 in declaration order. Only DrillDownType and FilterRange
 * carry DataAnnotations Display attributes that can be read through reflection. Several sets reuse
 * the same member names but are distinct types, so their values match by name rather than by
 * number.
 */
using System.ComponentModel.DataAnnotations;

namespace LANDETRO.WebMonitor.UI.Models
{
    /// <summary>
    /// Each Display Name is a readable label, and each Description is a pattern of two-letter tags
    /// with a placeholder in parentheses. PolicyAction and PolicyType join two such tags with '|',
    /// and SearchEventLog's tag has no placeholder.
    /// </summary>
    public enum DrillDownType
    {
        [Display(Name = "Policies", Description = "PL(name)")]
        Policy,
        [Display(Name = "Policy Actions", Description = "PL(name)|PA(action)")]
        PolicyAction,
        [Display(Name = "Policy Types", Description = "PL(name)|PT(type)")]
        PolicyType,
        [Display(Name = "Categories", Description = "CA(category)")]
        Category,
        [Display(Name = "Sites", Description = "SI(site)")]
        Site,
        [Display(Name = "Domains", Description = "DO(domain)")]
        Domain,
        [Display(Name = "Users/Computers", Description = "US(user)")]
        User,
        [Display(Name = "Search Terms", Description = "ST(term)")]
        SearchTerm,
        [Display(Name = "Search Engines", Description = "SE(name)")]
        SearchEngine,
        [Display(Name = "Event Log", Description = "EL")]
        SearchEventLog,
        [Display(Name = "Viruses", Description = "VI(name)")]
        Virus,
        [Display(Name = "Threshold Type", Description = "TT(name)")]
        ThresholdType    
    }

    public enum DashboardReportType
    {
        None,
        Bandwidth,
        Activity,
        Security
    }

    /// <summary>
    /// This set has no Default member, so AllBandwidth is 0 here while BandwidthType.AllBandwidth
    /// is 1, and a numeric cast between the two shifts every value by one.
    /// </summary>
    public enum BandwidthReportType
    {
        AllBandwidth,
        DownloadOnly,
        UploadOnly
    }

    public enum ExtraSecurityDetailType
    {
        Kaspersky,
        AntiPhishing,
        ThreatTrack
    }

    /// <summary>
    /// Values follow declaration order, not duration: Day is 1 and Hour is 2, so comparing
    /// TimeScale values by number does not rank them by length.
    /// </summary>
    public enum TimeScale
    {
        Default,
        Day,
        Hour,
        Week, 
        Month
    }

    /// <summary>
    /// Only AllDay carries a Display name, so a Display attribute lookup on Between returns no
    /// attribute.
    /// </summary>
    public enum FilterRange
    {
        [Display(Name = "All day")]
        AllDay,
        Between
    }

    public enum LicensingStatus
    {
        Evaluation,
        Active,
        CheckFailed,
        MaintenanceExpired,
        ExpiredEvaluation,
        DifferentVersion,
        DifferentEdition
    }

    public enum UpdateFrequency
    {
        CheckEvery,
        Daily
    }

    public enum DateRangeType
    {
        Today,
        Yesterday,
        ThisWeek,
        ThisMonth,
        Custom
    }

    public enum ReportPeriodDateRange
    {
        PreviousDay,
        PastWeek,
        PastMonth,
        Past3Months,
        Past6Months,
        PastYear,
        Custom
    }

    public enum GridType
    {
        Default,
        Users,
        Categories,
        Websites,
        EventLog,
        Policies,
        SearchTerms,
        SearchEngines,
        SearchEventLog,
        Viruses,
        Threshold,
        AgentVersion,
        WebsitesOrApplications,
        AllViruses,
        WebBrowserActivities,
        ApplicationActivities,
        Action,
        AppCategories,
        WebCategories,
        Applications
    }

    public enum GridSubIndex
    {
        Default,
        First,
        Second
    }

    public enum UsersGridBarChartOptions
    {
        DownloadedUploaded,
        Downloaded,
        Uploaded,
        Hits,
        SitesAccessed,
        SitesBlocked, 
        Filtered
    }

    public enum CategoriesGridBarChartOptions
    {
        DownloadedUploaded,
        Downloaded,
        Uploaded,
        Hits,
        Sites,
        SitesBlocked,
        Filtered,
        Users,
        UsersBlocked
    }

    public enum DomainsGridBarChartOptions
    {
        DownloadedUploaded,
        Downloaded,
        Uploaded,
        Hits,
        Sites,
        SitesBlocked,
        Filtered,
        Users,
        UsersBlocked
    }

    public enum SitesGridBarChartOptions
    {
        DownloadedUploaded,
        Downloaded,
        Uploaded,
        Hits,
        Filtered,
        Users,
        UsersBlocked
    }

    public enum PolicyActionType
    {
        Allow,
        Block,
        BlockAndQuarantine,
        BlockAndDelete,
        Warn,
        WarnAndAllow,
        AccessRequest
    }

    /// <summary>
    /// These members are numbered 0 to 2, while the same names in PolicyActionType are Block 1,
    /// Warn 4 and AccessRequest 6, so a numeric cast between the two types does not keep the names.
    /// </summary>
    public enum SecurityPolicyAction
    {
        Block,
        Warn,
        AccessRequest
    }

    public enum PageType
    {
        None,
        Overview,
        Bandwidth,
        Activity,
        Security,
        RealTimeTraffic,
        Quarantine,
        Quotas,
        Agents,
        SecuredActivity
    }

    public enum AutoUpdateEntity
    {
        BitDefender,
        Vipre, 
        Kaspersky,
        WebGrade,
        AntiPhishing,
        ThreatTrack,
        IMBlocking,
        StreamingBlocking,
        ProductUpdates,
        ScriptDefenses
    }
}
