/*
 * Drives pages the way a browser would, through PageScript. Submit posts a named form on a page
 * and Click follows a named link. Each answers with the text the page's script shows, or with
 * "reloaded" when the page is shown again. After a "reloaded" answer, the tests fetch the page
 * with PageHost.Pages.Send and look for the change in its HTML. The helpers Stars, Link and Rules
 * scrape that HTML.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace LANDETRO.WebMonitor.UI.Tests
{
    /// <summary>
    /// The forms and links whose actions answer a script caller, used from their pages as a browser
    /// runs them (PageScript): the answer is shown on the page, or the page is shown again with the
    /// change. Settings pages are used behind the licence gate, as the other page tests do.
    /// </summary>
    public class PageScriptTests
    {
        public PageScriptTests()
        {
            // xUnit creates a new instance for every test, so each test runs in a new session of
            // its own.
            PageHost.Pages.NewSession();
        }

        [Fact]
        public void ReportListsStarAndRemoveAReportAndShowTheListAgain()
        {
            // The name goes into the confirm's script string of the Remove form.
            const string name = "Bob's \"brand new\" report";
            // Saves a report under this name through the schedule form, so the list holds an entry
            // to star and remove.
            PageScript.Submit("/Reports/Activity/ReportDetails?createSchedule=True", "ReportDetails", null, "Name", name);
            // Takes the star count before the toggle, because the favourite switch may turn a star
            // either on or off.
            int starred = Stars();

            Assert.Equal("reloaded", PageScript.Submit("/Reports/Reports/Index", "SetReportFavourite"));
            // Math.Abs accepts either direction, but the count must change by exactly one: 3 stars
            // before must give 2 or 4 after.
            Assert.Equal(1, Math.Abs(Stars() - starred));
            Assert.Equal("reloaded", PageScript.Submit("/Reports/Reports/Index", "RemoveReport"));
            // The list shows the name HTML-encoded, so its quotes and apostrophe appear as
            // entities. The check looks for that encoded form to be gone.
            Assert.DoesNotContain(System.Web.HttpUtility.HtmlEncode(name), PageHost.Pages.Send("GET", "/Reports/Reports/Index"));
        }

        [Fact]
        public void DashboardPagesShowTheirReportWhoseScheduleIsListedUnderReports()
        {
            // Each dashboard's "Show as a report" link leads to a report page. That page's
            // "Schedule this report" link opens the schedule form, and the name saved there must
            // then appear in the report list.
            foreach (var page in new[] { "Activity", "Bandwidth", "Security" })
            {
                string report = Link(PageHost.Pages.Send("GET", "/Dashboard/" + page + "/Index"), "Show as a report");
                PageScript.Submit(Link(PageHost.Pages.Send("GET", report), "Schedule this report"), "ReportDetails", null, "Name", page + " scheduled");

                Assert.Contains(page + " scheduled", PageHost.Pages.Send("GET", "/Reports/Reports/Index"));
            }
        }

        [Fact]
        public void RealTimeCountersShowTheConnectionsAndBytesOnThePage()
        {
            // Emptying the table first leaves exactly one live connection, so the counters are
            // predictable.
            PageHost.Pages.Execute("DELETE FROM LiveConnections");
            // One connection that started two seconds ago, with 100 bytes down and 50 up, must
            // read as 1 connection and 100 + 50 = 150 bytes.
            PageHost.Pages.Execute("INSERT INTO LiveConnections (StartTime, Url, BytesDown, BytesUp) VALUES (@p0, 'http://site.example/', 100, 50)",
                DateTime.Now.AddSeconds(-2).ToString("yyyy-MM-dd HH:mm:ss"));

            Assert.Equal("Connections: 1. Bytes: 150.", PageScript.Submit("/Dashboard/RealTimeTraffic/Index", "GetActivityAndBandwidthUsage"));
        }

        [Fact]
        public void ProxySaveShowsTheRefusedFormInPlaceOrThePageAgainWithTheSavedValues()
        {
            // Port 1 lies below the accepted range of 2 to 65534, so the form comes back with its
            // message. 3129 lies inside the range and is saved.
            string refused = PageScript.Submit("/Settings/ProxySettings/Index", "SaveGeneral", null, "Port", "1");
            string saved = PageScript.Submit("/Settings/ProxySettings/Index", "SaveGeneral", null, "Port", "3129");

            Assert.Contains("Enter a port number between 2 and 65534.", refused);
            // A refused save answers with the form's own markup, which starts with a tag, rather
            // than with a sentence or "reloaded".
            Assert.StartsWith("<", refused.TrimStart());
            Assert.Equal("reloaded", saved);
            Assert.Contains("name=\"Port\" type=\"text\" value=\"3129\"", PageHost.Pages.Send("GET", "/Settings/ProxySettings/Index"));
        }

        [Fact]
        public void ProxyTestsShowTheirMessageOfSuccessOrFailure()
        {
            // Nothing is expected to answer on port 1 of the local machine, so the chaining test
            // must fail on both the proxy settings page and the general page.
            Assert.Equal("The proxy chaining test failed.", PageScript.Submit("/Settings/ProxySettings/Index", "TestChainedProxy", null, "Name", "127.0.0.1", "Port", "1"));
            Assert.Equal("The proxy chaining test failed.", PageScript.Submit("/Settings/General/Index", "TestChainedProxy", null, "Name", "127.0.0.1", "Port", "1"));
            // Whether something listens on the transparent proxy's port depends on the machine.
            Assert.Contains(PageScript.Submit("/Settings/ProxySettings/Index", "TestTransparentProxy"),
                new[] { "The transparent proxy test succeeded.", "The transparent proxy test failed." });
        }

        [Fact]
        public void FolderChecksShowWhyAFolderCantHoldTheCache()
        {
            // The first folder is never created, so it must be reported missing. The second is
            // created empty, so it must be accepted.
            string missing = Path.Combine(Path.GetTempPath(), "webmonitor-no-such-folder");
            string empty = Path.Combine(Path.GetTempPath(), "webmonitor-empty-cache");
            Directory.CreateDirectory(empty);

            Assert.Equal("The cache path does not exist.", PageScript.Submit("/Settings/ProxySettings/Index", "ValidateCachingPath", null, "CachingPath", missing));
            Assert.Equal("The folder can be used.", PageScript.Submit("/Settings/ProxySettings/Index", "ValidateCachingPath", null, "CachingPath", empty));
            Assert.Equal("The cache path does not exist.", PageScript.Submit("/Settings/Caching/Index", "ValidateCachePath", null, "path", missing));
            // For a usable folder, the caching page's check answers an empty string, where the
            // proxy settings page answers a sentence.
            Assert.Equal(string.Empty, PageScript.Submit("/Settings/Caching/Index", "ValidateCachePath", null, "path", empty));
        }

        [Fact]
        public void CreatedCertificatesAreShownWithTheirExpiry()
        {
            // Each answer must name the new certificate and hold the year of the expiration it was
            // given. The two HTTPS pages' answers start with the given name and a parenthesis.
            Assert.Matches("LANDETRO_WebMon_Cert.*2030", PageScript.Submit("/Settings/ProxySettings/Index", "CreateCertificate", null, "expiration", "2030-06-01"));
            Assert.Matches("^Page one \\(.*2031", PageScript.Submit("/Settings/Https/Index", "CreateCertificate", null, "name", "Page one", "expirationDate", "2031-01-31"));
            Assert.Matches("^Wizard \\(.*2032", PageScript.Submit("/Settings/Https/Wizard", "CreateCertificate", null, "name", "Wizard", "expirationDate", "2032-01-31"));
        }

        [Fact]
        public void RelayStatusAndTestAndTheRulesCountAreShownOnThePage()
        {
            // Click follows a link rather than posting a form. In a new session the relay reads as
            // disabled, and a check against port 1 locally is refused as invalid.
            Assert.Equal("Relay: Disabled", PageScript.Click("/Settings/RelaySettings/Index", "GetRelayStatus"));
            Assert.Equal("The relay settings are not valid.", PageScript.Submit("/Settings/RelaySettings/Index", "CheckRelayConnection", null, "RelayName", "127.0.0.1", "RelayPort", "1"));
            Assert.Equal("0 filter rules and 0 access rules name users or groups.", PageScript.Click("/Settings/ProxySettings/Index", "GetUsersRelatedRulesCount"));
        }

        [Fact]
        public void GatewayRuleLinksSwitchMoveAndRemoveARuleAndShowTheListAgain()
        {
            // Adds two enabled rules through the policy form, where Guid.Empty as policyId asks
            // for a new policy.
            foreach (var name in new[] { "first rule", "second rule" })
            {
                PageScript.Submit("/Settings/Gateway/GatewayFilteringPolicy?policyId=" + Guid.Empty, "SubmitPolicy", null, "PolicyName", name, "PolicyEnabled", "true");
            }
            string[] before = Rules();

            // The three links are expected to act on the first listed rule: switching it off,
            // moving it below the second, then removing it.
            Assert.Equal("reloaded", PageScript.Click("/Settings/Gateway/Index", "UpdateFilteringPolicy"));
            string[] switched = Rules();
            Assert.Equal("reloaded", PageScript.Click("/Settings/Gateway/Index", "SaveOrderInterceptorFilteringPolicy"));
            string[] moved = Rules();
            Assert.Equal("reloaded", PageScript.Click("/Settings/Gateway/Index", "RemoveInterceptorFilteringPolicy"));

            // Only the first two rows are compared, so any rows after them don't matter. The first
            // rule's " yes" must turn to " no", and the second rule must stay as it was.
            Assert.Equal(new[] { before[0].Replace(" yes", " no"), before[1] }, switched.Take(2));
            Assert.Equal(new[] { switched[1], switched[0] }, moved.Take(2));
            // Removing the first row must leave every later row, in the same order.
            Assert.Equal(moved.Skip(1), Rules());
        }

        [Fact]
        public void SecurityPoliciesHoldTheEnginePanelsWhoseSwitchesAndStatusWork()
        {
            string page = PageHost.Pages.Send("GET", "/Settings/SecurityPolicies/Index");
            // Reads the lookup switch's starting state from the page, so the later check works
            // whichever way the switch started.
            bool online = page.Contains("Online lookup: on");

            Assert.Contains("<h3>Security engines</h3>", page);
            Assert.Contains("<h3>WebGrade</h3>", page);
            // All the panels must share one definition of the settingsSend script function, so the
            // pattern must match exactly once.
            Assert.Single(Regex.Matches(page, "function settingsSend").Cast<Match>());
            Assert.Equal("reloaded", PageScript.Submit("/Settings/SecurityPolicies/Index", "WebGradeUseOnlyLocalDatabase"));
            Assert.Equal(!online, PageHost.Pages.Send("GET", "/Settings/SecurityPolicies/Index").Contains("Online lookup: on"));
            Assert.Equal("reloaded", PageScript.Submit("/Settings/SecurityPolicies/Index", "UpdateAUState"));
            Assert.Equal("reloaded", PageScript.Submit("/Settings/SecurityPolicies/Index", "UpdateNow", "Update now"));
            Assert.Contains("ScriptDefenses: Started", PageScript.Submit("/Settings/SecurityPolicies/Index", "GetAllEngineUpdateStatus"));
            // The engine's options link answers with the options form's markup, which holds the
            // name of its save action.
            Assert.Contains("SaveKasperskyDetails", PageScript.Click("/Settings/SecurityPolicies/Index", "KasperskySettings"));
            Assert.Equal("The Kaspersky options are saved.", PageScript.Submit("/Settings/SecurityEngines/KasperskySettings", "SaveKasperskyDetails", null, "BlockSuspicious", "true"));
            // The saved option must come back as a checked box on the options page.
            Assert.Contains("<input checked=\"checked\" id=\"BlockSuspicious\"", PageHost.Pages.Send("GET", "/Settings/SecurityEngines/KasperskySettings"));
        }

        [Fact]
        public void AutoUpdateHoldsTheProductUpdatesWhoseSwitchWorks()
        {
            string page = PageHost.Pages.Send("GET", "/Settings/AutoUpdate/Index");
            // Reads the starting state here too, so the toggle can be checked whichever way it
            // started.
            bool on = page.Contains("Automatic product updates: on");

            Assert.Contains("<h3>Product updates</h3>", page);
            Assert.Single(Regex.Matches(page, "function settingsSend").Cast<Match>());
            Assert.Equal("reloaded", PageScript.Submit("/Settings/AutoUpdate/Index", "TurnProductUpdatesOnOff"));
            Assert.Contains("Automatic product updates: " + (on ? "off" : "on"), PageHost.Pages.Send("GET", "/Settings/AutoUpdate/Index"));
            Assert.Equal("reloaded", PageScript.Submit("/Settings/AutoUpdate/Index", "UpdateAUState"));
        }

        [Fact]
        public void ARefusedServicesAccountShowsItsMessageAndKeepsTheForm()
        {
            // Both pages post the same account check. A wrong password must answer with the same
            // message on each.
            foreach (var page in new[] { "/Settings/Settings/Index", "/Settings/PostInstall/Index" })
            {
                Assert.Equal("The password for 'LANDETRO\\administrator' is incorrect.",
                    PageScript.Submit(page, "ValidateAdminCredentials", null, "username", "LANDETRO\\administrator", "password", "guess"));
            }
        }

        private static int Stars()
        {
            // Counts the U+2605 star characters in the report list's HTML. Each starred report is
            // expected to show one.
            return PageHost.Pages.Send("GET", "/Reports/Reports/Index").Count(c => c == '\u2605');
        }

        private static string Link(string page, string text)
        {
            // Takes the href of the anchor whose text is exactly text and decodes its entities, so
            // "a?x=1&amp;y=2" becomes "a?x=1&y=2". text goes into the pattern as is, and no match
            // yields an empty string.
            return System.Web.HttpUtility.HtmlDecode(Regex.Match(page, "href=\"([^\"]*)\">" + text + "</a>").Groups[1].Value);
        }

        /// <summary>The gateway's rules as the list shows them: name and whether it is on.</summary>
        private static string[] Rules()
        {
            // Pairs each rule's link text with the yes or no two cells further on, skipping the
            // cell between. This gives entries such as "first rule yes", in list order.
            return Regex.Matches(PageHost.Pages.Send("GET", "/Settings/Gateway/Index"), "policyId=[-0-9a-f]+\">([^<]+)</a></td>\\s*<td>[^<]*</td>\\s*<td>(yes|no)")
                .Cast<Match>().Select(m => m.Groups[1].Value + " " + m.Groups[2].Value).ToArray();
        }
    }
}
