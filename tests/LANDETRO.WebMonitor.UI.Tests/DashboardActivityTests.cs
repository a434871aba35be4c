/*
 * Drives the dashboard's activity controller against the test database. The constructor seeds the
 * lookup tables, and each test writes web-request rows through Log, then calls controller actions
 * through small helpers that return the grid's GridModel or the headline nugget list. Every helper
 * builds its controller through TestHost with a FakeHttpContext whose date range Period sets. The
 * last test expects a selection made through Index to carry over to a later General call on the
 * same context. Grid helpers build the GridCommand themselves and call the action method directly,
 * so the paging and sorting checked here come from the actions and not from GridActionAttribute.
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
using PolicyType = LANDETRO.WebMonitor.UI.Areas.Dashboard.Models.PolicyType;

namespace LANDETRO.WebMonitor.UI.Tests
{
    /// <summary>
    /// The dashboard's activity page over the logged traffic: headline and timeline, breakdowns,
    /// filtered activity, the event log, and the search terms and search log.
    /// </summary>
    public class DashboardActivityTests
    {
        /// <summary>
        /// xUnit creates a new instance for each Fact, so this seeding runs before every test.
        /// Category, domain and site ids all run from 1 to 3, which lets Log's single site number
        /// line them up.
        /// </summary>
        public DashboardActivityTests()
        {
            TestHost.Reset();
            Database.Execute("INSERT INTO Users (Id, Name) VALUES (1, 'LANDETRO\\alice'), (2, 'LANDETRO\\bob'), (3, 'LANDETRO\\carol')");
            Database.Execute("INSERT INTO CategoryGroups VALUES (1, 'General')");
            Database.Execute("INSERT INTO Categories VALUES (1, 'News', 1), (2, 'Gambling', 1), (3, 'Search', 1)");
            Database.Execute("INSERT INTO Domains (Id, Name) VALUES (1, 'news.example'), (2, 'casino.example'), (3, 'search.example')");
            Database.Execute("INSERT INTO Sites (Id, Name) VALUES (1, 'www.news.example'), (2, 'www.casino.example'), (3, 'www.search.example')");
            // Policy 1 has type 1 and action 2, policy 2 has type 2 and action 2, and policy 3 has
            // type 1 and action 4. The tests expect type 1 to show as "Filter", type 2 as
            // "Security", action 2 as "Blocked" and action 4 as "Limited".
            Database.Execute("INSERT INTO LoggedPolicies (Id, Name, Type, Action) VALUES (1, 'No gambling', 1, 2), (2, 'Antivirus', 2, 2), (3, 'Quota', 1, 4)");
            Database.Execute("INSERT INTO Viruses (Id, Name) VALUES (1, 'EICAR')");
            Database.Execute("INSERT INTO SearchEngines (Id, Name) VALUES (1, 'Google'), (2, 'Bing')");
            Database.Execute("INSERT INTO SearchTerms (Id, Name) VALUES (1, 'weather'), (2, 'poker')");
        }

        [Fact]
        public void HeadlineCountsTheSelectionAgainstEveryoneAndChartsItPerPeriod()
        {
            string today = DateTime.Today.ToString("yyyy-MM-dd");
            Log(today + " 09:00:00", 1, 1, surfSeconds: 600);
            Log(today + " 09:30:00", 1, 1);
            Log(today + " 10:00:00", 2, 2, action: 2, policy: 1);
            // This row lies forty days back, outside the one-day period, so the headline count of
            // "3" includes only today's rows.
            Log(DateTime.Today.AddDays(-40).ToString("yyyy-MM-dd") + " 10:00:00", 2, 2);
            var context = Period(DateTime.Today, DateTime.Today);
            var page = Activity("Index", context);

            // Index is expected to turn the selected ids into the account and category names in
            // ViewBag.
            var index = (ViewResult)page.Index(new JSDateRange(), new ActivityData { UserID = 2, CategoryID = 2 });
            // A value of -1 for UserID and CategoryID selects everyone and every category.
            var all = General(context, new ActivityData { ActivityType = ActivityType.AllActivity, UserID = -1, CategoryID = -1, TimeScale = Models.TimeScale.Hour });
            var bob = General(context, new ActivityData { UserID = 2, TimeScale = Models.TimeScale.Day });
            var filtered = General(context, new ActivityData { UserID = -1, ActivityType = ActivityType.FilteredOnlyByPolicy, TimeScale = Models.TimeScale.Day });

            Assert.Equal("LANDETRO\\bob", index.ViewBag.UserName);
            Assert.Equal("Gambling", index.ViewBag.CategoryName);
            var nuggets = Nuggets(all);
            Assert.Equal("3", nuggets[0].Value);
            Assert.Equal("Avg 0 / hour", nuggets[0].Details);
            Assert.Equal("2 / 2", nuggets[1].Value);
            Assert.Equal(DateTimeHelper.ConvertDate(DateTime.Today), nuggets[2].Value);
            // This is the month projection with integer division. On the 10th of a 30-day month it
            // gives 3 * 30 / 10 = 9, and on the 7th of a 31-day month it gives 93 / 7 = 13.
            Assert.Equal((3 * DateTime.DaysInMonth(DateTime.Today.Year, DateTime.Today.Month) / DateTime.Today.Day).ToString(), nuggets[3].Value);
            // The hour scale yields 24 points. The 09:00 and 09:30 rows fall in slot 9 and the
            // 10:00 row falls in slot 10.
            var points = ((IEnumerable<long>)all.ViewBag.FilteredPoints).ToList();
            Assert.Equal(24, points.Count);
            Assert.Equal(2, points[9]);
            Assert.Equal(1, points[10]);
            Assert.Equal("Overall Position", Nuggets(bob)[1].Name);
            Assert.Equal("2 / 2", Nuggets(bob)[1].Value);
            // User 2's one blocked request gives FilteredPoints [1], while AllActivityPoints still
            // counts all three of the day's requests.
            Assert.Equal(new long[] { 1 }, ((IEnumerable<long>)bob.ViewBag.FilteredPoints).ToArray());
            Assert.Equal(new long[] { 3 }, (List<long>)bob.ViewBag.AllActivityPoints);
            // Only the blocked row is filtered. That gives a count of 1 and the category Gambling,
            // and its policy names the chart series.
            Assert.Equal("1", Nuggets(filtered)[0].Value);
            Assert.Equal("Gambling", Nuggets(filtered)[2].Value);
            Assert.Equal("No gambling", filtered.ViewData["Series1Name"]);
        }

        [Fact]
        public void BreakdownGroupsTheRequestsByEntityAndNarrowsToTheDrillDown()
        {
            // The rows span two days. User 1 reaches sites 1 and 2, user 2 reaches sites 2 and 3,
            // and both Gambling requests are blocked by policy 1.
            Log("2026-12-01 09:00:00", 1, 1, surfSeconds: 1200);
            Log("2026-12-01 10:00:00", 1, 2, action: 2, policy: 1);
            Log("2026-12-02 10:00:00", 2, 2, action: 2, policy: 1);
            Log("2026-12-02 11:00:00", 2, 3);
            var context = Period(new DateTime(2026, 12, 1), new DateTime(2026, 12, 2));

            var categories = Rows<ActivityGridViewModel>(ActivityItems(context, new ActivityData { ActivityType = ActivityType.AllActivity, GridType = GridType.Categories }));
            var aliceSites = Rows<ActivityGridViewModel>(ActivityItems(context, new ActivityData { ActivityType = ActivityType.AllActivity, GridType = GridType.Websites, GridSubIndex = GridSubIndex.Second, UserID = 1 }));
            var allowedUsers = Rows<ActivityGridViewModel>(ActivityItems(context, new ActivityData { ActivityType = ActivityType.AllowedOnly, GridType = GridType.Users }));

            // Gambling leads with two requests, while News and Search have one each.
            Assert.Equal(new[] { "Gambling", "News", "Search" }, categories.Select(c => c.Name).ToArray());
            var gambling = categories[0];
            // Two filtered requests out of two give "100.00 %", written with two decimals. Index 1
            // is the row's one-based position in the grid.
            Assert.Equal(new object[] { 2L, 2L, 2, "100.00 %", 2, 1L }, new object[] { gambling.ID, gambling.WebRequests, gambling.Filtered, gambling.FilteredPercentage, gambling.EntityCount, gambling.Index });
            // The 1200 surf seconds logged on site 1 show as "20 mins".
            Assert.Equal("20 mins", categories[1].SurfTime);
            Assert.Equal("10 mins", categories[1].AverageTime);
            // GridSubIndex.Second with UserID 1 lists the site names from user 1's requests. The
            // rule test shows that First lists domain names instead.
            Assert.Equal(new[] { "www.casino.example", "www.news.example" }, aliceSites.Select(s => s.Name).ToArray());
            // AllowedOnly leaves one request per user: site 1 for user 1 and site 3 for user 2.
            // FilteredPercentage stays null in this view.
            Assert.Equal(new long[] { 1, 1 }, allowedUsers.Select(u => u.WebRequests).ToArray());
            Assert.Null(allowedUsers[0].FilteredPercentage);
        }

        [Fact]
        public void FilteredActivityIsGroupedByPolicyActionOrPolicyType()
        {
            // There are four filtered requests and one allowed one. The third row carries threat
            // 1, so Log also sets its VirusId to 1.
            Log("2026-12-01 09:00:00", 1, 2, action: 2, policy: 1);
            Log("2026-12-01 09:10:00", 2, 2, action: 2, policy: 1);
            Log("2026-12-01 09:20:00", 2, 2, action: 2, policy: 2, threat: 1);
            Log("2026-12-01 09:30:00", 3, 2, action: 4, policy: 3);
            Log("2026-12-01 09:40:00", 3, 1);
            var context = Period(new DateTime(2026, 12, 1), new DateTime(2026, 12, 1));

            var byPolicy = PolicyItems(context, ActivityType.FilteredOnlyByPolicy);
            var byAction = PolicyItems(context, ActivityType.FilteredOnlyByAction);
            var byType = PolicyItems(context, ActivityType.FilteredOnlyByType);

            var policies = Rows<ActivityPolicyViewModel>(byPolicy);
            Assert.Equal(new[] { "No gambling", "Antivirus", "Quota" }, policies.Select(p => p.Name).ToArray());
            // Policy 1's 2 of the 4 filtered requests give "50.00 %", and its 2 of the 3 users
            // with traffic give "66.67 %".
            Assert.Equal(new object[] { 2, "50.00 %", 2, "66.67 %", "Blocked", "Filter" },
                         new object[] { policies[0].BreachedCount, policies[0].BreachedPercentage, policies[0].UsersCount, policies[0].UsersPercentage, policies[0].Action, policies[0].Type });
            // Total counts the policy rows, which number three here.
            Assert.Equal(3, byPolicy.Total);
            var actions = Rows<ActivityPolicyViewModel>(byAction);
            Assert.Equal(new[] { "Blocked", "Limited" }, actions.Select(a => a.Name).ToArray());
            // Policies 1 and 2 both block and policy 3 limits, so Blocked holds two policies and
            // Limited holds one.
            Assert.Equal(new[] { 2, 1 }, actions.Select(a => a.PoliciesCount).ToArray());
            Assert.Equal(2, byAction.Total);
            var types = Rows<ActivityPolicyViewModel>(byType);
            Assert.Equal(new[] { "Filter", "Security" }, types.Select(t => t.Name).ToArray());
            // Filter sums policy 1's two breaches and policy 3's one. Security holds only the
            // antivirus breach.
            Assert.Equal(new[] { 3, 1 }, types.Select(t => t.BreachedCount).ToArray());
            var byActionPerCategory = Rows<ActivityEntityViewModel>(ActivityItems(context, new ActivityData { ActivityType = ActivityType.FilteredOnlyByAction, GridType = GridType.Categories }));
            // All four filtered rows are on site 2, so Gambling has 4 breaches, 3 of them blocked
            // and 1 limited.
            Assert.Equal(new object[] { "Gambling", 4, 3, 1 }, new object[] { byActionPerCategory[0].Name, byActionPerCategory[0].Breached, byActionPerCategory[0].Blocked, byActionPerCategory[0].Limited });
        }

        [Fact]
        public void EventLogListsTheRequestsNewestFirstWithWhatWasDone()
        {
            Log("2026-12-01 09:00:00", 1, 1, url: "http://www.news.example/a?x=1", ip: "10.0.0.1", reputation: 90);
            Log("2026-12-01 10:00:00", 2, 2, action: 2, policy: 1);
            var context = Period(new DateTime(2026, 12, 1), new DateTime(2026, 12, 1));

            // EventLog requests the first page of ten with no sort descriptor, so the rows come
            // back in the action's own order.
            var all = EventLog(context, ActivityType.AllActivity, 1, 10);
            var filtered = EventLog(context, ActivityType.FilteredOnlyByPolicy, 1, 10);

            var rows = Rows<ActivityEventLogViewModel>(all);
            // The rows are newest first: the 10:00 blocked request comes before the 09:00 allowed
            // one.
            Assert.Equal(new[] { "Blocked", "Allowed" }, rows.Select(r => r.PolicyActionNameType).ToArray());
            // The "?x=1" query string is dropped from WebRequestWithoutQueryString.
            Assert.Equal(new object[] { "http://www.news.example/a", "LANDETRO\\alice", "10.0.0.1", 90 }, new object[] { rows[1].WebRequestWithoutQueryString, rows[1].User, rows[1].IP, rows[1].ReputationIndex });
            // The blocked row was logged with a null Ip, and it shows as "N/A".
            Assert.Equal("N/A", rows[0].IP);
            // The expected text comes from DateTime.ToString(), so it follows the current culture
            // just as the row's Time does.
            Assert.Equal(new DateTime(2026, 12, 1, 9, 0, 0).ToString(), rows[1].Time);
            Assert.Equal(2, all.Total);
            // In the by-policy view this column holds the policy name, and the allowed row drops
            // out.
            Assert.Equal(new[] { "No gambling" }, Rows<ActivityEventLogViewModel>(filtered).Select(r => r.PolicyActionNameType).ToArray());
            Assert.Equal(1, filtered.Total);
        }

        [Fact]
        public void SearchTermsAreCountedByTermEngineAndUserWithTheirShare()
        {
            Log("2026-12-01 09:00:00", 1, 3, engine: 1, term: 1);
            Log("2026-12-01 10:00:00", 2, 3, engine: 1, term: 2);
            Log("2026-12-02 10:00:00", 2, 3, engine: 2, term: 2);
            // This fourth row has no search engine or term, so it must not be counted as a search.
            Log("2026-12-02 11:00:00", 2, 1);
            var context = Period(new DateTime(2026, 12, 1), new DateTime(2026, 12, 2));

            var terms = Rows<SearchTermsGridViewModel>(SearchItems(context, GridType.SearchTerms));
            var engines = Rows<SearchTermsGridViewModel>(SearchItems(context, GridType.SearchEngines));
            var users = Rows<SearchTermsGridViewModel>(SearchItems(context, GridType.Users));
            var general = General(context, new ActivityData { ActivityType = ActivityType.Searches, TimeScale = Models.TimeScale.Day });

            Assert.Equal(new[] { "poker", "weather" }, terms.Select(t => t.Name).ToArray());
            // The term poker has 2 of the 3 searches, which gives "66.67 %". Its Id is the
            // SearchTerms id 2.
            Assert.Equal(new object[] { 2L, 2, "66.67 %" }, new object[] { terms[0].Id, terms[0].Count, terms[0].Percentage });
            Assert.Equal(new[] { "Google", "Bing" }, engines.Select(e => e.Name).ToArray());
            // User 2 made two searches and user 1 made one, so user 2 comes first.
            Assert.Equal(new[] { "LANDETRO\\bob", "LANDETRO\\alice" }, users.Select(u => u.Name).ToArray());
            Assert.Equal(new[] { "3", "2", "2", "poker" }, Nuggets(general).Select(n => n.Value).ToArray());
            Assert.Equal("Avg 1 / day", Nuggets(general)[2].Details);
            // The day scale gives one point per day: two searches on the first day and one on the
            // second.
            Assert.Equal(new long[] { 2, 1 }, ((IEnumerable<long>)general.ViewBag.SearchPoints).ToArray());
        }

        [Fact]
        public void SearchLogListsEachSearchOldestFirstAndPages()
        {
            Log("2026-12-01 09:00:00", 1, 3, engine: 1, term: 1);
            Log("2026-12-01 10:00:00", 2, 3, engine: 2, term: 2);
            Log("2026-12-01 11:00:00", 2, 1);
            var context = Period(new DateTime(2026, 12, 1), new DateTime(2026, 12, 1));

            // With page size 1 and no sort, the single row is the oldest search at 09:00. Total is
            // 2 because the 11:00 row without a search is left out.
            var log = SearchLog(context, 1, 1, null, ListSortDirection.Ascending);
            var byUser = SearchLog(context, 1, 10, "User", ListSortDirection.Descending);

            var first = Rows<SearchTermsLogGridViewModel>(log).Single();
            Assert.Equal(new object[] { "weather", new DateTime(2026, 12, 1, 9, 0, 0).ToString(), "Google", "LANDETRO\\alice" }, new object[] { first.SearchTerm, first.Time, first.SearchEngine, first.User });
            Assert.Equal(2, log.Total);
            // Sorting by User descending puts user 2's search first, since that account name sorts
            // after user 1's.
            Assert.Equal(new[] { "poker", "weather" }, Rows<SearchTermsLogGridViewModel>(byUser).Select(s => s.SearchTerm).ToArray());
        }

        [Fact]
        public void GridsSortBothWaysAndPageWithTheTotalOfAllRows()
        {
            // These rows give category counts of News 3, Gambling 2 and Search 1, six requests in
            // all. The filtered rows use actions 2, 4 and 16, three distinct actions.
            for (int i = 0; i < 3; i++)
            {
                Log("2026-12-01 09:00:00", 1, 1);
            }
            Log("2026-12-01 09:00:00", 2, 2, action: 2, policy: 1);
            Log("2026-12-01 09:00:00", 2, 2, action: 4, policy: 3);
            Log("2026-12-01 09:00:00", 3, 3, action: 16, policy: 1);
            var context = Period(new DateTime(2026, 12, 1), new DateTime(2026, 12, 1));
            var data = new ActivityData { ActivityType = ActivityType.AllActivity, GridType = GridType.Categories };

            var byRequests = ActivityItems(context, data, 1, 2);
            var secondPage = ActivityItems(context, data, 2, 2);
            var byNameAscending = ActivityItems(context, data, 1, 10, "Name", ListSortDirection.Ascending);
            var byNameDescending = ActivityItems(context, data, 1, 10, "Name", ListSortDirection.Descending);
            var actionsAscending = PolicyItems(context, ActivityType.FilteredOnlyByAction, "Name", ListSortDirection.Ascending);
            var actionsDescending = PolicyItems(context, ActivityType.FilteredOnlyByAction, "Name", ListSortDirection.Descending);
            var logPage = EventLog(context, ActivityType.AllActivity, 1, 10);

            Assert.Equal(new[] { "News", "Gambling" }, Rows<ActivityGridViewModel>(byRequests).Select(r => r.Name).ToArray());
            // Total counts all three categories, although the page holds only two.
            Assert.Equal(3, byRequests.Total);
            Assert.Equal(new[] { "Search" }, Rows<ActivityGridViewModel>(secondPage).Select(r => r.Name).ToArray());
            // Index keeps counting across pages. With a page size of 2, the first row of page 2 is
            // row 3.
            Assert.Equal(3, Rows<ActivityGridViewModel>(secondPage).Single().Index);
            Assert.Equal(new[] { "Gambling", "News", "Search" }, Rows<ActivityGridViewModel>(byNameAscending).Select(r => r.Name).ToArray());
            Assert.Equal(new[] { "Search", "News", "Gambling" }, Rows<ActivityGridViewModel>(byNameDescending).Select(r => r.Name).ToArray());
            // The ascending sort compares the raw action names, while PrettyName splits
            // "WarnedAndContinue" into separate words.
            Assert.Equal(new[] { "Blocked", "Limited", "WarnedAndContinue" }, Rows<ActivityPolicyViewModel>(actionsAscending).Select(r => r.Name).ToArray());
            Assert.Equal("Warned And Continue", Rows<ActivityPolicyViewModel>(actionsDescending).First().PrettyName);
            Assert.Equal(3, actionsAscending.Total);
            // The event log's Total counts all six requests.
            Assert.Equal(6, logPage.Total);
        }

        [Fact]
        public void QueriesKeepToTheViewersUsersTheSelectionAndTheSearchText()
        {
            // Giving user 1 a SID lets the rule's ViewDataFor account match that Users row.
            Database.Execute("UPDATE Users SET Sid = 'S-1-5-21-1-2-3-2001' WHERE Id = 1");
            // The rule applies to TestHost.AdminSid and lets it view dashboard data for user 1
            // only.
            var rule = new AuthorizationRuleSettings
            {
                Id = Guid.NewGuid(),
                Name = "Alice's manager",
                Enabled = true,
                ApplyTo = new[] { new WindowsAccount { Sid = TestHost.AdminSid } },
                ViewDataFor = new[] { new WindowsAccount { Name = "LANDETRO\\alice", Sid = "S-1-5-21-1-2-3-2001" } },
                AuthorizationAccess = new AuthorizationAccess { ViewDashboards = true }
            };
            Log("2026-12-01 09:00:00", 1, 1, url: "http://www.news.example/sport");
            // Action 8 marks this row as the one the Warned filter is expected to return.
            Log("2026-12-01 09:00:00", 1, 1, url: "http://www.news.example/politics", action: 8, policy: 1);
            Log("2026-12-01 09:00:00", 1, 3, url: "http://www.search.example/?q=weather", engine: 1, term: 1);
            Log("2026-12-01 09:00:00", 2, 2, action: 2, policy: 1);
            var context = Period(new DateTime(2026, 12, 1), new DateTime(2026, 12, 1));
            // This grid is read before the rule is stored, and both users with traffic appear.
            var beforeRule = Rows<ActivityGridViewModel>(ActivityItems(context, new ActivityData { ActivityType = ActivityType.AllActivity, GridType = GridType.Users }));
            // The rule is stored enabled, as the XML that SettingsStore.ToXml produces.
            Database.Execute("INSERT INTO AuthorizationRules (Id, Name, Enabled, Data) VALUES (@p0, @p1, 1, @p2)", rule.Id.ToString(), rule.Name, SettingsStore.ToXml(rule));
            context = Period(new DateTime(2026, 12, 1), new DateTime(2026, 12, 1));

            var users = Rows<ActivityGridViewModel>(ActivityItems(context, new ActivityData { ActivityType = ActivityType.AllActivity, GridType = GridType.Users }));
            // Only the request logged with action 8 matches PolicyAction.Warned.
            var warned = EventLog(context, ActivityType.AllActivity, 1, 10, new ActivityData { PolicyAction = PolicyAction.Warned });
            // The SearchText "sport" matches the text of one request's URL.
            var sport = EventLog(context, ActivityType.AllActivity, 1, 10, new ActivityData { SearchText = "sport" });
            // GridSubIndex.First with CategoryID 1 lists domain names, not site names.
            var newsCategory = Rows<ActivityGridViewModel>(ActivityItems(context, new ActivityData { ActivityType = ActivityType.AllActivity, GridType = GridType.Websites, GridSubIndex = GridSubIndex.First, CategoryID = 1 }));
            // User 2's blocked request is also a breach of a Filter policy, but the rule hides it.
            // Only user 1's single breach remains, at "100.00 %".
            var filteredPolicy = Rows<ActivityEntityViewModel>(ActivityItems(context, new ActivityData { ActivityType = ActivityType.FilteredOnlyByPolicy, GridType = GridType.Users, PolicyType = PolicyType.Filter }));

            Assert.Equal(2, beforeRule.Count);
            Assert.Equal(new[] { "LANDETRO\\alice" }, users.Select(u => u.Name).ToArray());
            Assert.Equal(new[] { "http://www.news.example/politics" }, Rows<ActivityEventLogViewModel>(warned).Select(r => r.WebRequest).ToArray());
            Assert.Equal(new[] { "http://www.news.example/sport" }, Rows<ActivityEventLogViewModel>(sport).Select(r => r.WebRequest).ToArray());
            Assert.Equal(new[] { "news.example" }, newsCategory.Select(d => d.Name).ToArray());
            Assert.Equal(new object[] { "LANDETRO\\alice", 1, "100.00 %" }, new object[] { filteredPolicy.Single().Name, filteredPolicy.Single().Breached, filteredPolicy.Single().BreachedPercentage });
        }

        [Fact]
        public void InsightsDrillDownLinkStartsFromItsOwnUserAndCategory()
        {
            string today = DateTime.Today.ToString("yyyy-MM-dd");
            // User 1 has one News request. User 2 has two Gambling requests and one News request.
            Log(today + " 09:00:00", 1, 1);
            Log(today + " 09:10:00", 2, 2);
            Log(today + " 09:20:00", 2, 2);
            Log(today + " 09:30:00", 2, 1);
            var context = Period(DateTime.Today, DateTime.Today);
            // This first selection of user 1 and News is made on the same context that the later
            // calls use.
            Activity("Index", context).Index(new JSDateRange(), new ActivityData { UserID = 1, CategoryID = 1 });
            var range = new JSDateRange { DateRangeType = "Custom", StartDate = DateTimeHelper.ConvertDate(DateTime.Today), EndDate = DateTimeHelper.ConvertDate(DateTime.Today) };

            // ClearPreviousFilters, together with a custom range covering only today, is expected
            // to replace the earlier selection.
            var index = (ViewResult)Activity("Index", context).Index(range, new ActivityData { UserID = 2, CategoryID = 2, ClearPreviousFilters = true });
            var general = General(context, new ActivityData { TimeScale = Models.TimeScale.Day });

            Assert.Equal(new object[] { "LANDETRO\\bob", "Gambling" }, new object[] { index.ViewBag.UserName, index.ViewBag.CategoryName });
            // General gets no user or category here, so the count comes from the selection stored
            // through Index. User 2 in Gambling gives "2"; the earlier selection would have given
            // 1.
            Assert.Equal("2", Nuggets(general)[0].Value);
        }

        /// <summary>
        /// The site number fills SiteId, DomainId and CategoryId alike. VirusId is set only when
        /// threat is 1, and the default action 1 is expected to show as "Allowed".
        /// </summary>
        private static void Log(string time, int user, int site, int action = 1, int? policy = null, int surfSeconds = 0, int threat = 0, string url = "http://site/", string ip = null, int? reputation = null, int? engine = null, int? term = null)
        {
            Database.Execute("INSERT INTO WebRequests (Time, UserId, Ip, Url, SiteId, DomainId, CategoryId, SurfSeconds, Action, PolicyId, Threat, VirusId, ReputationIndex, SearchEngineId, SearchTermId) " +
                             "VALUES (@p0, @p1, @p2, @p3, @p4, @p4, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12)",
                             time, user, ip, url, site, surfSeconds, action, policy, threat, threat == 1 ? (object)1 : null, reputation, engine, term);
        }

        /// <summary>
        /// The custom range runs from start through end, both taken as dates, and the context is
        /// returned typed as FakeHttpContext.
        /// </summary>
        private static FakeHttpContext Period(DateTime start, DateTime end)
        {
            var context = new NoStoreHttpContext();
            DateTimeHelper.SetDateRange(context, new JSDateRange { DateRangeType = "Custom", StartDate = DateTimeHelper.ConvertDate(start), EndDate = DateTimeHelper.ConvertDate(end) });
            return context;
        }

        private static ActivityController Activity(string action, FakeHttpContext context)
        {
            // These arguments are the area, the controller name and the action name for TestHost
            // to set up the controller with.
            return TestHost.Controller<ActivityController>("Dashboard", "Activity", action, context);
        }

        private static PartialViewResult General(FakeHttpContext context, ActivityData data)
        {
            return (PartialViewResult)Activity("General", context).General(data);
        }

        private static List<NuggetViewModel> Nuggets(PartialViewResult general)
        {
            return (List<NuggetViewModel>)general.ViewBag.Nuggets;
        }

        /// <summary>
        /// The command is built directly rather than through GridCommandBinder. A null sort leaves
        /// SortDescriptors empty.
        /// </summary>
        private static GridCommand Command(int page, int size, string sort, ListSortDirection direction)
        {
            var command = new GridCommand { Page = page, PageSize = size };
            if (sort != null)
            {
                command.SortDescriptors.Add(new SortDescriptor { Member = sort, SortDirection = direction });
            }
            return command;
        }

        /// <summary>
        /// The action method is called directly, so no MVC action filter runs around it. The casts
        /// throw if the action returns another result type or model.
        /// </summary>
        private static GridModel ActivityItems(FakeHttpContext context, ActivityData data, int page = 1, int size = 10, string sort = null, ListSortDirection direction = ListSortDirection.Ascending)
        {
            return (GridModel)((PartialViewResult)Activity("GetActivityItems", context).GetActivityItems(Command(page, size, sort, direction), data)).Model;
        }

        /// <summary>
        /// The Policies grid is always requested as page 1 with ten rows.
        /// </summary>
        private static GridModel PolicyItems(FakeHttpContext context, ActivityType type, string sort = null, ListSortDirection direction = ListSortDirection.Ascending)
        {
            var data = new ActivityData { ActivityType = type, GridType = GridType.Policies };
            return (GridModel)((PartialViewResult)Activity("GetActivityPolicyItems", context).GetActivityPolicyItems(Command(1, 10, sort, direction), data)).Model;
        }

        /// <summary>
        /// A passed ActivityData keeps its own filters, but its ActivityType and GridType are
        /// overwritten on that same object.
        /// </summary>
        private static GridModel EventLog(FakeHttpContext context, ActivityType type, int page, int size, ActivityData data = null)
        {
            data = data ?? new ActivityData();
            data.ActivityType = type;
            data.GridType = GridType.EventLog;
            return (GridModel)((PartialViewResult)Activity("GetActivityEventLog", context).GetActivityEventLog(Command(page, size, null, ListSortDirection.Ascending), data)).Model;
        }

        private static GridModel SearchItems(FakeHttpContext context, GridType grid)
        {
            var data = new ActivityData { ActivityType = ActivityType.Searches, GridType = grid };
            return (GridModel)((PartialViewResult)Activity("GetSearchTermsGridItems", context).GetSearchTermsGridItems(Command(1, 10, null, ListSortDirection.Ascending), data)).Model;
        }

        private static GridModel SearchLog(FakeHttpContext context, int page, int size, string sort, ListSortDirection direction)
        {
            var data = new ActivityData { ActivityType = ActivityType.Searches, GridType = GridType.SearchEventLog };
            return (GridModel)((PartialViewResult)Activity("GetSearchTermsLogGridItems", context).GetSearchTermsLogGridItems(Command(page, size, sort, direction), data)).Model;
        }

        /// <summary>
        /// Cast throws InvalidCastException when a row is not a T.
        /// </summary>
        private static List<T> Rows<T>(GridModel grid)
        {
            return grid.Data.Cast<T>().ToList();
        }
    }
}
