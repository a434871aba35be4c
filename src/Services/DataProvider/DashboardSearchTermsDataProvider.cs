using System.Collections.Generic;
using System.Linq;
using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.Models;

namespace LANDETRO.WebMonitor.UI.Services.DataProvider
{
    /// <summary>
    /// Data of the dashboard's search terms page: the logged requests that are searches, within
    /// the filter's period, the users the viewer may see and the drill-down selection.
    /// </summary>
    public class DashboardSearchTermsDataProvider
    {
        private const string Search = "r.SearchTermId IS NOT NULL";

        private static readonly Dictionary<SortColumn, int> StatisticColumns = new Dictionary<SortColumn, int>
        {
            { SortColumn.Default, 2 }, { SortColumn.SearchTermName, 2 }, { SortColumn.SearchEngineName, 2 }, { SortColumn.UserName, 2 }, { SortColumn.SearchTerm, 3 }
        };

        private static readonly Dictionary<SortColumn, int> LogColumns = new Dictionary<SortColumn, int>
        {
            { SortColumn.SearchTermName, 1 }, { SortColumn.Time, 2 }, { SortColumn.SearchEngineName, 3 }, { SortColumn.UserName, 4 }
        };

        public string GetSearchTermName(int id)
        {
            return TrafficQuery.Name("SearchTerms", id);
        }

        public string GetSearchEngineName(int id)
        {
            return TrafficQuery.Name("SearchEngines", id);
        }

        /// <summary>
        /// Searches per term, engine or user (filter.Type) whose name holds filter.Name, each with
        /// its share of all searches, sorted and paged as the filter asks.
        /// </summary>
        public IEnumerable<SearchStatistic> GetSearchStatistics(Filter filter)
        {
            var values = new List<object>();
            var group = TrafficQuery.Group(filter.Type, values);
            string sql = "SELECT " + group.Id + ", " + group.Name + ", COUNT(*)" + TrafficQuery.From(filter, values, group, Search) + " GROUP BY " + group.Id +
                         TrafficQuery.Order(filter, StatisticColumns, 3, "2") + TrafficQuery.Page(filter, values);
            var totalValues = new List<object>();
            long total = Database.Query("SELECT COUNT(*)" + TrafficQuery.From(filter, totalValues, null, Search, string.Empty, false) + TrafficQuery.Selection(filter, totalValues, "r"), r => r.GetInt64(0), totalValues.ToArray()).Single();
            return Database.Query(sql, r => new SearchStatistic
            {
                Id = r.GetInt64(0),
                Name = r.GetString(1),
                Count = (int)r.GetInt64(2),
                Percentage = r.GetInt64(2) * 100.0 / total
            }, values.ToArray());
        }

        /// <summary>
        /// The number of groups of filter.Type, or of searches when the type is Entity (the log).
        /// </summary>
        public int GetCount(Filter filter)
        {
            if (filter.Type != FilterType.Entity)
            {
                return TrafficQuery.Count(filter, Search);
            }
            var values = new List<object>();
            return (int)Database.Query("SELECT COUNT(*)" + LogFrom(filter, values), r => r.GetInt64(0), values.ToArray()).Single();
        }

        /// <summary>
        /// One row per search whose term holds filter.Name, oldest first unless the filter sorts
        /// otherwise.
        /// </summary>
        public IEnumerable<SearchLog> GetSearchTermLogData(Filter filter)
        {
            var values = new List<object>();
            string sql = "SELECT t.Name, r.Time, e.Name, u.Name" + LogFrom(filter, values) + TrafficQuery.Order(filter, LogColumns, 2, "r.Id") + TrafficQuery.Page(filter, values);
            return Database.Query(sql, r => new SearchLog
            {
                SearchTerm = r.GetString(0),
                Time = r.GetDateTime(1),
                SearchEngine = r.IsDBNull(2) ? null : r.GetString(2),
                User = r.IsDBNull(3) ? null : r.GetString(3)
            }, values.ToArray());
        }

        /// <summary>
        /// Searches, engines and users of the selection, the averages per period, the most searched
        /// term and the searches per period.
        /// </summary>
        public SearchNuggets GetSearchTermNuggets(Filter filter)
        {
            var values = new List<object>();
            var nuggets = Database.Query("SELECT COUNT(*), COUNT(DISTINCT r.SearchEngineId), COUNT(DISTINCT r.UserId)" + TrafficQuery.From(filter, values, null, Search),
                r => new SearchNuggets { SearchTermsCount = r.GetInt64(0), SearchEnginesCount = r.GetInt64(1), UsersCount = r.GetInt64(2) }, values.ToArray()).Single();

            values.Clear();
            nuggets.TopSearchTerm = Database.Query("SELECT t.Name" + LogFrom(filter, values) + " GROUP BY t.Id ORDER BY COUNT(*) DESC, 1 LIMIT 1", r => r.GetString(0), values.ToArray())
                                            .SingleOrDefault() ?? Resources.Resources.NA;

            values.Clear();
            var periods = Database.Query("SELECT " + TrafficQuery.Period(filter, "r") + ", COUNT(*), COUNT(DISTINCT r.UserId)" + TrafficQuery.From(filter, values, null, Search) + " GROUP BY 1",
                                         r => new { Key = r.GetString(0), Searches = r.GetInt64(1), Users = r.GetInt64(2) }, values.ToArray());
            nuggets.SearchesChartData = TrafficQuery.Points(filter, periods.Select(p => new KeyValuePair<string, long>(p.Key, p.Searches)));
            int count = nuggets.SearchesChartData.Count();
            nuggets.SearchTermsAverage = nuggets.SearchTermsCount / count;
            nuggets.UsersAverage = periods.Sum(p => p.Users) / count;
            return nuggets;
        }

        /// <summary>
        /// " FROM" the searches of the selection with their term, engine and user, whose term holds
        /// filter.Name.
        /// </summary>
        private static string LogFrom(Filter filter, List<object> values)
        {
            string sql = " FROM WebRequests r JOIN SearchTerms t ON t.Id = r.SearchTermId LEFT JOIN SearchEngines e ON e.Id = r.SearchEngineId LEFT JOIN Users u ON u.Id = r.UserId" +
                         " WHERE " + TrafficQuery.Where(filter, values, "r") + TrafficQuery.Selection(filter, values, "r");
            if (!string.IsNullOrEmpty(filter.Name))
            {
                sql += " AND t.Name LIKE '%' || " + TrafficQuery.Add(values, filter.Name) + " || '%'";
            }
            return sql;
        }
    }
}
