/*
 * Checks the dashboard's bandwidth and security controllers and their page data providers against
 * web-request rows written straight into the test database. A test seeds requests through Log,
 * builds a context carrying a custom date range with Period, gets a controller bound to that
 * context through Bandwidth or Security, and unpacks the result with Bag or Grid. Actions that
 * take no range, such as General and the grid actions, read the period from that context, so calls
 * sharing a context share the period and its session values. The last two tests call the providers
 * directly with a Filter instead.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Areas.Dashboard.Controllers;
using LANDETRO.WebMonitor.UI.Areas.Dashboard.Models;
using LANDETRO.WebMonitor.UI.Helpers;
using LANDETRO.WebMonitor.UI.Models;
using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.DataProvider;
using LANDETRO.WebMonitor.UI.Services.Models;
using Telerik.Web.Mvc;
using Xunit;
using BandwidthType = LANDETRO.WebMonitor.UI.Models.BandwidthType;
using DateRange = LANDETRO.WebMonitor.UI.Services.Models.DateRange;
using Filter = LANDETRO.WebMonitor.UI.Services.Models.Filter;
using TimeScale = LANDETRO.WebMonitor.UI.Models.TimeScale;

namespace LANDETRO.WebMonitor.UI.Tests
{
    /// <summary>
    /// The dashboard's bandwidth and security pages over the logged requests: headlines and
    /// charts, top grids, pies and event logs, and the period, selection, search and users they
    /// keep to.
    /// </summary>
    public class DashboardBandwidthSecurityTests
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so this seed runs before each one; the ids it
        /// creates (users 1–2, categories and domains 1–2, viruses 1–2, policy 1) are the ones the
        /// tests pass to Log.
        /// </summary>
        public DashboardBandwidthSecurityTests()
        {
            TestHost.Reset();
            Database.Execute("INSERT INTO Users (Id, Name) VALUES (1, 'LANDETRO\\alice'), (2, 'LANDETRO\\bob')");
            Database.Execute("INSERT INTO CategoryGroups VALUES (1, 'General')");
            Database.Execute("INSERT INTO Categories VALUES (1, 'News', 1), (2, 'Gambling', 1)");
            Database.Execute("INSERT INTO Domains (Id, Name) VALUES (1, 'news.example'), (2, 'casino.example')");
            Database.Execute("INSERT INTO Viruses (Id, Name) VALUES (1, 'EICAR'), (2, 'Trojan.X')");
            Database.Execute("INSERT INTO LoggedPolicies (Id, Name, Type, Action) VALUES (1, 'Web security', 2, 2)");
        }

        [Fact]
        public void BandwidthHeadlineSumsTheRangeChartsEachDayAndNamesTheSelection()
        {
            // Logged one second before the range, so its 99999 download bytes must show up in no
            // total, point or detail below.
            Log("2026-11-30 23:59:59", 1, 1, down: 99999);
            Log("2026-12-01 09:00:00", 1, 1, down: 1000, up: 100);
            Log("2026-12-01 10:00:00", 2, 2, down: 3000, up: 50);
            Log("2026-12-03 08:00:00", 1, 1, down: 500, up: 400);
            var context = Period("12/01/2026", "12/03/2026");

            var index = (ViewResult)Bandwidth("Index", context).Index(Range("12/01/2026", "12/03/2026"), new BandwidthData { CategoryID = 2, UserID = 1 });
            // With -1 for both ids the expected totals still include both users and both
            // categories, so -1 leaves the selection open.
            var general = (PartialViewResult)Bandwidth("General", context).General(new BandwidthData { CategoryID = -1, UserID = -1, TimeScale = TimeScale.Day });
            var nuggets = (List<NuggetViewModel>)general.ViewBag.Nuggets;
            // A one-day period on 12/03 holds only the 500/400 row, so its first two nuggets are
            // that day's download and upload.
            var lastDay = (List<NuggetViewModel>)Bag(Bandwidth("General", Period("12/03/2026", "12/03/2026")).General(new BandwidthData { TimeScale = TimeScale.Day })).Nuggets;

            Assert.Equal("Gambling", index.ViewBag.CategoryName);
            Assert.Equal("LANDETRO\\alice", index.ViewBag.UserName);
            // Download 1000 + 3000 + 500 = 4500, upload 100 + 50 + 400 = 550; the third nugget
            // names 12/01, the day with the most bytes.
            Assert.Equal(new[] { 4500L.ToSizeString(), 550L.ToSizeString(), "12/01/2026" }, nuggets.Take(3).Select(n => n.Value).ToArray());
            // 4500 bytes over the three days of the range is 1500 a day.
            Assert.Contains(1500L.ToSizeString(), nuggets[0].Details);
            // Both directions on 12/01: 1000 + 100 + 3000 + 50 = 4150.
            Assert.Equal(4150L.ToSizeString(), nuggets[2].Details);
            // One point per day, with 12/02 present as a zero although it has no rows.
            Assert.Equal(new long[] { 4000, 0, 500 }, ((IEnumerable<long>)general.ViewBag.DownloadPoints).ToArray());
            Assert.Equal(new long[] { 150, 0, 400 }, ((IEnumerable<long>)general.ViewBag.UploadPoints).ToArray());
            Assert.Equal(3, ((IEnumerable<double>)general.ViewBag.TimePoints).Count());
            Assert.Equal(new[] { 500L.ToSizeString(), 400L.ToSizeString() }, lastDay.Take(2).Select(n => n.Value).ToArray());
        }

        [Fact]
        public void BandwidthGridSumsEachEntityWithItsSharesAndPagesAndSorts()
        {
            // Category 1 (News) gets 600 + 100 + 200 + 100 = 1000 bytes, 800 of them down;
            // category 2 (Gambling) gets 200 down and 800 up, so the whole range is 2000.
            Log("2026-12-01 09:00:00", 1, 1, down: 600, up: 100);
            Log("2026-12-01 10:00:00", 2, 1, down: 200, up: 100);
            Log("2026-12-01 11:00:00", 2, 2, down: 200, up: 800);
            // A request with no category and no bytes; the Total of 2 below shows it forms no grid
            // row.
            Log("2026-12-01 12:00:00", 2, null, down: 0, up: 0);
            var controller = Bandwidth("GetBandwidthItems", Period("12/01/2026", "12/01/2026"));
            var data = new BandwidthData { GridType = GridType.Categories };

            var byDownload = Grid(controller.GetBandwidthItems(Command(1, 1, "Download", ListSortDirection.Descending), data));
            // Gambling's upload share is 80 % and News's 20 %, so descending page 2 of size 1
            // holds News.
            var byUpload = Grid(controller.GetBandwidthItems(Command(2, 1, "UploadPercentage", ListSortDirection.Descending), data));
            var users = Grid(controller.GetBandwidthItems(Command(1, 10, "Name", ListSortDirection.Ascending), new BandwidthData { GridType = GridType.Users }));

            var news = byDownload.Data.Cast<BandwidthGridViewModel>().Single();
            // News: 1000 of 2000 bytes is 50 %; within its own row 800 of 1000 is download (80 %)
            // and 200 upload (20 %).
            Assert.Equal(new object[] { 1L, 1L, "News", 1000L.ToSizeString(), 800L.ToSizeString(), "50.00 %", "80.00 %", "20.00 %" },
                         new object[] { news.Index, news.ID, news.Name, news.Bandwidth, news.Download, news.BandwidthPercentage, news.DownloadPercentage, news.UploadPercentage });
            Assert.Equal(2, byDownload.Total);
            Assert.Equal(new[] { "News" }, byUpload.Data.Cast<BandwidthGridViewModel>().Select(r => r.Name).ToArray());
            // Index counts across the whole sorted list, not within the page: News is second
            // overall.
            Assert.Equal(2, byUpload.Data.Cast<BandwidthGridViewModel>().Single().Index);
            Assert.Equal(new[] { "LANDETRO\\alice", "LANDETRO\\bob" }, users.Data.Cast<BandwidthGridViewModel>().Select(r => r.Name).ToArray());
        }

        [Fact]
        public void OneDirectionPieSharesTheTopTenWithOthersAndTheGridMarksThem()
        {
            for (int site = 1; site <= 11; site++)
            {
                // Sites are not seeded in the constructor, so each row gets its own site; site s
                // downloads s × 100 bytes and uploads 5, except site 11, which uploads nothing.
                Database.Execute("INSERT INTO Sites (Id, Name) VALUES (@p0, @p1)", site, "site" + site + ".example");
                Log("2026-12-01 09:00:00", 1, 1, site: site, down: site * 100, up: site == 11 ? 0 : 5);
            }
            var context = Period("12/01/2026", "12/01/2026");
            var download = new BandwidthData { BandwidthType = BandwidthType.DownloadOnly, GridType = GridType.Websites, GridSubIndex = GridSubIndex.Second };
            var upload = new BandwidthData { BandwidthType = BandwidthType.UploadOnly, GridType = GridType.Websites, GridSubIndex = GridSubIndex.Second };

            // Downloads total 100 × (1 + … + 11) = 6600; sites 11 down to 2 fill the ten named
            // slices and site 1's 100 bytes become Others.
            var pie = (List<KeyValuePair<string, float>>)Bag(Bandwidth("BandwidthDetails", context).BandwidthDetails(download)).ChartData;
            // The 5 passed here is expected back in the session as PageSize, on the same context
            // the other calls use.
            var shell = (BandwidthDetailsGridData)((PartialViewResult)Bandwidth("BandwidthDetailsGrid", context).BandwidthDetailsGrid(download, 5)).Model;
            // Ascending on UploadDownload over the ten sites that uploaded, since site 11 uploaded
            // none.
            var uploads = Grid(Bandwidth("GetBandwidthDetailItems", context).GetBandwidthDetailItems(Command(1, 20, "UploadDownload", ListSortDirection.Ascending), upload));

            Assert.Equal(11, pie.Count);
            Assert.Equal("site11.example", pie[0].Key);
            Assert.Equal(1100f / 6600 * 100, pie[0].Value, 3);
            Assert.Equal("Others", pie[10].Key);
            Assert.Equal(100f / 6600 * 100, pie[10].Value, 3);
            // Enumerable.Range(2, 10).Reverse() yields 11 down to 2, the same ten ids the pie
            // names, largest first.
            Assert.Equal(Enumerable.Range(2, 10).Reverse().Select(i => (long)i).ToArray(), shell.TopIDList.ToArray());
            Assert.Equal("Site", shell.ColumnName);
            Assert.Equal(5, context.Session["PageSize"]);
            var rows = uploads.Data.Cast<BandwidthDetailsGridViewModel>().ToList();
            Assert.Equal(10, uploads.Total);
            Assert.Equal(5L.ToSizeString(), rows[0].UploadDownload);
            // Each of the ten sites uploaded 5 of the 50 upload bytes, so 10 %.
            Assert.Equal("10.00 %", rows[0].DownloadUploadPercentage);
        }

        [Fact]
        public void BandwidthEventLogListsTheRequestsThatMovedBytesOneWayPagedAndSorted()
        {
            // The download-only view keeps the rows with bytes down: a (300), c (100) and d (200);
            // b only uploaded.
            Log("2026-12-01 09:00:00", 1, 1, down: 300, up: 10, url: "http://news.example/a?x=1", ip: "10.0.0.1");
            Log("2026-12-01 10:00:00", 2, 2, down: 0, up: 20, url: "http://casino.example/b");
            Log("2026-12-01 11:00:00", 2, 2, down: 100, up: 0, url: "http://casino.example/c");
            Log("2026-12-01 12:00:00", 1, 1, down: 200, up: 0, url: "http://news.example/d");
            var controller = Bandwidth("GetBandwidthEventLog", Period("12/01/2026", "12/01/2026"));
            var downloads = new BandwidthData { BandwidthType = BandwidthType.DownloadOnly, GridType = GridType.EventLog };

            // Descending by Download over those three gives a and d on page 1 and c alone on page
            // 2.
            var first = Grid(controller.GetBandwidthEventLog(Command(1, 2, "Download", ListSortDirection.Descending), downloads));
            var second = Grid(controller.GetBandwidthEventLog(Command(2, 2, "Download", ListSortDirection.Descending), downloads));
            // No BandwidthType and no sort: all four rows come back newest first (d, c, b, a).
            var all = Grid(controller.GetBandwidthEventLog(Command(1, 10, null, ListSortDirection.Descending), new BandwidthData { GridType = GridType.EventLog }));

            var top = first.Data.Cast<BandwidthEventLogViewModel>().ToList();
            Assert.Equal(new[] { "http://news.example/a?x=1", "http://news.example/d" }, top.Select(r => r.URL).ToArray());
            // The query string is stripped from UrlWithoutQueryString, and Time is the logged time
            // formatted with DateTime.ToString().
            Assert.Equal(new object[] { "http://news.example/a", "LANDETRO\\alice", "10.0.0.1", 300L.ToSizeString(), 10L.ToSizeString(), new DateTime(2026, 12, 1, 9, 0, 0).ToString() },
                         new object[] { top[0].UrlWithoutQueryString, top[0].User, top[0].IP, top[0].Download, top[0].Upload, top[0].Time });
            Assert.Equal(3, first.Total);
            Assert.Equal(new[] { "http://casino.example/c" }, second.Data.Cast<BandwidthEventLogViewModel>().Select(r => r.URL).ToArray());
            // Index is the row's place in the whole sorted list: c is third.
            Assert.Equal(3, second.Data.Cast<BandwidthEventLogViewModel>().Single().Index);
            Assert.Equal(new[] { "d", "c", "b", "a?x=1" }, all.Data.Cast<BandwidthEventLogViewModel>().Select(r => r.URL.Split('/').Last()).ToArray());
            // Row d was logged without an IP, which shows as "N/A".
            Assert.Equal("N/A", all.Data.Cast<BandwidthEventLogViewModel>().First().IP);
        }

        [Fact]
        public void SecurityHeadlineCountsEachKindChartsItAndNamesTheTopVirus()
        {
            // The nugget and chart assertions tie threat 1 to infected files, 2 to malicious sites
            // and 3 to phishing sites; the 13:00 row has no threat and counts nowhere.
            Log("2026-12-01 09:00:00", 1, 1, threat: 1, virus: 2);
            Log("2026-12-01 10:00:00", 2, 2, threat: 1, virus: 1);
            Log("2026-12-02 10:00:00", 2, 2, threat: 1, virus: 1);
            Log("2026-12-02 11:00:00", 2, 2, threat: 2);
            Log("2026-12-02 12:00:00", 1, 2, threat: 3);
            Log("2026-12-02 13:00:00", 1, 1);
            var context = Period("12/01/2026", "12/02/2026");

            // Index only names the selection: virus 1 and policy 1 from the constructor's seed.
            var index = (ViewResult)Security("Index", context).Index(Range("12/01/2026", "12/02/2026"), new SecurityData { VirusID = 1, PolicyID = 1 });
            var general = (PartialViewResult)Security("General", context).General(new SecurityData { VirusID = -1, PolicyID = -1, TimeScale = TimeScale.Day });
            var nuggets = (List<NuggetViewModel>)general.ViewBag.Nuggets;
            var firstDay = (List<NuggetViewModel>)Bag(Security("General", Period("12/01/2026", "12/01/2026")).General(new SecurityData { TimeScale = TimeScale.Day })).Nuggets;
            var none = (List<NuggetViewModel>)Bag(Security("General", Period("12/03/2026", "12/03/2026")).General(new SecurityData { TimeScale = TimeScale.Day })).Nuggets;

            Assert.Equal("EICAR", index.ViewBag.VirusName);
            Assert.Equal("Web security", index.ViewBag.PolicyName);
            // Three threat-1 rows, one threat-2 and one threat-3; EICAR (virus 1) is on two rows
            // against Trojan.X's one.
            Assert.Equal(new[] { "3", "1", "1", "EICAR" }, nuggets.Select(n => n.Value).ToArray());
            // Three infected files over two days is 1.5 a day, shown as 1, so the fraction is
            // dropped.
            Assert.Equal("Avg 1 / day", nuggets[0].Details);
            // Per day: 12/01 has two threat-1 rows and 12/02 one; the other kinds appear only on
            // 12/02.
            Assert.Equal(new long[] { 2, 1 }, ((IEnumerable<long>)general.ViewBag.InfectedFiles).ToArray());
            Assert.Equal(new long[] { 0, 1 }, ((IEnumerable<long>)general.ViewBag.MaliciousSites).ToArray());
            Assert.Equal(new long[] { 0, 1 }, ((IEnumerable<long>)general.ViewBag.PhishingSites).ToArray());
            Assert.Equal(new[] { "2", "0", "0" }, firstDay.Take(3).Select(n => n.Value).ToArray());
            // With no rows in the period the top-virus nugget reads "N/A".
            Assert.Equal("N/A", none[3].Value);
        }

        [Fact]
        public void SecurityBreakdownSharesTheHitsAndTheGridMarksThePiesRows()
        {
            // All five rows share one time; four carry a threat and the last none, so the virus
            // pie is over four hits.
            Log("2026-12-01 09:00:00", 1, 1, threat: 1, virus: 1);
            Log("2026-12-01 09:00:00", 2, 1, threat: 1, virus: 1);
            Log("2026-12-01 09:00:00", 2, 2, threat: 1, virus: 2);
            Log("2026-12-01 09:00:00", 2, 2, threat: 2, policy: 1);
            Log("2026-12-01 09:00:00", 2, 2);
            var security = Security("SecurityDetails", Period("12/01/2026", "12/01/2026"));
            var viruses = new SecurityData { GridType = GridType.Viruses };

            // EICAR has 2 of 4 hits (50 %), Trojan.X 1 (25 %), and the threat-2 row with no virus
            // falls into Others (25 %).
            var pie = (List<KeyValuePair<string, float>>)Bag(security.SecurityDetails(viruses)).ChartData;
            var shell = (SecurityGridData)((PartialViewResult)security.SecurityGrid(viruses, 10)).Model;
            // A null sort leaves the provider's own order, where EICAR comes first.
            var virusRows = Grid(security.GetSecurityItems(Command(1, 10, null, ListSortDirection.Descending), viruses)).Data.Cast<SecurityGridViewModel>().ToList();
            // Sorted on Users descending with page size 1: News has two users (alice and bob),
            // Gambling one, so News fills the page and Total still counts both.
            var users = Grid(security.GetSecurityItems(Command(1, 1, "Users", ListSortDirection.Descending), new SecurityData { GridType = GridType.Categories }));
            // The categories breakdown is expected to set no ChartData at all.
            var noPie = Bag(Security("SecurityDetails", Period("12/01/2026", "12/01/2026")).SecurityDetails(new SecurityData { GridType = GridType.Categories })).ChartData;

            Assert.Equal(new[] { "EICAR", "Trojan.X", "Others" }, pie.Select(p => p.Key).ToArray());
            Assert.Equal(new[] { 50f, 25f, 25f }, pie.Select(p => p.Value).ToArray());
            Assert.Equal(new long[] { 1, 2 }, shell.TopIDList.ToArray());
            Assert.Equal("Virus", shell.ColumnName);
            Assert.Equal(new object[] { "EICAR", 2L, "50.00 %", 2, 0, 2 },
                         new object[] { virusRows[0].Name, virusRows[0].Breached, virusRows[0].BreachedPercentage, virusRows[0].Infected, virusRows[0].Malicious, virusRows[0].Users });
            var news = users.Data.Cast<SecurityGridViewModel>().Single();
            Assert.Equal(new object[] { "News", 2L, 2, 0, 2 }, new object[] { news.Name, news.Breached, news.Infected, news.Malicious, news.Users });
            Assert.Equal(2, users.Total);
            Assert.Null(noPie);
        }

        [Fact]
        public void SecurityEventLogListsTheHitsWithTheirKind()
        {
            // Only threatened rows are expected in the log: the third request has no threat, hence
            // a Total of 2.
            Log("2026-12-01 09:00:00", 1, 1, threat: 1, virus: 1, url: "http://news.example/file.exe?dl=1", ip: "10.0.0.1", reputation: 70);
            Log("2026-12-01 10:00:00", 2, 2, threat: 3, url: "http://casino.example/login", reputation: 5);
            Log("2026-12-01 11:00:00", 2, 2, url: "http://casino.example/");
            var controller = Security("GetSecurityLogItems", Period("12/01/2026", "12/01/2026"));
            var data = new SecurityData { GridType = GridType.EventLog };

            // Descending string order puts "Phishing" before "Infected".
            var byType = Grid(controller.GetSecurityLogItems(Command(1, 10, "BasicType", ListSortDirection.Descending), data)).Data.Cast<SecurityEventLogViewModel>().ToList();
            var byUrl = Grid(controller.GetSecurityLogItems(Command(1, 1, "WebRequest", ListSortDirection.Ascending), data));

            Assert.Equal(new[] { "Phishing", "Infected" }, byType.Select(r => r.BasicType).ToArray());
            Assert.Equal(new object[] { "http://news.example/file.exe", "LANDETRO\\alice", "10.0.0.1", 70 },
                         new object[] { byType[1].WebRequestWithoutQueryString, byType[1].User, byType[1].IP, byType[1].ReputationIndex });
            Assert.Equal("N/A", byType[0].IP);
            Assert.Equal(new[] { "http://casino.example/login" }, byUrl.Data.Cast<SecurityEventLogViewModel>().Select(r => r.WebRequest).ToArray());
            Assert.Equal(2, byUrl.Total);
        }

        [Fact]
        public void ProvidersKeepToTheSelectionTheSearchAndTheUsersTheViewerMaySee()
        {
            // Domain defaults to the category id, so the first two rows are on news.example and
            // the third on casino.example.
            Log("2026-12-01 09:00:00", 1, 1, down: 100, threat: 2, url: "http://news.example/x");
            Log("2026-12-01 10:00:00", 2, 1, down: 200, threat: 2, url: "http://news.example/y");
            Log("2026-12-01 11:00:00", 2, 2, down: 400, threat: 3, url: "http://casino.example/z");
            var bandwidth = new DashboardBandwidthPageDataProvider();
            var security = new DashboardSecurityPageDataProvider();
            // EndDate sits one millisecond before 12/02, so the range covers the whole of 12/01.
            var range = new DateRange { StartDate = new DateTime(2026, 12, 1), EndDate = new DateTime(2026, 12, 2).AddMilliseconds(-1) };

            // Bob's rows give Gambling 400 and News 200 of 600 downloaded bytes: 66.6667 % and
            // 33.3333 %.
            var bob = bandwidth.GetBandwidthStatistics(new Filter { DateRange = range, Type = FilterType.TopCategory, UserId = 2 }, Services.Models.BandwidthType.All);
            // Limiting ViewDataForUsers to user 1 leaves alice's single News row, so News has all
            // of it.
            var viewerAlice = bandwidth.GetBandwidthStatistics(new Filter { DateRange = range, Type = FilterType.TopCategory, ViewDataForUsers = new long[] { 1 } }, Services.Models.BandwidthType.All);
            // The uppercase search still matches casino.example once, so the name search ignores
            // case.
            var searched = bandwidth.GetCount(new Filter { DateRange = range, Type = FilterType.TopDomain, Name = "CASINO" }, Services.Models.BandwidthType.All);
            // Category 1 holds the x and y requests; only y contains "/y".
            var newsLog = bandwidth.GetCount(new Filter { DateRange = range, Type = FilterType.BandwidthLog, CategoryId = 1, Name = "/y" }, Services.Models.BandwidthType.All);
            // Both threatened requests on domain 1 count.
            var newsHits = security.GetTotalSecurityHits(new Filter { DateRange = range, DomainId = 1 });
            // Alice's one row is threat 2, counted as a malicious site.
            var aliceHits = security.GetSecurityNuggets(new Filter { DateRange = range, TimeScale = Services.Models.TimeScale.Day, ViewDataForUsers = new long[] { 1 } });

            Assert.Equal(new[] { "Gambling", "News" }, bob.Select(s => s.Name).ToArray());
            Assert.Equal(new[] { 66.6667, 33.3333 }, bob.Select(s => Math.Round(s.DownloadPercent, 4)).ToArray());
            Assert.Equal(new[] { 100.0 }, viewerAlice.Select(s => s.DownloadPercent).ToArray());
            Assert.Equal(1, searched);
            Assert.Equal(1, newsLog);
            Assert.Equal(2, newsHits);
            Assert.Equal(new long[] { 1, 0 }, new[] { aliceHits.MaliciosSites, aliceHits.PhishingSites });
        }

        [Fact]
        public void ChartsHaveOnePointPerPeriodOfTheTimeScaleAndTheMonthIsProjected()
        {
            // These 2025 rows fill the week, hour and month charts; the row at now lies outside
            // those ranges and feeds the projection.
            Log("2025-07-01 09:00:00", 1, 1, down: 10);
            Log("2025-07-05 23:00:00", 1, 1, down: 20);
            Log("2025-07-06 00:00:00", 1, 1, down: 40);
            DateTime now = DateTime.Now;
            Log(now.ToString("yyyy-MM-dd HH:mm:ss"), 1, 1, down: 3000, up: 300);
            var provider = new DashboardBandwidthPageDataProvider();
            Func<Services.Models.TimeScale, DateTime, DateTime, BandwidthNuggets> nuggets = (scale, start, end) =>
                provider.GetBandwidthNuggets(new Filter { DateRange = new DateRange { StartDate = start, EndDate = end }, TimeScale = scale }, Services.Models.BandwidthType.All);

            // The range starts on Tuesday 2025-07-01, yet the first week key is Sunday 06-29, so
            // weeks start on Sunday; the 10 and 20 rows make that week 30 and the 07-06 row the
            // next 40, averaging 35.
            var weeks = nuggets(Services.Models.TimeScale.Week, new DateTime(2025, 7, 1), new DateTime(2025, 7, 13).AddMilliseconds(-1));
            // A one-day range at hour scale gives 24 points; the 09:00 row lands in the tenth
            // (index 9).
            var hours = nuggets(Services.Models.TimeScale.Hour, new DateTime(2025, 7, 1), new DateTime(2025, 7, 2).AddMilliseconds(-1));
            // Month points are keyed by the first of the month, so a range starting 06-15 still
            // yields a June point; the peak day is 07-06 with 40 bytes.
            var months = nuggets(Services.Models.TimeScale.Month, new DateTime(2025, 6, 15), new DateTime(2025, 8, 1).AddMilliseconds(-1));

            Assert.Equal(new[] { new DateTime(2025, 6, 29), new DateTime(2025, 7, 6) }, weeks.DownloadChartData.Select(c => c.Key).ToArray());
            Assert.Equal(new long[] { 30, 40 }, weeks.DownloadChartData.Select(c => c.Value).ToArray());
            Assert.Equal(35, weeks.DownloadAverage);
            Assert.Equal(24, hours.DownloadChartData.Count());
            Assert.Equal(10, hours.DownloadChartData.ElementAt(9).Value);
            Assert.Equal(new[] { new DateTime(2025, 6, 1), new DateTime(2025, 7, 1) }, months.DownloadChartData.Select(c => c.Key).ToArray());
            Assert.Equal(new DateTime(2025, 7, 6), months.PeakDay);
            // The projection scales the current month's bytes so far to the whole month, e.g. 3000
            // / 10 × 30 = 9000 on the 10th of a 30-day month; it is read from the week call, whose
            // 2025 range does not contain now.
            Assert.Equal(3000.0 / now.Day * DateTime.DaysInMonth(now.Year, now.Month), weeks.ProjectedDownload, 6);
            Assert.Equal(300.0 / now.Day * DateTime.DaysInMonth(now.Year, now.Month), weeks.ProjectedUpload, 6);
        }

        private static void Log(string time, int user, int? category, int? domain = null, int? site = null, long down = 0, long up = 0, int threat = 0, int? virus = null,
                                int? policy = null, string url = "http://site/", string ip = null, int? reputation = null)
        {
            Database.Execute("INSERT INTO WebRequests (Time, UserId, Ip, Url, SiteId, DomainId, CategoryId, BytesDown, BytesUp, Threat, VirusId, PolicyId, ReputationIndex) " +
                             "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12)",
                             time, user, ip, url, site, domain ?? category, category, down, up, threat, virus, policy, reputation);
        }

        private static JSDateRange Range(string start, string end)
        {
            return new JSDateRange { DateRangeType = "Custom", StartDate = start, EndDate = end };
        }

        private static FakeHttpContext Period(string start, string end)
        {
            // A fresh context per call, so each Period carries its own range and session.
            var context = new NoStoreHttpContext();
            DateTimeHelper.SetDateRange(context, Range(start, end));
            return context;
        }

        private static BandwidthController Bandwidth(string action, FakeHttpContext context)
        {
            // Binds the controller to the area, controller and action names and to the given
            // context, from which actions without a range read the period.
            return TestHost.Controller<BandwidthController>("Dashboard", "Bandwidth", action, context);
        }

        private static SecurityController Security(string action, FakeHttpContext context)
        {
            return TestHost.Controller<SecurityController>("Dashboard", "Security", action, context);
        }

        private static GridCommand Command(int page, int size, string sort, ListSortDirection direction)
        {
            var command = new GridCommand { Page = page, PageSize = size };
            // Without a sort descriptor the action keeps its own default order, as the null-sort
            // calls rely on.
            if (sort != null)
            {
                command.SortDescriptors.Add(new SortDescriptor { Member = sort, SortDirection = direction });
            }
            return command;
        }

        private static dynamic Bag(ActionResult result)
        {
            // ViewResultBase covers both ViewResult and PartialViewResult, so one helper serves
            // both kinds of action.
            return ((ViewResultBase)result).ViewBag;
        }

        private static GridModel Grid(ActionResult result)
        {
            // Grid actions return a partial view whose model is the GridModel holding the page's
            // rows and Total.
            return (GridModel)((PartialViewResult)result).Model;
        }
    }
}
