/*
 * Serves the security insights page of the dashboard. Index loads the stored page data and renders
 * the shell, and General writes posted page data back into the HTTP context. Each chart action
 * rebuilds a WebInsightsFilter from three things: that stored data, the viewer's data-visibility
 * rights, and an area Metric mapped to the service Metric. Partial actions read whatever page data
 * General last saved, so a changed time scale reaches them only after General runs. When the
 * service returns nothing useful, the charts switch to mock data and set ViewBag.Enabled to false,
 * so the view can show a disabled sample.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using AutoMapper;
using LANDETRO.WebMonitor.UI.Areas.Insights.Helper;
using LANDETRO.WebMonitor.UI.Areas.Insights.Models;
using LANDETRO.WebMonitor.UI.Helpers;
using LANDETRO.WebMonitor.UI.Infrastructure;
using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;
using LANDETRO.WebMonitor.UI.Models;
using LANDETRO.WebMonitor.UI.Services.Models;
using Metric = LANDETRO.WebMonitor.UI.Areas.Insights.Models.Metric;
using ServiceMetric = LANDETRO.WebMonitor.UI.Services.Models.Metric;
using WeekType = LANDETRO.WebMonitor.UI.Areas.Insights.Models.WeekType;
using ServiceWeekType = LANDETRO.WebMonitor.UI.Services.Models.WeekType;
using TimeScale = LANDETRO.WebMonitor.UI.Models.TimeScale;

namespace LANDETRO.WebMonitor.UI.Areas.Insights.Controllers
{
    [ViewDashboardAuthorize]
    public class SecurityController : Infrastructure.ControllerBase
    {
        // GET: Insights/Security
        public ActionResult Index()
        {
            var pageData = InsightPageDataHelper.GetPageData(HttpContext);
            // Tells the shared view which insight area it is rendering.
            ViewBag.InsightType = InsightType.Security;

            return View(pageData);
        }

        public ActionResult General(InsightData pageData)
        {
            // Persists the posted page data so that later TopMetrics, TrendChart and
            // TopUnsecuredUsersChart requests read the same time scale from GetPageData.
            InsightPageDataHelper.UpdatePageData(HttpContext, pageData);
            return PartialView();
        }

        public ActionResult TopMetrics()
        {
            var insightData = InsightPageDataHelper.GetPageData(HttpContext);
            var insightFilter = new WebInsightsFilter
            {
                TimeScale = insightData.TimeScale.ConvertInsightTimeScale(),
                ViewDataForUsers = HttpContext.CanViewDataFor(AuthorizationService)
            };
            // One filter is reused for both metrics, so each GetNuggetValue/GetAverage pair must
            // run right after its Metrics assignment. Moving a call across the swap would read the
            // other metric.
            insightFilter.Metrics = Mapper.Map<ServiceMetric>(Metric.SecurityHits);
            var securityMetricData = WebInsightsService.GetNuggetValue(insightFilter);
            var securityAverage = WebInsightsService.GetAverage(insightFilter);
            insightFilter.Metrics = Mapper.Map<ServiceMetric>(Metric.BlockedHits);
            var blockedMetricData = WebInsightsService.GetNuggetValue(insightFilter);
            var blockedAverage = WebInsightsService.GetAverage(insightFilter);

            // The nugget fields are shared between metrics. For SecurityHits, SitesorMalicious and
            // AppsOrInfected carry the malicious and infected counts. For BlockedHits, the same
            // fields carry the website and application counts.
            var topMetrics = new SecurityInsigthTopMetrics
            {
                SecurityStatistics = new SecurityStatistics
                {
                    Average = securityAverage,
                    Malicious = securityMetricData.SitesorMalicious,
                    Infected = securityMetricData.AppsOrInfected,
                    Value = securityMetricData.Total,
                },
                BlockedStatistics = new BlockedStatistics
                {
                    Average = blockedAverage,
                    Website = blockedMetricData.SitesorMalicious,
                    Application = blockedMetricData.AppsOrInfected,
                    Value = blockedMetricData.Total,
                }
            };

            // The period label is looked up in the resources by the time scale enum name. An
            // unmatched name gives null.
            topMetrics.TimePeriod = Resources.Resources.ResourceManager.GetString(insightData.TimeScale.ToString());
            return PartialView(topMetrics);
        }

        public ActionResult TrendChart()
        {
            var insightData = InsightPageDataHelper.GetPageData(HttpContext);
            var insightFilter = new WebInsightsFilter
            {
                TimeScale = insightData.TimeScale.ConvertInsightTimeScale(),
                Metrics = Mapper.Map<ServiceMetric>(Metric.BlockedHits),
                ViewDataForUsers = HttpContext.CanViewDataFor(AuthorizationService)
            };
            var chartData = WebInsightsService.GetTrends(insightFilter);

            // Only Series0, the total, decides whether real data exists. A series of all-zero
            // totals counts as empty, whatever Series1 and Series2 hold.
            var hasValues = chartData.Any(cd => cd.Series0 != 0);

            if (hasValues)
            {
                ViewBag.TimePoint = chartData.Select(cd => cd.TimeStamp).ToArray();
                ViewBag.Total = chartData.Select(cd => cd.Series0).ToArray();
                ViewBag.Website = chartData.Select(cd => cd.Series1).ToArray();
                ViewBag.Application = chartData.Select(cd => cd.Series2).ToArray();
                ViewBag.TimeScale = insightData.TimeScale;
                ViewBag.Avg = WebInsightsService.GetAverage(insightFilter);
            }
            else
            {
                // The fallback is always seven daily points, whatever scale is selected.
                // ViewBag.TimeScale then holds the mock's scale, while the partial's model stays
                // the real page time scale.
                var mockData = MockFactory.GetChartData(InsightTimeScale.Daily, 7);
                ViewBag.TimePoint = mockData.Item1;
                ViewBag.Total = mockData.Item2;
                ViewBag.Website = mockData.Item3;
                ViewBag.Application = mockData.Item4;
                ViewBag.TimeScale = mockData.Item5;
                ViewBag.Avg = mockData.Item6;
            }

            ViewBag.Enabled = hasValues;

            return PartialView(insightData.TimeScale);
        }

        /// <summary>
        /// The page's stored time scale is not read here. weekType alone picks which week the
        /// service report covers.
        /// </summary>
        public ActionResult TopUnsecuredDaysChart(WeekType weekType)
        {
            // selected WB filter is not relevant for this chart, because we're always looking at seven day values: base, comparison, and average
            var baseFilter = new WebInsightsFilter
            {
                TimeScale = TimeScale.Day.ConvertTimeScale(),
                Metrics = Mapper.Map<ServiceMetric>(Metric.BlockedHits),
                ViewDataForUsers = HttpContext.CanViewDataFor(AuthorizationService)
            };
            // The average is taken over the Day scale, independent of the page filter.
            var avg = WebInsightsService.GetAverage(baseFilter);

            // get the current and previous 7 day metric trends for the selected filter
            var metricData = WebInsightsService.GetWeekReport(Mapper.Map<ServiceMetric>(Metric.BlockedHits),
                Mapper.Map<ServiceWeekType>(weekType), baseFilter.ViewDataForUsers);

            // Series0, Series1 and Series2 become tuple Item1, Item2 and Item3, in that order.
            var chartData = metricData.Select(cd => new TopStackedChartData
            {
                Key = cd.TimeStamp,
                Values = new Tuple<long, long, long>(cd.Series0, cd.Series1, cd.Series2)
            });

            // Every point of the week report is paired with the same seven-day BlockedHits
            // average, so the average series is a flat line with one entry per day.
            var chartAvgData = metricData.Select(cd => avg);

            // Unlike TrendChart, this check ignores Item1 and treats the week as empty unless some
            // day has a nonzero Item2 or Item3.
            var hasValues = chartData != null && chartData.Where(ch => ch.Values.Item2 != 0 || ch.Values.Item3 != 0).Any();

            if (!hasValues)
            {
                chartData = MockFactory.GetColumnChartData(InsightTimeScale.Daily, 7);
                var total = chartData.Sum(ch => ch.Values.Item1);
                // Every mock point gets the same average, computed as the sum of Item1 divided by
                // the point count in long integer division. For example, totals summing to 100
                // over 7 points give 14 for each day.
                chartAvgData = chartData.Select(ch => total / chartData.Count());
            }

            ViewBag.ChartData = chartData;
            ViewBag.Avg = chartAvgData;
            ViewBag.Enabled = hasValues;
            return PartialView();
        }

        public ActionResult TopUnsecuredUsersChart()
        {
            var insightData = InsightPageDataHelper.GetPageData(HttpContext);
            var insightFilter = new WebInsightsFilter
            {
                TimeScale = insightData.TimeScale.ConvertInsightTimeScale(),
                Metrics = Mapper.Map<ServiceMetric>(Metric.BlockedHits),
                ViewDataForUsers = HttpContext.CanViewDataFor(AuthorizationService)
            };

            // Asks the service for the top six users. Users whose Item1 is zero are dropped
            // afterwards, so fewer than six may remain.
            var topUserList = WebInsightsService.GetTopUserData(insightFilter, 6)
                .Select(topUser => new TopUserData
                {
                    ID = topUser.ID,
                    UserName = topUser.UserName,
                    Values = topUser.Values
                }).Where(tu => tu.Values.Item1 != 0);

            var hasValues = topUserList.Any();

            if (!hasValues)
            {
                // The mock list replaces the real one only when no user kept a nonzero Item1.
                topUserList = MockFactory.GetTopChartData(InsightTimeScale.Daily, 7);
            }

            ViewBag.ChartData = topUserList;
            ViewBag.Enabled = hasValues;

            // The view receives the page time scale as its model, and the chart rows come through
            // ViewBag.ChartData.
            return PartialView(insightData.TimeScale);
        }
    }
}
