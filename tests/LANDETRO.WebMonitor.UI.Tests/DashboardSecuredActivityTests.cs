/*
 * Runs the dashboard's secured-activity controller against a small seeded store of logged requests
 * for one day, and checks its summary tiles, entity, policy, virus and event-log grids, paging,
 * sorting, filtering and page-data carry-over. The constructor seeds lookup tables and eight
 * requests through Log, then builds the shared one-day period context. Each test builds a
 * controller through Secured with that context (General builds its own), calls an action and reads
 * the view name, ViewBag or Telerik GridModel. Items, PolicyItems and EventLog wrap the grid
 * actions with a GridCommand from Command, and Rows casts the grid rows. Six requests on that day
 * carry a policy, and they are the breaches behind most expected numbers.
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
using LANDETRO.WebMonitor.UI.Services.Models;
using Telerik.Web.Mvc;
using Xunit;

namespace LANDETRO.WebMonitor.UI.Tests
{
    /// <summary>
    /// The dashboard's secured-activity page over the logged traffic: the requests policies acted
    /// on, of websites and of applications, their headline, breakdowns, viruses and event log.
    /// </summary>
    public class DashboardSecuredActivityTests
    {
        /// <summary>
        /// The period context shared by the grid calls of one test; General makes a fresh one
        /// instead.
        /// </summary>
        private readonly FakeHttpContext period;

        /// <summary>
        /// xUnit builds a new instance for each test, so this seeding runs before every test.
        /// </summary>
        public DashboardSecuredActivityTests()
        {
            TestHost.Reset();
            Database.Execute("INSERT INTO Users (Id, Name) VALUES (1, 'LANDETRO\\alice'), (2, 'LANDETRO\\bob'), (3, 'LANDETRO\\carol')");
            Database.Execute("INSERT INTO CategoryGroups VALUES (1, 'General')");
            Database.Execute("INSERT INTO Categories VALUES (1, 'News', 1), (2, 'Gambling', 1)");
            Database.Execute("INSERT INTO Domains (Id, Name) VALUES (1, 'news.example'), (2, 'casino.example')");
            Database.Execute("INSERT INTO Sites (Id, Name) VALUES (1, 'www.news.example'), (2, 'www.casino.example')");
            Database.Execute("INSERT INTO ApplicationCategories (Id, Name) VALUES (1, 'File sharing'), (2, 'Chat')");
            Database.Execute("INSERT INTO Applications (Id, Name, CategoryId) VALUES (1, 'Dropbox', 1), (2, 'Skype', 2)");
            // Actions 2 and 8 show up in the grids as Blocked and Warned, so policy 3 is the only
            // one that warns.
            Database.Execute("INSERT INTO LoggedPolicies (Id, Name, Type, Action) VALUES (1, 'No gambling', 1, 2), (2, 'Antivirus', 2, 2), (3, 'No chat', 1, 8)");
            Database.Execute("INSERT INTO Viruses (Id, Name) VALUES (1, 'EICAR'), (2, 'Zeus')");
            // This is the only request without a policy, and no breach grid lists it.
            Log("09:00", 1, 1);
            Log("09:10", 1, 2, action: 2, policy: 1, url: "http://www.casino.example/?a=1");
            Log("09:20", 2, 2, action: 8, policy: 1, url: "http://www.casino.example/");
            // Both application requests with a virus carry threat 1 and count as infected; this
            // one alone has a machine name and metadata.
            Log("10:00", 2, 1, app: 1, action: 2, policy: 2, threat: 1, virus: 1, machine: "PC2", metadata: "upload");
            Log("10:30", 3, 1, app: 1, action: 2, policy: 2, threat: 1, virus: 2);
            Log("11:00", 3, 1, app: 2, action: 8, policy: 3);
            // Threat 2 makes this website request the day's single malicious hit, counted on site
            // 1.
            Log("11:30", 1, 1, action: 2, policy: 2, threat: 2);
            // A date-only time gets a morning hour appended and falls a month before the period.
            // If it were counted, user 1 would have three breaches instead of two.
            Log("2026-11-01", 1, 2, action: 2, policy: 1);
            period = Period();
        }

        [Fact]
        public void PageShowsTheActivityPagesTotalsSplitIntoWebsitesAndApplications()
        {
            // Index resolves the drill-down IDs to names in the ViewBag: application 1,
            // application category 1 and web category 2.
            var index = (ViewResult)Secured("Index", Period()).Index(new JSDateRange(), new ActivityData { ApplicationID = 1, AppCategoryID = 1, WebCategoryID = 2 });
            // The general activity page, filtered to policy hits, must give the same first two
            // tiles as the secured page.
            var activity = (PartialViewResult)TestHost.Controller<ActivityController>("Dashboard", "Activity", "General", Period())
                                                      .General(new ActivityData { ActivityType = ActivityType.FilteredOnlyByPolicy, TimeScale = Models.TimeScale.Day });
            var all = General(ActivityType.AllActivity, GridType.Users);
            var websites = General(ActivityType.Websites, GridType.Users);
            var applications = General(ActivityType.Applications, GridType.Users);

            Assert.Equal(new object[] { "Dropbox", "File sharing", "Gambling" }, new object[] { index.ViewBag.ApplicationName, index.ViewBag.AppCategoryName, index.ViewBag.CategoryName });
            Assert.Equal(Nuggets(activity).Take(2).Select(n => n.Value), Nuggets(all).Take(2).Select(n => n.Value));
            // The blocked count is 4 (09:10, 10:00, 10:30, 11:30) and the warned count is 2
            // (09:20, 11:00).
            Assert.Equal(new[] { "4", "2" }, Nuggets(all).Take(2).Select(n => n.Value).ToArray());
            // Website requests alone have 09:10 and 11:30 blocked and 09:20 warned, and
            // application requests split the same way, 2 and 1.
            Assert.Equal(new[] { "2", "1" }, Nuggets(websites).Take(2).Select(n => n.Value).ToArray());
            Assert.Equal(new[] { "2", "1" }, Nuggets(applications).Take(2).Select(n => n.Value).ToArray());
            Assert.Equal(new object[] { NuggetType.TopBlocked, "Top Blocked Application", "Dropbox" }, new object[] { Nuggets(applications)[4].Type, Nuggets(applications)[4].Name, Nuggets(applications)[4].Value });
            Assert.Equal("www.casino.example", Nuggets(websites)[4].Value);
            // The series names are sorted before comparing, because which user lands in which
            // series is not fixed.
            Assert.Equal(new[] { "LANDETRO\\alice", "LANDETRO\\bob", "LANDETRO\\carol" },
                         new[] { (string)all.ViewBag.Series1Name, (string)all.ViewData["Series2Name"], (string)all.ViewData["Series3Name"] }.OrderBy(n => n).ToArray());
            // Each user has exactly two breaches that day, so the single day bucket of the first
            // series holds 2, whichever user it is.
            Assert.Equal(new long[] { 2 }, ((IEnumerable<long>)all.ViewBag.Series1Value).ToArray());
        }

        [Fact]
        public void EntityGridsListBreachesPerSiteOrApplicationAndCategoryWithTheTopTenMarked()
        {
            var sitesOrApps = Items(new ActivityData { ActivityType = ActivityType.AllActivity, GridType = GridType.WebsitesOrApplications });
            var categories = Rows<ActivityEntityViewModel>(Items(new ActivityData { ActivityType = ActivityType.AllActivity, GridType = GridType.Categories }));
            var pie = (PartialViewResult)Secured("ActivityGrid", period).ActivityGrid(new ActivityData { ActivityType = ActivityType.AllActivity, GridType = GridType.Users }, null);
            var shell = (PartialViewResult)Secured("SecuredActivityEntityGrid", period).SecuredActivityEntityGrid(new ActivityData { ActivityType = ActivityType.Applications, GridType = GridType.Applications }, null);

            var rows = Rows<ActivityEntityViewModel>(sitesOrApps);
            // Application 1 and site 2 have two breaches each, and application 2 and site 1 have
            // one each.
            Assert.Equal(new[] { "Dropbox", "www.casino.example", "Skype", "www.news.example" }, rows.Select(r => r.Name).ToArray());
            Assert.Equal(new[] { true, false, true, false }, rows.Select(r => r.IsApplication).ToArray());
            // Application 1 has breaches at 10:00 and 10:30, and 2 of 6 gives "33.33 %". Both
            // requests are threat 1, so Infected is 2 and Malicious is 0.
            Assert.Equal(new object[] { 1L, 2, "33.33 %", 2, 0 }, new object[] { rows[0].ID, rows[0].Breached, rows[0].BreachedPercentage, rows[0].Infected, rows[0].Malicious });
            // Site 1 takes the threat 2 request from 11:30.
            Assert.Equal(1, rows[3].Malicious);
            Assert.Equal(4, sitesOrApps.Total);
            // Web and application categories share one list, and their IDs come from their own
            // tables, so IDs 1 and 2 each appear twice.
            Assert.Equal(new[] { "File sharing", "Gambling", "Chat", "News" }, categories.Select(c => c.Name).ToArray());
            Assert.Equal(new[] { 1L, 2L, 2L, 1L }, categories.Select(c => c.ID).ToArray());
            Assert.Equal("DetailedSecuredEnitityActivity", pie.ViewName);
            Assert.Equal("Top 10 Users", pie.ViewBag.ChartName);
            // The chart slices are percentages, so they add up to 100 within three decimals.
            Assert.Equal(100f, ((List<KeyValuePair<string, float>>)pie.ViewBag.ChartData).Sum(s => s.Value), 3);
            Assert.Equal("SecuredActivityGrid", shell.ViewName);
            Assert.Equal("Application Name", ((ActivityGridData)shell.Model).FirstColumnName);
            // Only two applications exist, so both IDs are marked as top entries.
            Assert.Equal(new long[] { 1, 2 }, (List<long>)shell.ViewBag.TopIDList);
        }

        [Fact]
        public void PolicyAndActionGridsCountTheBreachesPolicyUsersAndActions()
        {
            var policies = PolicyItems(ActivityType.AllActivity, GridType.Policies);
            var actions = PolicyItems(ActivityType.AllActivity, GridType.Action, "Name", ListSortDirection.Descending);
            var appPolicies = PolicyItems(ActivityType.Applications, GridType.Policies);

            var rows = Rows<ActivityPolicyViewModel>(policies);
            // Policy 2 has three breaches, policy 1 has two and policy 3 has one.
            Assert.Equal(new[] { "Antivirus", "No gambling", "No chat" }, rows.Select(p => p.Name).ToArray());
            // 3 of 6 breaches gives "50.00 %". Its three requests come from three different users,
            // and three users have breaches, so the user share is 100 %.
            Assert.Equal(new object[] { 3, "50.00 %", "Blocked", 3, "100.00 %" }, new object[] { rows[0].BreachedCount, rows[0].BreachedPercentage, rows[0].Action, rows[0].UsersCount, rows[0].UsersPercentage });
            Assert.Equal(3, policies.Total);
            Assert.Equal(new[] { "Warned", "Blocked" }, Rows<ActivityPolicyViewModel>(actions).Select(a => a.Name).ToArray());
            // The rows are sorted by name descending; Warned has 2 breaches and Blocked has 4.
            Assert.Equal(new[] { 2, 4 }, Rows<ActivityPolicyViewModel>(actions).Select(a => a.BreachedCount).ToArray());
            Assert.Equal(2, actions.Total);
            // Policy 1 only matched website requests, so the applications view drops it.
            Assert.Equal(new[] { "Antivirus", "No chat" }, Rows<ActivityPolicyViewModel>(appPolicies).Select(p => p.Name).ToArray());
        }

        [Fact]
        public void VirusesTabListsTheLoggedVirusesWithTheirShareOfTheSecurityHits()
        {
            var tab = (PartialViewResult)Secured("ActivityGrid", period).ActivityGrid(new ActivityData { ActivityType = ActivityType.AllActivity, GridType = GridType.Viruses }, null);
            var grid = (PartialViewResult)Secured("SecurityGrid", period).SecurityGrid(new ActivityData { ActivityType = ActivityType.AllActivity, GridType = GridType.Viruses, SearchText = "e" }, null);
            var items = (GridModel)((PartialViewResult)Secured("GetSecuredVirusItems", period)
                .GetSecuredVirusItems(Command(1, 10, "Name", ListSortDirection.Descending), new ActivityData { ActivityType = ActivityType.AllActivity, GridType = GridType.Viruses })).Model;
            var general = General(ActivityType.AllActivity, GridType.Viruses);

            Assert.Equal("DetailedSecuredVirusActivity", tab.ViewName);
            Assert.Equal("Top 10 Viruses", tab.ViewBag.ChartName);
            // The two named viruses come first, followed by an "Others" slice.
            Assert.Equal(new[] { "EICAR", "Zeus", "Others" }, ((List<KeyValuePair<string, float>>)tab.ViewBag.ChartData).Select(s => s.Key).ToArray());
            // The security grid passes the search text and grid type through into its model for
            // the items call.
            Assert.Equal("e", ((SecurityGridData)grid.Model).SecurityData.SearchText);
            Assert.Equal(GridType.Viruses, ((SecurityGridData)grid.Model).SecurityData.GridType);
            var viruses = Rows<SecurityGridViewModel>(items);
            Assert.Equal(new[] { "Zeus", "EICAR" }, viruses.Select(v => v.Name).ToArray());
            // Virus 2 comes first by name descending. Its one hit out of the three security hits
            // (two infected, one malicious) gives "33.33 %".
            Assert.Equal(new object[] { 1L, "33.33 %", 1, 1 }, new object[] { viruses[0].Breached, viruses[0].BreachedPercentage, viruses[0].Infected, viruses[0].Users });
            Assert.Equal(2, items.Total);
            // The tiles are 2 infected, 1 malicious and the top virus name.
            Assert.Equal(new[] { "2", "1", "EICAR" }, Nuggets(general).Select(n => n.Value).ToArray());
            Assert.Equal(new long[] { 2 }, ((IEnumerable<long>)general.ViewBag.InfectedFiles).ToArray());
        }

        [Fact]
        public void ThreatExposureLinkListsTheVirusesInTheSecurityGrid()
        {
            General(ActivityType.AllActivity, GridType.Categories);
            var grid = (SecurityGridData)((PartialViewResult)Secured("SecurityGrid", period).SecurityGrid(new ActivityData { ActivityType = ActivityType.AllActivity, GridType = GridType.AllViruses }, null)).Model;
            // The security data goes through a JSON round trip, as it would when the grid posts it
            // back, before it reaches the items action.
            var asRouted = Newtonsoft.Json.JsonConvert.DeserializeObject<ActivityData>(Newtonsoft.Json.JsonConvert.SerializeObject(grid.SecurityData));
            // No sort descriptor is given, so the order is the action's own; the names are sorted
            // before comparing.
            var items = (GridModel)((PartialViewResult)Secured("GetSecuredVirusItems", period).GetSecuredVirusItems(Command(1, 10, null, ListSortDirection.Ascending), asRouted)).Model;

            Assert.Equal("Virus", grid.ColumnName);
            Assert.Equal(new[] { "EICAR", "Zeus" }, Rows<SecurityGridViewModel>(items).Select(v => v.Name).OrderBy(n => n).ToArray());
        }

        [Fact]
        public void EventLogListsTheBreachesNewestFirstWithTheirApplication()
        {
            var all = EventLog(new ActivityData { ActivityType = ActivityType.AllActivity }, 1, 10);
            var websites = EventLog(new ActivityData { ActivityType = ActivityType.Websites }, 1, 10);

            var rows = Rows<ActivityEventLogViewModel>(all);
            // Substring from index 11 drops the date part of the time. The six breaches are listed
            // newest first, and the 09:00 request without a policy is absent.
            Assert.Equal(new[] { "11:30", "11:00", "10:30", "10:00", "09:20", "09:10" }, rows.Select(r => r.Time.Substring(11)).ToArray());
            // The fourth newest row is the 10:00 application request by user 2, where the
            // application's name also fills the website-or-application column.
            var dropbox = rows[3];
            Assert.Equal(new object[] { "Dropbox", "File sharing", "upload", "PC2", "Dropbox", true, "Blocked", RequestAction.Blocked, "LANDETRO\\bob" },
                         new object[] { dropbox.ApplicationName, dropbox.ApplicationCategory, dropbox.Metadata, dropbox.MachineName, dropbox.WebsiteOrApplicationName, dropbox.IsApplication, dropbox.PolicyActionNameType, dropbox.PolicyActionType, dropbox.User });
            Assert.Equal(6, all.Total);
            var web = Rows<ActivityEventLogViewModel>(websites);
            // With website traffic only, the rows are 11:30 on site 1, then 09:20 and 09:10 on
            // site 2.
            Assert.Equal(new[] { "www.news.example", "www.casino.example", "www.casino.example" }, web.Select(r => r.WebsiteOrApplicationName).ToArray());
            // The oldest row shows its URL with the query string removed, and the 09:20 request
            // with action 8 shows Warned.
            Assert.Equal(new object[] { "http://www.casino.example/", false, "Warned" }, new object[] { web[2].WebRequestWithoutQueryString, web[2].IsApplication, web[1].PolicyActionNameType });
            Assert.Equal(3, websites.Total);
        }

        [Fact]
        public void GridsSortBothWaysAndPageWithTheTotalOfAllRows()
        {
            var data = new ActivityData { ActivityType = ActivityType.AllActivity, GridType = GridType.WebsitesOrApplications };

            // By name ascending the rows run application 1, application 2, site 2, site 1. Page 2
            // of size 2 holds the last two, with Index 3 and 4 counting across pages.
            var secondPage = Items(data, 2, 2, "Name", ListSortDirection.Ascending);
            var byNameDescending = Items(data, 1, 10, "Name", ListSortDirection.Descending);
            // Only site 1 has a malicious hit, so page 1 of size 1 holds just that row.
            var byMalicious = Items(data, 1, 1, "Malicious", ListSortDirection.Descending);
            // User 1's two breaches sort first by user name.
            var logByUser = EventLog(new ActivityData { ActivityType = ActivityType.AllActivity }, 1, 2, "User", ListSortDirection.Ascending);
            // Page 2 of size 5 holds only the sixth row, while Total still counts all six.
            var logLastPage = EventLog(new ActivityData { ActivityType = ActivityType.AllActivity }, 2, 5);

            Assert.Equal(new[] { "www.casino.example", "www.news.example" }, Rows<ActivityEntityViewModel>(secondPage).Select(r => r.Name).ToArray());
            Assert.Equal(new long[] { 3, 4 }, Rows<ActivityEntityViewModel>(secondPage).Select(r => r.Index).ToArray());
            Assert.Equal(4, secondPage.Total);
            Assert.Equal(new[] { "www.news.example", "www.casino.example", "Skype", "Dropbox" }, Rows<ActivityEntityViewModel>(byNameDescending).Select(r => r.Name).ToArray());
            Assert.Equal("www.news.example", Rows<ActivityEntityViewModel>(byMalicious).Single().Name);
            Assert.Equal(new[] { "LANDETRO\\alice", "LANDETRO\\alice" }, Rows<ActivityEventLogViewModel>(logByUser).Select(r => r.User).ToArray());
            Assert.Equal(6, logByUser.Total);
            Assert.Equal(6, logLastPage.Total);
        }

        [Fact]
        public void QueriesKeepToTheDrillDownTheTrafficKindAndTheSearchText()
        {
            // Application category 2 only covers the 11:00 request by user 3.
            var chatUsers = Rows<ActivityEntityViewModel>(Items(new ActivityData { ActivityType = ActivityType.AllActivity, GridType = GridType.Users, AppCategoryID = 2 }));
            // Web category 2 covers the 09:10 request by user 1 and the 09:20 request by user 2.
            var gamblingUsers = Rows<ActivityEntityViewModel>(Items(new ActivityData { ActivityType = ActivityType.AllActivity, GridType = GridType.Users, WebCategoryID = 2 }));
            var dropboxUsers = Rows<ActivityEntityViewModel>(Items(new ActivityData { ActivityType = ActivityType.Applications, GridType = GridType.Users, ApplicationID = 1 }));
            // An application ID does not narrow website traffic: user 1 keeps two breaches (09:10,
            // 11:30) and user 2 keeps one.
            var websiteUsers = Rows<ActivityEntityViewModel>(Items(new ActivityData { ActivityType = ActivityType.Websites, GridType = GridType.Users, ApplicationID = 1 }));
            // The search text matches the URLs of the two site 2 breaches, which come back newest
            // first.
            var casino = Rows<ActivityEventLogViewModel>(EventLog(new ActivityData { ActivityType = ActivityType.AllActivity, SearchText = "casino" }, 1, 10));
            // The first sub-index of the websites grid lists domains rather than sites, with site
            // 2's domain first on two breaches.
            var domains = Rows<ActivityEntityViewModel>(Items(new ActivityData { ActivityType = ActivityType.Websites, GridType = GridType.Websites, GridSubIndex = GridSubIndex.First }));

            Assert.Equal(new[] { "LANDETRO\\carol" }, chatUsers.Select(u => u.Name).ToArray());
            Assert.Equal(new[] { "LANDETRO\\alice", "LANDETRO\\bob" }, gamblingUsers.Select(u => u.Name).ToArray());
            Assert.Equal(new[] { "LANDETRO\\bob", "LANDETRO\\carol" }, dropboxUsers.Select(u => u.Name).ToArray());
            Assert.Equal(new[] { 2, 1 }, websiteUsers.Select(u => u.Breached).ToArray());
            Assert.Equal(new[] { "09:20", "09:10" }, casino.Select(r => r.Time.Substring(11)).ToArray());
            Assert.Equal(new[] { "casino.example", "news.example" }, domains.Select(d => d.Name).ToArray());
        }

        [Fact]
        public void PageDataKeepsTheSecuredDrillDownAndFallsBackToThePagesOwnTypes()
        {
            var context = Period();
            // Stores state from the general activity page, with search-only types and drill-down
            // IDs.
            PageDataHelper.UpdatePageData(context, new ActivityData { ActivityType = ActivityType.Searches, GridType = GridType.SearchTerms, WebCategoryID = 2, ApplicationID = 1 }, Models.PageType.Activity);
            var kept = new ActivityData();
            // The secured page keeps the stored drill-down IDs but replaces the search-only types
            // with AllActivity and Categories.
            PageDataHelper.UpdatePageData(context, kept, Models.PageType.SecuredActivity);
            var keptValues = new object[] { kept.ActivityType, kept.GridType, kept.WebCategoryID, kept.ApplicationID };
            // A value of -1 resets the web category to 0, while the stored application ID 1 stays.
            var cleared = new ActivityData { WebCategoryID = -1 };
            PageDataHelper.UpdatePageData(context, cleared, Models.PageType.SecuredActivity);

            // AllViruses falls back to the Viruses grid.
            var viruses = new ActivityData { GridType = GridType.AllViruses };
            PageDataHelper.UpdatePageData(context, viruses, Models.PageType.SecuredActivity);
            // ApplicationActivities falls back to the Applications traffic kind with the combined
            // websites-or-applications grid.
            var applications = new ActivityData { GridType = GridType.ApplicationActivities };
            PageDataHelper.UpdatePageData(context, applications, Models.PageType.SecuredActivity);

            Assert.Equal(new object[] { ActivityType.AllActivity, GridType.Categories, 2, 1 }, keptValues);
            Assert.Equal(new[] { 0, 1 }, new[] { cleared.WebCategoryID, cleared.ApplicationID });
            Assert.Equal(GridType.Viruses, viruses.GridType);
            Assert.Equal(new object[] { ActivityType.Applications, GridType.WebsitesOrApplications }, new object[] { applications.ActivityType, applications.GridType });
        }

        /// <summary>
        /// Inserts one logged request. A five-character time such as "09:10" is placed on the
        /// period's day, and any other text gets a morning hour appended.
        /// </summary>
        private static void Log(string time, int user, int site, int? app = null, int action = 1, int? policy = null, int threat = 0, int? virus = null, string url = "http://site/", string machine = null, string metadata = null)
        {
            // The site ID fills both the site and domain columns. A request without an application
            // takes the site ID as its web category (1 News, 2 Gambling), and an application
            // request has none. The IP ends in the user ID.
            Database.Execute("INSERT INTO WebRequests (Time, UserId, Ip, MachineName, Url, SiteId, DomainId, CategoryId, ApplicationId, Action, PolicyId, Threat, VirusId, Metadata) " +
                             "VALUES (@p0, @p1, '10.0.0.' || @p1, @p2, @p3, @p4, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11)",
                             time.Length == 5 ? "2026-12-01 " + time + ":00" : time + " 09:00:00", user, machine, url, site, app == null ? (object)site : null, app, action, policy, threat, virus, metadata);
        }

        private static FakeHttpContext Period()
        {
            // The date range is stored on this context, so each context built here carries its own
            // copy of the period.
            var context = new NoStoreHttpContext();
            // The custom range starts and ends on the seeded day, which keeps the month-earlier
            // request out.
            DateTimeHelper.SetDateRange(context, new JSDateRange { DateRangeType = "Custom", StartDate = "12/01/2026", EndDate = "12/01/2026" });
            return context;
        }

        private static SecuredActivityController Secured(string action, FakeHttpContext context)
        {
            // The area, controller and action names route the controller against the given
            // context.
            return TestHost.Controller<SecuredActivityController>("Dashboard", "SecuredActivity", action, context);
        }

        private static PartialViewResult General(ActivityType type, GridType grid)
        {
            // Each call gets a fresh period context, and the day time scale makes the charts
            // bucket by day.
            return (PartialViewResult)Secured("General", Period()).General(new ActivityData { ActivityType = type, GridType = grid, TimeScale = Models.TimeScale.Day });
        }

        private static List<NuggetViewModel> Nuggets(PartialViewResult general)
        {
            // General puts the summary tiles in the ViewBag as a list; tests read them by
            // position.
            return (List<NuggetViewModel>)general.ViewBag.Nuggets;
        }

        private static GridCommand Command(int page, int size, string sort, ListSortDirection direction)
        {
            var command = new GridCommand { Page = page, PageSize = size };
            // A null sort adds no descriptor, which leaves the action's default order.
            if (sort != null)
            {
                command.SortDescriptors.Add(new SortDescriptor { Member = sort, SortDirection = direction });
            }
            return command;
        }

        private GridModel Items(ActivityData data, int page = 1, int size = 10, string sort = null, ListSortDirection direction = ListSortDirection.Ascending)
        {
            // Always queries against the shared period context and returns the Telerik grid model
            // behind the partial view.
            return (GridModel)((PartialViewResult)Secured("GetSecuredActivityItems", period).GetSecuredActivityItems(Command(page, size, sort, direction), data)).Model;
        }

        private GridModel PolicyItems(ActivityType type, GridType grid, string sort = null, ListSortDirection direction = ListSortDirection.Ascending)
        {
            var data = new ActivityData { ActivityType = type, GridType = grid };
            // Policy and action grids are always read as page 1 of size 10.
            return (GridModel)((PartialViewResult)Secured("GetActivityPolicyItems", period).GetActivityPolicyItems(Command(1, 10, sort, direction), data)).Model;
        }

        private GridModel EventLog(ActivityData data, int page, int size, string sort = null, ListSortDirection direction = ListSortDirection.Ascending)
        {
            // This sets the grid type on the caller's object, so the ActivityData passed in is
            // changed.
            data.GridType = GridType.EventLog;
            return (GridModel)((PartialViewResult)Secured("GetSecuredActivityEventLog", period).GetSecuredActivityEventLog(Command(page, size, sort, direction), data)).Model;
        }

        private static List<T> Rows<T>(GridModel grid)
        {
            // Cast throws if a row is not of the requested view model type.
            return grid.Data.Cast<T>().ToList();
        }
    }
}
