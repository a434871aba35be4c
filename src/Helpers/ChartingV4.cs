/*
 * Builds chart data for the Insights and bandwidth views and renders it through partial views
 * under ChartsV4. Each public method takes arrays or records of counts and pairs each point with
 * an HTML drill-down link from the helper's InsightsDrillDownHelper. It then serializes everything
 * into one JavaScript object literal stored in ChartModel.Data, alongside Title and Enabled. Time
 * points become millisecond values through the time-zone projection, and tuple members are renamed
 * to the short keys the chart scripts read.
 */
using LANDETRO.WebMonitor.UI.Areas.Insights.Helper;
using LANDETRO.WebMonitor.UI.Areas.Insights.Models;
using LANDETRO.WebMonitor.UI.Common;
using LANDETRO.WebMonitor.UI.Models;
using Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Mvc.Html;

namespace LANDETRO.WebMonitor.UI.Helpers
{
    public class ChartingV4
    {
        /// <summary>
        /// Set once by the constructor and used both to build drill-down links and to render the
        /// chart partials.
        /// </summary>
        private HtmlHelper htmlHelper;
        public ChartingV4(HtmlHelper htmlHelper)
        {
            this.htmlHelper = htmlHelper;
        }

        /// <summary>
        /// Turns a DateTime into milliseconds after Constants.JsMinDate shifted by the server's
        /// local UTC offset for that same date, so each point gets its own daylight-saving offset.
        /// With an offset of +60 minutes, a date one day after JsMinDate gives 86,400,000 −
        /// 3,600,000 = 82,800,000.
        /// </summary>
        private readonly Func<DateTime, double> TimeZoneProjector = date => {
            var localOffset = TimeZone.CurrentTimeZone.GetUtcOffset(date);
            return (date - Constants.JsMinDate.AddMinutes(localOffset.TotalMinutes)).TotalMilliseconds;
        };

        /// <summary>
        /// mainSeries, subSeries1 and SubSeries2 are read by the index of timePoints, so each must
        /// have at least as many elements as timePoints or the loop throws.
        /// </summary>
        public MvcHtmlString InsightTrendChart(InsightType type, InsightTimeScale scale, string title, string seriesName, string subSeries1Name, string subSeries2Name, DateTime[] timePoints, long[] mainSeries, long[] subSeries1, long[] SubSeries2, long avg, bool enabled = true)
        {
            var data = new List<Tuple<long, long, long, string>>();
            for (int i = 0; i < timePoints.Count(); i++)
            {
                // Widens each time point into the start and end of its period at the given scale,
                // so the drill-down covers the whole bucket rather than one instant.
                var range = DateTimeHelper.ConvertToJSDateRange(timePoints[i], scale);
                var tuple = new Tuple<long, long, long, string>(mainSeries[i], subSeries1[i], SubSeries2[i], htmlHelper.InsightsDrillDownHelper().GetDrillDownLink(Resources.Resources.ViewDetails, new DrillDownData { InsightType = type, StartDate = range.StartDate, EndDate = range.EndDate, TimeScale = scale, DashBoardGridType = GridType.WebsitesOrApplications, ActivityType = ActivityType.AllActivity }).ToHtmlString());
                data.Add(tuple);
            }

            // Repeats the single average once per time point so it plots as a flat line aligned
            // with the categories.
            var avgList = timePoints.Select(tp => avg);
            // Keys are unquoted, so Data is a JavaScript object literal rather than strict JSON.
            // The Replace calls rename the m_Item1..m_Item4 names in the serialized tuples to y,
            // s1, s2 and link.
            var model = new ChartModel
            {
                Title = title,
                Data = $"{{InsightType: {JsonSerializer.SerializeObject(type, typeof(InsightType))}, Categories: {JsonSerializer.SerializeObject(timePoints.Select(TimeZoneProjector), typeof(IEnumerable<double>))}, Series: {JsonSerializer.SerializeObject(data, typeof(IEnumerable<Tuple<long, long, long, string>>)).Replace("m_Item1", "y").Replace("m_Item2", "s1").Replace("m_Item3", "s2").Replace("m_Item4", "link")}, Avg: {JsonSerializer.SerializeObject(avgList, typeof(IEnumerable<long>))}, Resources: {{SeriesName: {JsonSerializer.SerializeObject(seriesName, typeof(string))}, SubSeries1Name:{JsonSerializer.SerializeObject(subSeries1Name, typeof(string))}, SubSeries2Name:{JsonSerializer.SerializeObject(subSeries2Name, typeof(string))}}}, TimeScale: {JsonSerializer.SerializeObject(scale.ToString(), typeof(string))}}}",
                Enabled = enabled
            };

            return htmlHelper.Partial("ChartsV4/InsightTrendChart", model);
        }

        /// <summary>
        /// Splits the points into two bubble series by comparing each main value with avg.
        /// drillDownTimeScale, when given, replaces scale only in the drill-down links, while the
        /// date ranges are still computed at scale.
        /// </summary>
        public MvcHtmlString InsightBubbleChart(InsightType type, InsightTimeScale scale, InsightTimeScale? drillDownTimeScale, string title, string seriesName, string subSeries1Name, string subSeries2Name, DateTime[] timePoints, long[] mainSeries, long[] subSeries1, long[] SubSeries2, long avg, bool enabled = true)
        {
            var dataPoints = new List<Tuple<double, long, long, long, long, string>>();
            var lineSeries = new List<Tuple<double, long, long, long, long, string>>();
            // Holds one (time, avg) pair per point, which draws the average as a line on the same
            // x axis as the bubbles.
            var lineData = new List<Tuple<double, long>>();
            for (int i = 0; i < timePoints.Count(); i++)
            {
                JSDateRange range = DateTimeHelper.ConvertToJSDateRange(timePoints[i], scale);
                // Same calculation as TimeZoneProjector, done inline so the value can serve as the
                // bubble's x coordinate.
                double time = (timePoints[i] - Constants.JsMinDate.AddMinutes(TimeZone.CurrentTimeZone.GetUtcOffset(timePoints[i]).TotalMinutes)).TotalMilliseconds;
                // y and z both carry the main value, so bubble height and size grow together.
                // ThreatExposure drills into the virus grid; every other type drills into the
                // websites or applications grid.
                Tuple<double, long, long, long, long, string> tuple = new Tuple<double, long, long, long, long, string>(time, mainSeries[i], mainSeries[i], subSeries1[i], SubSeries2[i], htmlHelper.InsightsDrillDownHelper().GetDrillDownLink(Resources.Resources.ViewDetails, new DrillDownData
                {
                    InsightType = type,
                    StartDate = range.StartDate,
                    EndDate = range.EndDate,
                    TimeScale = drillDownTimeScale ?? scale,
                    DashBoardGridType = type == InsightType.ThreatExposure ? GridType.AllViruses : GridType.WebsitesOrApplications,
                    ActivityType = ActivityType.AllActivity
                }).ToHtmlString());
                // Only values strictly below the average go to dataPoints, which is serialized as
                // Series2. With avg 50, a value of 40 lands in Series2, and values of 50 or 60
                // land in lineSeries (Series1).
                if (mainSeries[i] < avg)
                {
                    dataPoints.Add(tuple);
                }
                else
                {
                    lineSeries.Add(tuple);
                }
                lineData.Add(new Tuple<double, long>(time, avg));
            }

            var model = new ChartModel
            {
                Title = title,
                Data = $"{{InsightType: {JsonSerializer.SerializeObject(type, typeof(InsightType))}, Series1: {JsonSerializer.SerializeObject(lineSeries, typeof(IEnumerable<Tuple<double, long, long, long, long, string>>)).Replace("m_Item1", "x").Replace("m_Item2", "y").Replace("m_Item3", "z").Replace("m_Item4", "s1").Replace("m_Item5", "s2").Replace("m_Item6", "link")}, Series2: {JsonSerializer.SerializeObject(dataPoints, typeof(IEnumerable<Tuple<double, long, long, long, long, string>>)).Replace("m_Item1", "x").Replace("m_Item2", "y").Replace("m_Item3", "z").Replace("m_Item4", "s1").Replace("m_Item5", "s2").Replace("m_Item6", "link")}, Avg: {JsonSerializer.SerializeObject(lineData, typeof(IEnumerable<Tuple<double, long>>)).Replace("m_Item1", "x").Replace("m_Item2", "y")}, Resources: {{SeriesName: {JsonSerializer.SerializeObject(seriesName, typeof(string))}, SubSeries1Name:{JsonSerializer.SerializeObject(subSeries1Name,typeof(string))}, SubSeries2Name:{JsonSerializer.SerializeObject(subSeries2Name, typeof(string))}}}, TimeScale: {JsonSerializer.SerializeObject(scale.ToString(), typeof(string))}}}",
                Enabled = enabled,
            };

            return htmlHelper.Partial("ChartsV4/InsightBubbleChart", model);
        }

        /// <summary>
        /// Draws a stacked bar per user with one series for Values.Item2 and one for Values.Item3.
        /// Categories are the user names taken from chartData in the same order as the bars.
        /// </summary>
        public MvcHtmlString InsightTopUserChart(string title, InsightType type, InsightTimeScale scale, IEnumerable<TopUserData> chartData, string seriesName, string subSeries1Name, string subSeries2Name, bool enabled = true)
        {
            var subSeries = new List<string>() { subSeries1Name, subSeries2Name };

            // All links share one range derived from the previous period at this scale rather than
            // from each bar.
            var dateRange = DateTimeHelper.GetJSDateRangeByPreviousPeriod(scale);

            // The two inner Select sequences are lazy, so chartData is enumerated again and the
            // links are built when the serializer walks them.
            var seriesData = new List<IEnumerable<Tuple<long, string>>>()
            {
                chartData.Select(cd => new Tuple<long, string>(cd.Values.Item2, htmlHelper.InsightsDrillDownHelper().GetDrillDownLink(Resources.Resources.ViewDetails, new DrillDownData { InsightType = type, StartDate = dateRange.StartDate, EndDate = dateRange.EndDate, TimeScale = scale, UserID = cd.ID, DashBoardGridType = type == InsightType.ThreatExposure ? GridType.AllViruses : GridType.WebBrowserActivities, ActivityType = ActivityType.Websites }).ToHtmlString())),
                chartData.Select(cd => new Tuple<long, string>(cd.Values.Item3, htmlHelper.InsightsDrillDownHelper().GetDrillDownLink(Resources.Resources.ViewDetails, new DrillDownData { InsightType = type, StartDate = dateRange.StartDate, EndDate = dateRange.EndDate, TimeScale = scale, UserID = cd.ID, DashBoardGridType = type == InsightType.ThreatExposure ? GridType.AllViruses : GridType.ApplicationActivities, ActivityType = ActivityType.Applications }).ToHtmlString()))
            };

            // Resources here is a plain array of the two sub-series names, indexed by series
            // position, rather than the named object the time-based charts use.
            var model = new ChartModel
            {
                Title = title,
                Data = $"{{InsightType: {JsonSerializer.SerializeObject(type, typeof(InsightType))}, Categories: {JsonSerializer.SerializeObject(chartData.Select(cd => cd.UserName), typeof(IEnumerable<string>))}, Series: {JsonSerializer.SerializeObject(seriesData, typeof(IEnumerable<IEnumerable<Tuple<long, string>>>)).Replace("m_Item1", "y").Replace("m_Item2", "link")}, Resources: {JsonSerializer.SerializeObject(subSeries, typeof(IEnumerable<string>))}}}",
                Enabled = enabled
            };

            return htmlHelper.Partial("ChartsV4/InsightStackedBarChart", model);
        }

        /// <summary>
        /// When chartData is empty, Data carries empty Categories, Series and Resources arrays
        /// instead of failing on First().
        /// </summary>
        public MvcHtmlString InsightTopUnproductiveUserChart(string title, InsightType type, InsightTimeScale scale, IEnumerable<TopUnproductiveUserData> chartData, bool enabled = true)
        {
            var dateRange = DateTimeHelper.GetJSDateRangeByPreviousPeriod(scale);

            List<IEnumerable<Tuple<long, string>>> series = new List<IEnumerable<Tuple<long, string>>>();
            List<string> userNames = new List<string>();
            List<string> categoryNames = new List<string>();

            if (chartData.Any())
            {
                userNames = chartData.Select(u => u.UserName).ToList();
                // Category labels and ids both come from the first user, so that user's category
                // order sets the series order and legend.
                categoryNames = chartData.First().Categories.Select(cat => cat.Item2).ToList();
                foreach (var group in chartData.FirstOrDefault().Categories.Select(c => c.Item1))
                {
                    // Builds one series per category id by collecting the matching entry from
                    // every user in turn. Bars line up with userNames only if each user has
                    // exactly one entry per category id. For example, with users A and B and
                    // categories 1 and 2, the first series is [A's value for category 1, B's value
                    // for category 2's partner B for category 1].
                    series.Add(chartData.SelectMany(l => l.Categories.Where(c => c.Item1 == group).Select(s => new Tuple<long, string>(s.Item3, htmlHelper.InsightsDrillDownHelper().GetDrillDownLink(Resources.Resources.ViewDetails, new DrillDownData { InsightType = type, StartDate = dateRange.StartDate, EndDate = dateRange.EndDate, TimeScale = scale, UserID = l.ID, CategoryID = group, ActivityType = ActivityType.AllActivity, DashBoardGridType = GridType.Categories }).ToHtmlString()))));
                }
            }
            var model = new ChartModel
            {
                Title = title,
                Data = $"{{InsightType: {JsonSerializer.SerializeObject(type, typeof(InsightType))}, Categories: {JsonSerializer.SerializeObject(userNames, typeof(IEnumerable<string>))}, Series: {JsonSerializer.SerializeObject(series, typeof(IEnumerable<IEnumerable<Tuple<long, string>>>)).Replace("m_Item1", "y").Replace("m_Item2", "link")}, Resources: {JsonSerializer.SerializeObject(categoryNames, typeof(IEnumerable<string>))}}}",
                Enabled = enabled
            };

            return htmlHelper.Partial("ChartsV4/InsightStackedBarChart", model);
        }

        /// <summary>
        /// Stacks Values.Item2 and Values.Item3 for each date key and overlays avg as a separate
        /// line. The avg sequence is passed through as given and is expected to have one value per
        /// key.
        /// </summary>
        public MvcHtmlString InsightTopUnproductiveDaysChart(string title, InsightType type, InsightTimeScale scale, IEnumerable<long> avg, IEnumerable<TopStackedChartData> chartData, string seriesName, string subSeries1Name, string subSeries2Name, string lineSeriesName, bool enabled = true)
        {
            // Order matters, because the chart script matches names to series by position, and the
            // line name comes last.
            var subSeries = new List<string>() { subSeries1Name, subSeries2Name, lineSeriesName };

            // Each link converts cd.Key to its period twice, once for the start and once for the
            // end. The first series drills into the virus grid and the second into websites or
            // applications.
            var seriesData = new List<IEnumerable<Tuple<long, string>>>()
            {
                chartData.Select(cd => new Tuple<long, string>(cd.Values.Item2, htmlHelper.InsightsDrillDownHelper().GetDrillDownLink(Resources.Resources.ViewDetails, new DrillDownData { InsightType = type, StartDate = DateTimeHelper.ConvertToJSDateRange(cd.Key, scale).StartDate, EndDate = DateTimeHelper.ConvertToJSDateRange(cd.Key, scale).EndDate, TimeScale = scale, DashBoardGridType = GridType.Viruses, ActivityType = ActivityType.AllActivity }).ToHtmlString())),
                chartData.Select(cd => new Tuple<long, string>(cd.Values.Item3, htmlHelper.InsightsDrillDownHelper().GetDrillDownLink(Resources.Resources.ViewDetails, new DrillDownData { InsightType = type, StartDate = DateTimeHelper.ConvertToJSDateRange(cd.Key, scale).StartDate, EndDate = DateTimeHelper.ConvertToJSDateRange(cd.Key, scale).EndDate, TimeScale = scale, DashBoardGridType = GridType.WebsitesOrApplications, ActivityType = ActivityType.AllActivity }).ToHtmlString()))
            };

            // Unlike the other time-based charts, Categories here are the raw DateTime keys rather
            // than projected milliseconds.
            var model = new ChartModel
            {
                Title = title,
                Data = $"{{InsightType: {JsonSerializer.SerializeObject(type, typeof(InsightType))}, TimeScale: {JsonSerializer.SerializeObject(scale.ToString(), typeof(string))}, Categories: {JsonSerializer.SerializeObject(chartData.Select(cd => cd.Key), typeof(IEnumerable<DateTime>))}, Series: {JsonSerializer.SerializeObject(seriesData, typeof(IEnumerable<IEnumerable<Tuple<long, string>>>)).Replace("m_Item1", "y").Replace("m_Item2", "link")}, Avg: {JsonSerializer.SerializeObject(avg, typeof(IEnumerable<long>))}, Resources: {JsonSerializer.SerializeObject(subSeries, typeof(IEnumerable<string>))}}}",
                Enabled = enabled
            };

            return htmlHelper.Partial("ChartsV4/InsightStackedColumnChart", model);
        }


        /// <summary>
        /// Plain column chart with no drill-down links. The series is expected to hold one value
        /// per category, in the same order.
        /// </summary>
        public MvcHtmlString BandwithOverviewColumnChart(string title, string seriesName, string[] categories, long[] series, bool enabled = true)
        {
            var model = new ChartModel
            {
                Title = title,
                Data = $"{{Categories: {JsonSerializer.SerializeObject(categories, typeof(IEnumerable<string>))}, Series: {JsonSerializer.SerializeObject(series, typeof(IEnumerable<long>))}, SeriesName: {JsonSerializer.SerializeObject(seriesName, typeof(string))}}}",
                Enabled = enabled
            };

            return htmlHelper.Partial("ChartsV4/BandwidthOverviewColumnChart", model);
        }
    }
}
