using System;
using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// The requests of one category, user, domain or site. Times are minutes; the averages are per
    /// day of the period; UserSiteCount is the sites a user visited, or the users of any other
    /// entity; Filtered counts the requests that were not simply allowed.
    /// </summary>
    public class ActivityStatistic
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public long RequestCount { get; set; }
        public long RequestCountAverage { get; set; }
        public int SurfTime { get; set; }
        public int AverageTime { get; set; }
        public int UserSiteCount { get; set; }
        public int Filtered { get; set; }
        public double FilteredPercentage { get; set; }
    }

    /// <summary>
    /// The requests a policy acted on, of one entity, policy, action or policy type: all of them
    /// (Breached), by action and by policy type, with the distinct policies and users, each share
    /// against all such requests. Action and Type are the policy's own on rows of a policy.
    /// </summary>
    public class FilteredActivityStatistic
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public int Breached { get; set; }
        public double BreachedPercentage { get; set; }
        public int Blocked { get; set; }
        public int Limited { get; set; }
        public int Warned { get; set; }
        public int WarnedAndContinued { get; set; }
        public int Security { get; set; }
        public int Filter { get; set; }
        public int Download { get; set; }
        public int Policies { get; set; }
        public double PoliciesPercentage { get; set; }
        public int Users { get; set; }
        public double UsersPercentage { get; set; }
        public RequestAction Action { get; set; }
        public PolicyType Type { get; set; }

        /// <summary>
        /// Secured activity: whether the row is an application (or its category), and the
        /// malicious sites and infected files among the requests.
        /// </summary>
        public bool IsApplication { get; set; }
        public int Malicious { get; set; }
        public int Infected { get; set; }
    }

    /// <summary>
    /// Headline of the activity page: averages are per period of the filter's time scale; the
    /// projection is for the current month; the rank is the selected user's place by requests.
    /// </summary>
    public class ActivityNuggets
    {
        public long RequestCount { get; set; }
        public long RequestCountAverage { get; set; }
        public long FilteredUsersCount { get; set; }
        public long AllUsersCount { get; set; }
        public long UserRank { get; set; }
        public DateTime PeakDay { get; set; }
        public long PeakDayRequestCount { get; set; }
        public long ProjectedRequestCount { get; set; }
        public IEnumerable<ChartData> FilteredActivityChartData { get; set; }
        public IEnumerable<ChartData> AllActivityChartData { get; set; }
    }

    /// <summary>
    /// Headline of the filtered activity: blocks and warnings, and the category, virus and site
    /// that policies stopped most, each with its hits, their average per period and its users.
    /// </summary>
    public class FilteredActivityNuggets
    {
        public long BlockedHits { get; set; }
        public long BlockedHitsAverage { get; set; }
        public long WarnedHits { get; set; }
        public long WarnedHitsAverage { get; set; }
        public string TopFilteredCategory { get; set; }
        public long TopFilteredCategoryHits { get; set; }
        public long TopFilteredCategoryHitsAverage { get; set; }
        public long TopFilteredCategoryUsers { get; set; }
        public string TopAVActivity { get; set; }
        public long TopAVActivityHits { get; set; }
        public long TopAVActivityHitsAverage { get; set; }
        public long TopAVActivityUsers { get; set; }
        public string TopBlockedWebsite { get; set; }
        public long TopBlockedWebsiteHits { get; set; }
        public long TopBlockedWebsiteHitsAverage { get; set; }
        public long TopBlockedWebsiteUsers { get; set; }
    }

    /// <summary>
    /// One named series of a chart over time.
    /// </summary>
    public class FilteredActivityChartData
    {
        public string Name { get; set; }
        public IEnumerable<ChartData> ChartData { get; set; }
    }
}
