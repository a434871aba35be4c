using System;
using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// What a dashboard page asks of the logged data: the period, the users the viewer may see
    /// (null or empty: all), the grouping, the page and the sort.
    /// </summary>
    public class Filter
    {
        public DateRange DateRange { get; set; }
        public IEnumerable<long> ViewDataForUsers { get; set; }
        public FilterType Type { get; set; }
        public StatisticInfo Info { get; set; }
        public PageInfo PageInfo { get; set; }
        public SortColumn SortColumn { get; set; }
        public SortOrder SortOrder { get; set; }
        public string Name { get; set; }
        public string Username { get; set; }
        public DateTime? LastRequest { get; set; }
        public int? AgentVersion { get; set; }

        /// <summary>
        /// The drill-down selection: only requests of these ids (0: any). PolicyActionId is a
        /// request action code (2 blocked, 4 limited, 8 warned, 16 warned and continued),
        /// PolicyTypeId the acting policy's type (1 filter, 2 security, 3 download).
        /// </summary>
        public long CategoryId { get; set; }
        public long DomainId { get; set; }
        public long SiteId { get; set; }
        public long UserId { get; set; }
        public int PolicyId { get; set; }
        public int SearchTermId { get; set; }
        public int SearchEngineId { get; set; }
        public int PolicyActionId { get; set; }
        public int PolicyTypeId { get; set; }
        public int VirusId { get; set; }

        /// <summary>
        /// The quota kind of the drill-down: 1 time, 2 bandwidth (0: any).
        /// </summary>
        public int ThresholdTypeId { get; set; }

        /// <summary>
        /// The period of each point of a chart over time, and of the averages.
        /// </summary>
        public TimeScale TimeScale { get; set; }

        /// <summary>
        /// The secured-activity selection: the web category (WebRequests.CategoryId), the
        /// application's category and the application (0: any), and website or application
        /// traffic only.
        /// </summary>
        public int WebCategoryId { get; set; }
        public int AppCategoryId { get; set; }
        public int ApplicationId { get; set; }
        public LogType LogType { get; set; }
    }

    /// <summary>
    /// How the logged data is grouped (or, for agents, which list is shown).
    /// </summary>
    public enum FilterType
    {
        Category,
        User,
        Site,
        Reputation,
        Blocked,
        AgentIp,
        AgentVersion,
        Domain,
        // One row per request (the event logs) or per search (the search log).
        Entity,
        ActivityPolicyName,
        ActivityPolicyAction,
        ActivityPolicyType,
        SearchTermName,
        SearchEngineName,
        Policy,
        Quotas,
        Web,
        TopCategory,
        TopDomain,
        TopSite,
        TopUser,
        BandwidthLog,
        Virus,
        Weblog,
        // The secured-activity groupings: the website or the application of a request, its web or
        // its application category.
        Websites,
        Categories,
        // The names the secured-activity page gives the groupings above.
        WebRequests = Entity,
        Users = User,
        Domains = Domain,
        Policies = ActivityPolicyName,
        Browse = ActivityPolicyAction,
        Viruses = Virus
    }

    /// <summary>
    /// The measure a statistic is computed on.
    /// </summary>
    public enum StatisticInfo
    {
        ByActivity,
        ByBandwidth,
        BySearches,
        ByBlocked
    }
}
