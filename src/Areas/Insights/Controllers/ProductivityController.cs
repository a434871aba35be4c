/*
 * Serves the productivity insight page of the dashboard. Index renders the full page from page
 * data obtained through InsightPageDataHelper, and General writes posted page data back through
 * the same helper, which the other actions read from. Each remaining action returns a partial view
 * for a metric tile or chart: it reads that page data, builds a filter from the time scale and the
 * user's data-view rights, queries the web insights service, and puts the results into ViewBag or
 * a view model. When the service returns nothing usable, the charts fall back to MockFactory
 * sample data and set ViewBag.Enabled to false.
 */
using AutoMapper;
using LANDETRO.WebMonitor.UI.Areas.Insights.Helper;
using LANDETRO.WebMonitor.UI.Areas.Insights.Models;
using LANDETRO.WebMonitor.UI.Helpers;
using LANDETRO.WebMonitor.UI.Infrastructure;
using LANDETRO.WebMonitor.UI.Models;
using LANDETRO.WebMonitor.UI.Services.Models;
using System;
using System.Linq;
using System.Web.Mvc;
using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;
using Metric = LANDETRO.WebMonitor.UI.Areas.Insights.Models.Metric;
using WeekType = LANDETRO.WebMonitor.UI.Areas.Insights.Models.WeekType;
using ServiceMetric = LANDETRO.WebMonitor.UI.Services.Models.Metric;
using ServiceWeekType = LANDETRO.WebMonitor.UI.Services.Models.WeekType;
using TimeScale = LANDETRO.WebMonitor.UI.Models.TimeScale;

namespace LANDETRO.WebMonitor.UI.Areas.Insights.Controllers
{
    [ViewDashboardAuthorize]
    public class ProductivityController : ControllerBase
    {
		public ActionResult Index()
		{
            var pageData = InsightPageDataHelper.GetPageData(HttpContext);
            ViewBag.InsightType = InsightType.Productivity;

            return View(pageData);
		}

        public ActionResult General(InsightData pageData)
        {
            // Stores the posted page data so that later GetPageData calls in the other actions see
            // it; the returned partial view gets no model.
            InsightPageDataHelper.UpdatePageData(HttpContext, pageData);
            return PartialView();
        }

        public ActionResult TopMetrics()
        {
            var pageData = InsightPageDataHelper.GetPageData(HttpContext);
            var webFilter = new WebInsightsFilter
            {
                TimeScale = pageData.TimeScale.ConvertInsightTimeScale(),
                ViewDataForUsers = AuthorizationHelper.CanViewDataFor(HttpContext, this.AuthorizationService)
            };
            // One filter object is reused for both metrics. Metrics is set to hits here and to
            // surf time below, so each nugget and average call must come after the assignment it
            // depends on.
            webFilter.Metrics = Mapper.Map<ServiceMetric>(Metric.Hits);
            var hitsNugget = this.WebInsightsService.GetNuggetValue(webFilter);
            // The average is computed while the hits metric is still set on the filter.
            var average = this.WebInsightsService.GetAverage(webFilter);
            webFilter.Metrics = Mapper.Map<ServiceMetric>(Metric.SurfTime);
            var surfTimeNugget = this.WebInsightsService.GetNuggetValue(webFilter);
            var surfTimeAverage = this.WebInsightsService.GetAverage(webFilter);
            // For each nugget, SitesorMalicious becomes the website share, AppsOrInfected the
            // application share, and Total the headline value.
            var productivityInisightStatistics = new ProductivityInisightStatistics
            {
                HitsStatistics = new HitsStatistics
                {
                    Average = average,
                    Website = hitsNugget.SitesorMalicious,
                    Application = hitsNugget.AppsOrInfected,
                    Value = hitsNugget.Total
                },
                SurfTimeStatistics = new SurfTimeStatistics
                {
                    Average = surfTimeAverage,
                    Website = surfTimeNugget.SitesorMalicious,
                    Application = surfTimeNugget.AppsOrInfected,
                    Value = surfTimeNugget.Total
                }
            };
            productivityInisightStatistics.TimePeriod = pageData.TimeScale;
            return PartialView(productivityInisightStatistics);
        }

        public ActionResult TrendChart()
        {
            var pageData = InsightPageDataHelper.GetPageData(HttpContext);
            var webFilter = new WebInsightsFilter
            {
                TimeScale = pageData.TimeScale.ConvertInsightTimeScale(),
                Metrics = Mapper.Map<ServiceMetric>(Metric.Hits),
                ViewDataForUsers = AuthorizationHelper.CanViewDataFor(HttpContext, this.AuthorizationService)
            };
            var insightsTrend = WebInsightsService.GetTrends(webFilter);
            // Data counts as present only if at least one point has a non-zero Series0 total, so
            // an empty trend or an all-zero trend both use sample data.
            var hasData = insightsTrend.Any(cd => cd.Series0 != 0);
            Tuple<DateTime[], long[], long[], long[], InsightTimeScale, long> chartData;
            if (hasData)
            {
                // Series0, Series1 and Series2 become the total, website and application arrays in
                // that order, one element per time stamp.
                ViewBag.TimePoint = insightsTrend.Select(cd => cd.TimeStamp).ToArray();
                ViewBag.Total = insightsTrend.Select(cd => cd.Series0).ToArray();
                ViewBag.Website = insightsTrend.Select(cd => cd.Series1).ToArray();
                ViewBag.Application = insightsTrend.Select(cd => cd.Series2).ToArray();
                ViewBag.TimeScale = pageData.TimeScale;
                ViewBag.Avg = WebInsightsService.GetAverage(webFilter);
            }
            else
            {
                // The sample is always 7 daily points, whatever time scale is selected, and
                // ViewBag.TimeScale and Avg then come from the sample rather than the page data.
                chartData = MockFactory.GetChartData(InsightTimeScale.Daily, 7);
                ViewBag.TimePoint = chartData.Item1;
                ViewBag.Total = chartData.Item2;
                ViewBag.Website = chartData.Item3;
                ViewBag.Application = chartData.Item4;
                ViewBag.TimeScale = chartData.Item5;
                ViewBag.Avg = chartData.Item6;
            }
            ViewBag.Enabled = hasData;
            // The selected page time scale is the model even when sample data is shown.
            return PartialView(pageData.TimeScale);
        }

        public ActionResult TopUnproductiveUsersChart()
        {
            var pageData = InsightPageDataHelper.GetPageData(HttpContext);
            var viewDataFor = AuthorizationHelper.CanViewDataFor(HttpContext, this.AuthorizationService);
            // Each user row is projected with its categories turned into (ID, Name, Value) tuples.
            // The Select is deferred, so the projection runs again each time source is enumerated,
            // first by Any below and again by whatever reads ViewBag.ChartData.
            var source = this.WebInsightsService.GetTopUnproductiveUserData(pageData.TimeScale.ConvertInsightTimeScale(), viewDataFor).Select(topUser => new TopUnproductiveUserData
            {
                ID = topUser.ID,
                UserName = topUser.UserName,
                Value = topUser.Value,
                Categories = from c in topUser.UnproductiveCategoryData
                             select new Tuple<long, string, long>(c.ID, c.Name, c.Value)
            });
            // An empty result is replaced by 6 generated daily users, while hasData keeps the real
            // outcome for ViewBag.Enabled.
            var hasData = source.Any();
            if (!hasData)
            {
                source = MockFactory.GetTopUnproductiveChartData(InsightTimeScale.Daily, 6);
            }
            ViewBag.ChartData = source;
            ViewBag.Enabled = hasData;
            return PartialView(pageData.TimeScale);
        }

        public ActionResult TopUnproductiveDaysChart(WeekType weekType)
        {
            var pageData = InsightPageDataHelper.GetPageData(HttpContext);
            // This filter uses a fixed day time scale instead of the page selection and feeds only
            // the average call. GetWeekReport receives the metric, the mapped week type and the
            // view rights directly.
            var webFilter = new WebInsightsFilter
            {
                TimeScale = TimeScale.Day.ConvertTimeScale(),
                Metrics = Mapper.Map<ServiceMetric>(Metric.SurfTime),
                ViewDataForUsers = AuthorizationHelper.CanViewDataFor(HttpContext, this.AuthorizationService)
            };
            var insightsTrend = WebInsightsService.GetWeekReport(Mapper.Map<ServiceMetric>(Metric.SurfTime), Mapper.Map<ServiceWeekType>(weekType), webFilter.ViewDataForUsers);
            // The same non-zero Series0 test as TrendChart decides between real and sample data.
            var hasData = insightsTrend.Any(cd => cd.Series0 != 0);
            Tuple<DateTime[], long[], long[], long[], InsightTimeScale, long> chartData;
            if (hasData)
            {
                ViewBag.TimePoint = insightsTrend.Select(cd => cd.TimeStamp).ToArray();
                ViewBag.Total = insightsTrend.Select(cd => cd.Series0).ToArray();
                // Series1 and Series2 are stored under WebSurf and AppSurf rather than the Website
                // and Application keys used by TrendChart.
                ViewBag.WebSurf = insightsTrend.Select(cd => cd.Series1).ToArray();
                ViewBag.AppSurf = insightsTrend.Select(cd => cd.Series2).ToArray();
                // The time scale stored here comes from the page data, although the average below
                // is computed with the day scale.
                ViewBag.TimeScale = pageData.TimeScale;
                ViewBag.Avg = WebInsightsService.GetAverage(webFilter);
            }
            else
            {
                chartData = MockFactory.GetChartData(InsightTimeScale.Daily, 7);
                ViewBag.TimePoint = chartData.Item1;
                ViewBag.Total = chartData.Item2;
                ViewBag.WebSurf = chartData.Item3;
                ViewBag.AppSurf = chartData.Item4;
                ViewBag.TimeScale = chartData.Item5;
                ViewBag.Avg = chartData.Item6;
            }
            ViewBag.Enabled = hasData;
            // Unlike the other chart actions, no model is passed, so all chart data reaches the
            // view through ViewBag.
            return PartialView();
        }
    }
}
