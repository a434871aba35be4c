/*
 * Tests the bandwidth, security and productivity insights controllers against a test database that
 * is reset for each test and seeded with three users, three categories and one application. Each
 * test logs web requests through Log, builds controllers through the Bandwidth, Security and
 * Productivity helpers, calls their actions and reads the figures back from the view models or the
 * ViewBag. Every controller shares the class's one fake context, so a time scale or an
 * authorization change made through one controller is seen by the controllers built after it.
 * Drill-down links are rendered with an HtmlHelper over a view that draws nothing and over the
 * dashboard area's routes. The service's home-page figures are read directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Web.Mvc;
using System.Web.Routing;
using LANDETRO.WebMonitor.UI.Areas.Insights.Controllers;
using LANDETRO.WebMonitor.UI.Areas.Insights.Helper;
using LANDETRO.WebMonitor.UI.Areas.Insights.Models;
using LANDETRO.WebMonitor.UI.Helpers;
using LANDETRO.WebMonitor.UI.Models;
using LANDETRO.WebMonitor.UI.Services;
using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.Models;
using Xunit;
using Metric = LANDETRO.WebMonitor.UI.Services.Models.Metric;
using TimeScale = LANDETRO.WebMonitor.UI.Services.Models.TimeScale;
using WeekType = LANDETRO.WebMonitor.UI.Areas.Insights.Models.WeekType;

namespace LANDETRO.WebMonitor.UI.Tests
{
    /// <summary>
    /// The insights pages (bandwidth, security, productivity) over the logged requests, and their
    /// drill-down links into the dashboard.
    /// </summary>
    public class InsightsTests
    {
        /// <summary>
        /// Taken once per test, so every logged time and every expected date key comes from the
        /// same instant. xUnit builds a new instance for each test.
        /// </summary>
        private readonly DateTime now = DateTime.Now;
        /// <summary>
        /// The three controller helpers all pass this one context, which is how the time scale
        /// chosen in one action reaches the trend chart of another.
        /// </summary>
        private readonly FakeHttpContext context = new FakeHttpContext();

        public InsightsTests()
        {
            // The store is cleared and the mapper set up before the seed rows go in. Log and the
            // assertions use these ids: users 1 to 3, categories 1 to 3 in one group, and
            // application 1.
            TestHost.Reset();
            TestHost.InitMapper();
            Database.Execute("INSERT INTO Users (Id, Name) VALUES (1, 'LANDETRO\\alice'), (2, 'LANDETRO\\bob'), (3, 'LANDETRO\\carol')");
            Database.Execute("INSERT INTO CategoryGroups VALUES (1, 'General')");
            Database.Execute("INSERT INTO Categories VALUES (1, 'News', 1), (2, 'Gambling', 1), (3, 'Games', 1)");
            Database.Execute("INSERT INTO Applications (Id, Name) VALUES (1, 'Messenger')");
        }

        [Fact]
        public void BandwidthPageShowsTheLoggedTrafficAndItsTrendFollowsTheTimeScale()
        {
            // The trend chart is asked for before any request is logged, to check that it reports
            // itself disabled.
            var empty = Bandwidth("TrendChart");
            empty.TrendChart();
            // Today, user 1 downloads 3000 and uploads 100 by website, and user 2 downloads 1000
            // through the application. The 7000 two days back falls in the seven-day trend; the
            // 50000 twenty days back falls outside every range used here.
            Log(now, 1, bytesDown: 3000, bytesUp: 100);
            Log(now, 2, bytesDown: 1000, application: 1);
            Log(now.AddDays(-2), 2, bytesDown: 7000);
            Log(now.AddDays(-20), 1, bytesDown: 50000);

            // Index sets the daily scale that the following actions read back.
            Bandwidth("Index").Index(InsightTimeScale.Daily);
            var metrics = (BandwithInsigthTopMetrics)((PartialViewResult)Bandwidth("TopMetrics").TopMetrics()).Model;
            var daily = Bandwidth("TrendChart");
            daily.TrendChart();
            var users = Bandwidth("TopUsersStackedChart");
            users.TopUsersStackedChart();
            Bandwidth("Index").Index(InsightTimeScale.Hourly);
            var hourly = Bandwidth("TrendChart");
            hourly.TrendChart();

            Assert.False((bool)empty.ViewBag.Enabled);
            // 4100 = 3000 + 1000 + 100, today's download plus upload. Download is split into its
            // website part (3000) and its application part (1000).
            Assert.Equal(4100, metrics.TotalBandwidth.Value);
            Assert.Equal(3000, metrics.Download.Website);
            Assert.Equal(1000, metrics.Download.Application);
            Assert.Equal(100, metrics.Upload.Value);
            Assert.True((bool)daily.ViewBag.Enabled);
            // The daily scale plots seven points. Their total is 11100 = 4100 today + 7000 two
            // days back, and the average is 11100 / 7 = 1585 by integer division.
            Assert.Equal(7, ((DateTime[])daily.ViewBag.TimePoint).Length);
            Assert.Equal(11100, ((long[])daily.ViewBag.Total).Sum());
            // The 7000 is found on the point whose date is two days back, by looking that date up
            // in TimePoint.
            Assert.Equal(7000, ((long[])daily.ViewBag.Total)[Array.IndexOf((DateTime[])daily.ViewBag.TimePoint, now.AddDays(-2).Date)]);
            Assert.Equal(100, ((long[])daily.ViewBag.Upload).Sum());
            Assert.Equal(11100 / 7, (long)daily.ViewBag.Avg);
            // Both users with traffic in the range are listed, user 1 before user 2.
            Assert.Equal(new[] { "LANDETRO\\alice", "LANDETRO\\bob" }, ((IEnumerable<TopUserData>)users.ViewBag.ChartData).Select(u => u.UserName).ToArray());
            // The hourly scale plots 24 points holding only today's 4100.
            Assert.Equal(24, ((DateTime[])hourly.ViewBag.TimePoint).Length);
            Assert.Equal(4100, ((long[])hourly.ViewBag.Total).Sum());
        }

        [Fact]
        public void SecurityPageCountsThreatsAndBlocksOfTheUsersTheViewerMaySee()
        {
            // Three requests carry a threat, all of them today. Four are logged with action 2: one
            // of these is seven days back and one came through the application.
            Log(now, 1, threat: 2);
            Log(now, 1, threat: 3, action: 2);
            Log(now, 2, threat: 1, action: 2, application: 1);
            Log(now, 2, action: 2);
            Log(now.AddDays(-7), 2, action: 2);
            var security = Security("TopMetrics").TopMetrics();
            var days = Security("TopUnsecuredDaysChart");
            // This is the chart of the previous week, whose columns start on a Sunday.
            days.TopUnsecuredDaysChart(WeekType.PreviousWeek);
            // From here the admin may see only user 2. The rules are flagged as changed on the
            // shared context before the users chart is built, and that chart then lists only user
            // 2.
            StoreViewDataFor("LANDETRO\\bob");
            AuthorizationHelper.SetAuthorizationRulesChanged(context);
            var users = Security("TopUnsecuredUsersChart");
            users.TopUnsecuredUsersChart();

            var metrics = (SecurityInsigthTopMetrics)((PartialViewResult)security).Model;
            // The three threats are split 2 and 1 between the two threat kinds.
            Assert.Equal(3, metrics.SecurityStatistics.Value);
            Assert.Equal(2, metrics.SecurityStatistics.Malicious);
            Assert.Equal(1, metrics.SecurityStatistics.Infected);
            // The blocked count of 4 includes the action-2 request from seven days back.
            // Application counts the one blocked request that came through the application.
            Assert.Equal(4, metrics.BlockedStatistics.Value);
            Assert.Equal(1, metrics.BlockedStatistics.Application);
            var columns = ((IEnumerable<TopStackedChartData>)days.ViewBag.ChartData).ToList();
            // The first column is the Sunday of the previous week. For example, if today is a
            // Wednesday (DayOfWeek 3), that Sunday is today minus 3 minus 7 days. Column 3 is then
            // last Wednesday, which holds the one request logged seven days back.
            Assert.Equal(now.Date.AddDays(-(int)now.DayOfWeek - 7), columns[0].Key);
            Assert.Equal(1, columns[(int)now.DayOfWeek].Values.Item2);
            // Single holds because the rule hides user 1; the asserted tuple comes from user 2's
            // three requests.
            var top = ((IEnumerable<TopUserData>)users.ViewBag.ChartData).Single();
            Assert.Equal("LANDETRO\\bob", top.UserName);
            Assert.Equal(Tuple.Create(3L, 2L, 1L), top.Values);
        }

        [Fact]
        public void ProductivityPageListsTheMostUnproductiveUsersWithTheSameCategories()
        {
            // Categories 2 and 3 count as unproductive and category 1 stays productive, so user 3
            // never appears in the chart.
            Database.Execute("INSERT INTO UnproductiveCategories VALUES (2), (3)");
            // User 1 spends 600 + 60 = 660 seconds in category 2, with the 60 through the
            // application. User 2 makes three hits in category 3.
            Log(now, 1, category: 2, surfSeconds: 600);
            Log(now, 1, category: 2, surfSeconds: 60, application: 1);
            Log(now, 2, category: 3);
            Log(now, 2, category: 3);
            Log(now, 2, category: 3);
            Log(now, 3, category: 1);
            var productivity = (ProductivityInisightStatistics)((PartialViewResult)Productivity("TopMetrics").TopMetrics()).Model;
            var users = Productivity("TopUnproductiveUsersChart");
            users.TopUnproductiveUsersChart();

            // All six hits count, the productive one included. Surf time of 660 seconds shows as
            // 11, and the application's 60 seconds as 1.
            Assert.Equal(6, productivity.HitsStatistics.Value);
            Assert.Equal(11, productivity.SurfTimeStatistics.Value);
            Assert.Equal(1, productivity.SurfTimeStatistics.Application);
            var top = ((IEnumerable<TopUnproductiveUserData>)users.ViewBag.ChartData).ToList();
            // Users are ordered by unproductive hits: user 2 with 3, then user 1 with 2.
            Assert.Equal(new[] { "LANDETRO\\bob", "LANDETRO\\alice" }, top.Select(u => u.UserName).ToArray());
            Assert.Equal(new long[] { 3, 2 }, top.Select(u => u.Value).ToArray());
            // Every user gets the same unproductive categories in the same order, with zero where
            // the user had no hits. User 1, for example, has 0 for Games and 2 for Gambling.
            Assert.All(top, u => Assert.Equal(new[] { "Games", "Gambling" }, u.Categories.Select(c => c.Item2).ToArray()));
            Assert.Equal(new long[] { 0, 2 }, top[1].Categories.Select(c => c.Item3).ToArray());
        }

        [Fact]
        public void DrillDownLinksOpenTheDashboardPageOfThePointUserAndCategory()
        {
            // Only the dashboard area's routes are registered, because both links point there.
            var routes = new RouteCollection();
            new Areas.Dashboard.DashboardAreaRegistration().RegisterArea(new AreaRegistrationContext("Dashboard", routes));
            // LinkHttpContext puts the application at "/", so the links come out as plain
            // root-relative paths.
            var controller = TestHost.Controller<ProductivityController>("Insights", "Productivity", "Index", new LinkHttpContext());
            var page = new Page();
            var links = new InsightsDrillDownHelper(new HtmlHelper(new ViewContext(controller.ControllerContext, page, page.ViewData, new TempDataDictionary(), TextWriter.Null), page, routes));
            // Turns one date into a weekly range whose start and end feed both links.
            var week = DateTimeHelper.ConvertToJSDateRange(new DateTime(2026, 3, 1), InsightTimeScale.Weekly);

            // A productivity link for user 2 and category 3 on the categories grid. The second is
            // a security link with a daily scale and no user.
            var unproductive = links.GetDrillDownLink("View", new DrillDownData { InsightType = InsightType.Productivity, StartDate = week.StartDate, EndDate = week.EndDate, TimeScale = InsightTimeScale.Weekly, UserID = 2, CategoryID = 3, DashBoardGridType = GridType.Categories }).ToHtmlString();
            var blocked = links.GetDrillDownLink("View", new DrillDownData { InsightType = InsightType.Security, StartDate = week.StartDate, EndDate = week.EndDate, TimeScale = InsightTimeScale.Daily, CategoryID = 3 }).ToHtmlString();

            // The link HTML-encodes the query's ampersands and escapes the slashes of the dates.
            // The range is sent as a custom range with the week scale.
            Assert.Contains("href=\"/Dashboard/Activity?StartDate=03%2F01%2F2026&amp;EndDate=03%2F07%2F2026&amp;DateRangeType=Custom&amp;TimeScale=Week&amp;GridType=Categories", unproductive);
            Assert.Contains("&amp;UserID=2&amp;CategoryID=3\"", unproductive);
            // Security links open the secured-activity page and pass the category as
            // WebCategoryID. They leave out the user when none is set.
            Assert.Contains("href=\"/Dashboard/SecuredActivity?", blocked);
            Assert.Contains("&amp;WebCategoryID=3\"", blocked);
            Assert.DoesNotContain("UserID", blocked);
        }

        [Fact]
        public void FiguresCoverTheScalesPeriodAndTodayForTheHomePage()
        {
            // User 1 downloads 10 now, 20 one second before today's midnight, 40 three days back,
            // 80 eight days back and 160 just over a month back.
            Log(now, 1, bytesDown: 10);
            Log(now.Date.AddSeconds(-1), 1, bytesDown: 20);
            Log(now.AddDays(-3), 1, bytesDown: 40);
            Log(now.AddDays(-8), 1, bytesDown: 80);
            Log(now.AddMonths(-1).AddDays(-1), 1, bytesDown: 160);
            var service = new WebInsightsService();
            // Reads the service's download total for one scale, with no user filter.
            Func<TimeScale, long> total = scale => service.GetNuggetValue(new WebInsightsFilter { TimeScale = scale, Metrics = Metric.Download }).Total;

            // ThisPeriod gives 10, today only. Day gives 30 by adding the 20 from yesterday's last
            // second, Week gives 70 by adding the 40, and Month gives 150 by adding the 80. The
            // 160 is outside all of them.
            Assert.Equal(10, total(TimeScale.ThisPeriod));
            Assert.Equal(30, total(TimeScale.Day));
            Assert.Equal(70, total(TimeScale.Week));
            Assert.Equal(150, total(TimeScale.Month));
            // Average bandwidth for the current period is the seven-day 70 divided by 7.
            Assert.Equal(70 / 7, service.GetAverage(new WebInsightsFilter { TimeScale = TimeScale.ThisPeriod, Metrics = Metric.Bandwidth }));
            // Filtering to user 2 drops every request, since user 1 logged them all.
            Assert.Equal(0, service.GetNuggetValue(new WebInsightsFilter { TimeScale = TimeScale.Month, Metrics = Metric.Download, ViewDataForUsers = new long[] { 2 } }).Total);
        }

        [Fact]
        public void TimeScaleChosenOnOneInsightsPageHoldsOnTheOthers()
        {
            Log(now, 1, bytesDown: 3000);
            Log(now.AddDays(-2), 1, bytesDown: 7000);
            Bandwidth("Index").Index(InsightTimeScale.Daily);

            // The productivity page then chooses hourly through the same context. The bandwidth
            // trend built next plots 24 points holding only today's 3000, not the 7000 from two
            // days back.
            Productivity("General").General(new InsightData { TimeScale = InsightTimeScale.Hourly });
            var trend = Bandwidth("TrendChart");
            trend.TrendChart();

            Assert.Equal(24, ((DateTime[])trend.ViewBag.TimePoint).Length);
            Assert.Equal(3000, ((long[])trend.ViewBag.Total).Sum());
        }

        /// <summary>
        /// The defaults are action 1, threat 0, category 1 and no application, so a call names only
        /// what its test needs.
        /// </summary>
        private void Log(DateTime time, int user, long bytesDown = 0, long bytesUp = 0, int surfSeconds = 0, int action = 1, int threat = 0, int category = 1, int? application = null)
        {
            // The time is written as text to the second. The URL is the same fixed value for every
            // row.
            Database.Execute("INSERT INTO WebRequests (Time, UserId, Url, CategoryId, ApplicationId, BytesDown, BytesUp, SurfSeconds, Action, Threat) VALUES (@p0, @p1, 'http://site.example/', @p2, @p3, @p4, @p5, @p6, @p7, @p8)",
                             time.ToString("yyyy-MM-dd HH:mm:ss"), user, category, application, bytesDown, bytesUp, surfSeconds, action, threat);
        }

        /// <summary>
        /// An access rule that lets the signed-in administrator see the data of one user only.
        /// </summary>
        private static void StoreViewDataFor(string userName)
        {
            // The rule applies to the test host's admin account by SID, grants dashboard viewing
            // and limits the visible data to the named user.
            var rule = new AuthorizationRuleSettings
            {
                Id = Guid.NewGuid(),
                Name = "rule",
                Enabled = true,
                ApplyTo = new[] { new WindowsAccount { Sid = TestHost.AdminSid } },
                AuthorizationAccess = new AuthorizationAccess { ViewDashboards = true },
                ViewDataFor = new[] { new WindowsAccount { Name = userName } }
            };
            // The rule is stored enabled, as XML under its new Id.
            Database.Execute("INSERT INTO AuthorizationRules (Id, Name, Enabled, Data) VALUES (@p0, @p1, 1, @p2)", rule.Id.ToString(), rule.Name, SettingsStore.ToXml(rule));
        }

        private BandwidthController Bandwidth(string action)
        {
            // Each of the three helpers builds the controller for the named Insights action on the
            // shared context.
            return TestHost.Controller<BandwidthController>("Insights", "Bandwidth", action, context);
        }

        private SecurityController Security(string action)
        {
            return TestHost.Controller<SecurityController>("Insights", "Security", action, context);
        }

        private ProductivityController Productivity(string action)
        {
            return TestHost.Controller<ProductivityController>("Insights", "Productivity", action, context);
        }

        /// <summary>A view that only holds view data, for an HtmlHelper outside a page.</summary>
        private class Page : IView, IViewDataContainer
        {
            /// <summary>
            /// The HtmlHelper needs only view data from this view; Render draws nothing.
            /// </summary>
            public ViewDataDictionary ViewData { get; set; } = new ViewDataDictionary();

            public void Render(ViewContext viewContext, TextWriter writer)
            {
            }
        }

        /// <summary>A request of an application at the site's root, for the URLs of links.</summary>
        private class LinkHttpContext : FakeHttpContext
        {
            private readonly LinkRequest request = new LinkRequest();
            private readonly LinkResponse response = new LinkResponse();
            public override System.Web.HttpRequestBase Request { get { return request; } }
            public override System.Web.HttpResponseBase Response { get { return response; } }
        }

        private class LinkRequest : FakeHttpRequest
        {
            public override string ApplicationPath { get { return "/"; } }
        }

        private class LinkResponse : FakeHttpResponse
        {
            /// <summary>
            /// Returns the path unchanged, so generated URLs get no extra segment.
            /// </summary>
            public override string ApplyAppPathModifier(string virtualPath) { return virtualPath; }
        }
    }
}
