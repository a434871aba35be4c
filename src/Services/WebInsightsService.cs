using System;
using System.Collections.Generic;
using System.Linq;
using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.DataProvider;
using LANDETRO.WebMonitor.UI.Services.Models;

namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// Insights: sums and averages of a metric over the logged traffic (table WebRequests) of the
    /// users the viewer may see. The period of TimeScale.ThisPeriod is today.
    /// </summary>
    public class WebInsightsService
    {
        /// <summary>
        /// The metric summed over today.
        /// </summary>
        public NuggetValue GetNuggetValue(WebInsightsFilter filter)
        {
            var today = new DateRange { StartDate = DateTime.Today, EndDate = DateTime.Today.AddDays(1).AddTicks(-1) };
            return new NuggetValue { Total = Sum(filter, today, "SUM(" + Measure(filter.Metrics) + ")") };
        }

        /// <summary>
        /// The metric's average per day over the days before today that have logged traffic.
        /// </summary>
        public long GetAverage(WebInsightsFilter filter)
        {
            var before = new DateRange { StartDate = DateTime.MinValue, EndDate = DateTime.Today.AddTicks(-1) };
            return Sum(filter, before, "SUM(" + Measure(filter.Metrics) + ") / COUNT(DISTINCT substr(r.Time, 1, 10))");
        }

        private static long Sum(WebInsightsFilter filter, DateRange period, string aggregate)
        {
            var values = new List<object>();
            var where = TrafficQuery.Where(new Filter { DateRange = period, ViewDataForUsers = filter.ViewDataForUsers }, values, "r");
            return Database.Query("SELECT COALESCE(" + aggregate + ", 0) FROM WebRequests r WHERE " + where, r => r.GetInt64(0), values.ToArray()).Single();
        }

        private static string Measure(Metric metric)
        {
            switch (metric)
            {
                case Metric.Download:
                    return "r.BytesDown";
                case Metric.Upload:
                    return "r.BytesUp";
                default:
                    return "r.BytesDown + r.BytesUp";
            }
        }
    }
}
