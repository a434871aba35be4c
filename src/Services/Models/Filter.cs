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
        public TimeScale TimeScale { get; set; }
        public int CategoryId { get; set; }
        public int DomainId { get; set; }
        public int SiteId { get; set; }
        public int UserId { get; set; }
        public int PolicyId { get; set; }
        public int VirusId { get; set; }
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
        TopCategory,
        TopDomain,
        TopSite,
        TopUser,
        BandwidthLog,
        Virus,
        Policy,
        Weblog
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
