/*
 * Serves the bandwidth insight page and its partial views, built from web-insight statistics.
 * Index and General write the page settings kept through InsightPageDataHelper on the current
 * HttpContext, and the partial actions read the stored time scale back from there. Each chart
 * action builds a WebInsightsFilter from that scale, the bandwidth metric and the users the caller
 * may view, then queries WebInsightsService. When a query has no non-zero data, the action fills
 * the ViewBag from MockFactory instead and sets Enabled to false.
 */
using LANDETRO.WebMonitor.UI.Areas.Insights.Helper;
using LANDETRO.WebMonitor.UI.Areas.Insights.Models;
using LANDETRO.WebMonitor.UI.Helpers;
using LANDETRO.WebMonitor.UI.Infrastructure;
using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;
using LANDETRO.WebMonitor.UI.Models;
using WebInsightsFilter = LANDETRO.WebMonitor.UI.Services.Models.WebInsightsFilter;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Services;
using AutoMapper;

namespace LANDETRO.WebMonitor.UI.Areas.Insights.Controllers
{
    [ViewDashboardAuthorize]
    public class BandwidthController : ControllerBase
    {
        public ActionResult Index(InsightTimeScale? timeScale)
        {
            // The stored time scale is overwritten and saved only when the request supplies one,
            // so a bare request keeps the scale chosen earlier.
            var pageData = InsightPageDataHelper.GetPageData(HttpContext);
            if (timeScale != null)
            {
                pageData.TimeScale = timeScale.GetValueOrDefault();
                InsightPageDataHelper.UpdatePageData(HttpContext, pageData);
            }

            ViewBag.InsightType = InsightType.Bandwidth;
            return View(pageData);
        }

        public ActionResult General(InsightData pageData)
        {
            // The model-bound settings replace the stored page data as a whole, and later partial
            // requests read these values.
            InsightPageDataHelper.UpdatePageData(HttpContext, pageData);
            return PartialView();
        }

        public ActionResult TopMetrics()
        {
            var pageData = InsightPageDataHelper.GetPageData(HttpContext);
            // One filter is reused for all three queries, and only Metrics changes between them,
            // so each call uses the metric assigned just before it.
            var filter = new WebInsightsFilter
            {
                TimeScale = Converter.ConvertInsightTimeScale(pageData.TimeScale),
                ViewDataForUsers = AuthorizationHelper.CanViewDataFor(HttpContext, AuthorizationService)
            };

            filter.Metrics = Mapper.Map<Services.Models.Metric>(Metric.Bandwidth);
            var average = WebInsightsService.GetAverage(filter);

            filter.Metrics = Mapper.Map<Services.Models.Metric>(Metric.Download);
            var download = WebInsightsService.GetNuggetValue(filter);

            filter.Metrics = Mapper.Map<Services.Models.Metric>(Metric.Upload);
            var upload = WebInsightsService.GetNuggetValue(filter);

            var averageSize = Converter.ToSize(average);
            // The total is the download total plus the upload total, and the same sum is stored in
            // TotalBandwidth below.
            var totalBandwidth = download.Total + upload.Total;
            var totalUnit = Converter.ToSize(totalBandwidth);

            // Whichever ToSize result has the greater Item2 becomes the one MeasureUnit shared by
            // the total and the average.
            var unit = totalUnit.Item2 > averageSize.Item2 ? totalUnit.Item2 : averageSize.Item2;
            var topMetrics = new BandwithInsigthTopMetrics
            {
                MeasureUnit = unit,
                TotalBandwidth = new TotalBandwidth { Value = download.Total + upload.Total },
                Average = new Average { Value = average },
                Download = new Download { Value = download.Total, Application = download.AppsOrInfected, Website = download.SitesorMalicious },
                Upload = new Upload { Value = upload.Total, Application = upload.AppsOrInfected, Website = upload.SitesorMalicious }
            };
            // The label is looked up by the enum's name as a resource key, and
            // ResourceManager.GetString returns null when no such key exists.
            topMetrics.TimePeriod = Resources.Resources.ResourceManager.GetString(pageData.TimeScale.ToString());

            return PartialView(topMetrics);
        }

        public ActionResult TrendChart()
        {
            var pageData = InsightPageDataHelper.GetPageData(HttpContext);
            var filter = new WebInsightsFilter
            {
                TimeScale = Converter.ConvertInsightTimeScale(pageData.TimeScale),
                Metrics = Mapper.Map<Services.Models.Metric>(Metric.Bandwidth),
                ViewDataForUsers = AuthorizationHelper.CanViewDataFor(HttpContext, AuthorizationService)
            };
            var data = WebInsightsService.GetTrends(filter);

            // An empty result or one whose Series0 values are all zero counts as no data and takes
            // the MockFactory branch.
            var hasData = data.Any(cd => cd.Series0 != 0);
            if (hasData)
            {
                ViewBag.TimePoint = data.Select(cd => cd.TimeStamp).ToArray();
                ViewBag.Total = data.Select(cd => cd.Series0).ToArray();
                ViewBag.Download = data.Select(cd => cd.Series1).ToArray();
                ViewBag.Upload = data.Select(cd => cd.Series2).ToArray();
                ViewBag.TimeScale = pageData.TimeScale;
                ViewBag.Avg = WebInsightsService.GetAverage(filter);
            }
            else
            {
                // The MockFactory data is always daily with argument 7, whatever time scale the
                // page has stored.
                var mockdata = MockFactory.GetChartData(InsightTimeScale.Daily, 7);
                ViewBag.TimePoint = mockdata.Item1;
                ViewBag.Total = mockdata.Item2;
                ViewBag.Download = mockdata.Item3;
                ViewBag.Upload = mockdata.Item4;
                ViewBag.TimeScale = mockdata.Item5;
                ViewBag.Avg = mockdata.Item6;
            }
            ViewBag.Enabled = hasData;
            // The stored time scale is passed as the partial view's model.
            return PartialView(pageData.TimeScale);
        }

        public ActionResult BubbleChart(WeekType weekType)
        {
            var pageData = InsightPageDataHelper.GetPageData(HttpContext);
            // This filter's time scale is always Day, whatever the page setting is, and the filter
            // is used only for its user list and for the average.
            var filter = new WebInsightsFilter
            {
                TimeScale = Converter.ConvertTimeScale(TimeScale.Day),
                Metrics = Mapper.Map<Services.Models.Metric>(Metric.Bandwidth),
                ViewDataForUsers = AuthorizationHelper.CanViewDataFor(HttpContext, AuthorizationService)
            };
            // The week report takes its metric, week type and user list as separate arguments
            // instead of the filter.
            var data = WebInsightsService.GetWeekReport(Mapper.Map<Services.Models.Metric>(Metric.Bandwidth), Mapper.Map<Services.Models.WeekType>(weekType), filter.ViewDataForUsers);

            var hasData = data.Any(cd => cd.Series0 != 0);
            if (hasData)
            {
                ViewBag.TimePoint = data.Select(cd => cd.TimeStamp).ToArray();
                ViewBag.Total = data.Select(cd => cd.Series0).ToArray();
                ViewBag.Download = data.Select(cd => cd.Series1).ToArray();
                ViewBag.Upload = data.Select(cd => cd.Series2).ToArray();
                ViewBag.TimeScale = pageData.TimeScale;
                ViewBag.Avg = WebInsightsService.GetAverage(filter);
            }
            else
            {
                var mockdata = MockFactory.GetChartData(InsightTimeScale.Daily, 7);
                ViewBag.TimePoint = mockdata.Item1;
                ViewBag.Total = mockdata.Item2;
                ViewBag.Download = mockdata.Item3;
                ViewBag.Upload = mockdata.Item4;
                ViewBag.TimeScale = mockdata.Item5;
                ViewBag.Avg = mockdata.Item6;
            }
            ViewBag.Enabled = hasData;
            return PartialView();
        }

        public ActionResult TopUsersStackedChart()
        {
            var pageData = InsightPageDataHelper.GetPageData(HttpContext);
            var filter = new WebInsightsFilter
            {
                TimeScale = Converter.ConvertInsightTimeScale(pageData.TimeScale),
                Metrics = Mapper.Map<Services.Models.Metric>(Metric.Bandwidth),
                ViewDataForUsers = AuthorizationHelper.CanViewDataFor(HttpContext, AuthorizationService)
            };
            // The service is called with 6 as its second argument, and users whose Values.Item1 is
            // zero are dropped. Select and Where run lazily, so they are evaluated again each time
            // data is enumerated, here and in the view.
            IEnumerable<TopUserData> data = WebInsightsService.GetTopUserData(filter, 6)
           .Select(topUser => new TopUserData
           {
               ID = topUser.ID,
               UserName = topUser.UserName,
               Values = topUser.Values
           }).Where(tu => tu.Values.Item1 != 0);
            var hasData = data.Any();
            if (!hasData)
            {
                // With no remaining users, the chart gets MockFactory top-user data while Enabled
                // stays false.
                data = MockFactory.GetTopChartData(InsightTimeScale.Daily, 7);
            }

            ViewBag.ChartData = data;
            ViewBag.Enabled = hasData;
            return PartialView(pageData.TimeScale);
        }
    }
}
