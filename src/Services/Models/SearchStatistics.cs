using System;
using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// The searches of one term, engine or user, and their share of all searches.
    /// </summary>
    public class SearchStatistic
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public int Count { get; set; }
        public double Percentage { get; set; }
    }

    /// <summary>
    /// One search of the search log.
    /// </summary>
    public class SearchLog
    {
        public string SearchTerm { get; set; }
        public DateTime Time { get; set; }
        public string SearchEngine { get; set; }
        public string User { get; set; }
    }

    /// <summary>
    /// Headline of the searches: averages are per period of the filter's time scale (users: the
    /// distinct searchers of each period).
    /// </summary>
    public class SearchNuggets
    {
        public long SearchTermsCount { get; set; }
        public long SearchTermsAverage { get; set; }
        public long SearchEnginesCount { get; set; }
        public long UsersCount { get; set; }
        public long UsersAverage { get; set; }
        public string TopSearchTerm { get; set; }
        public IEnumerable<ChartData> SearchesChartData { get; set; }
    }
}
