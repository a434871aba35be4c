/*
 * Tests the Manage area's remote policy controller and remote devices controller by calling their
 * actions directly, with no web server. The constructor resets the test host before each test, and
 * Controller<T> gives every controller a fake request that can build URLs plus the area's routes.
 * Policy forms are bound through TestHost.Bind and posted by Save. Results are read back through
 * the edit action, the remote and local rules services, or a direct database query. Tests that
 * need the product's registry values or installer files write them to the machine first, and
 * WithRegistryValue restores the registry afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using LANDETRO.WebMonitor.UI.Areas.Manage;
using LANDETRO.WebMonitor.UI.Areas.Manage.Controllers;
using LANDETRO.WebMonitor.UI.Areas.Manage.Models;
using LANDETRO.WebMonitor.UI.Infrastructure;
using LANDETRO.WebMonitor.UI.Services;
using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.Models;
using Microsoft.Win32;
using Xunit;
using PolicySummary = LANDETRO.WebMonitor.UI.Areas.Manage.Models.PolicySummary;

namespace LANDETRO.WebMonitor.UI.Tests
{
    /// <summary>
    /// Manage area: the remote (agent) policies (list, quick policy, edit and save, clone), the
    /// remote devices page and the agent and relay installers it serves.
    /// </summary>
    public class ManageRemoteTests
    {
        /// <summary>
        /// Registry path under HKEY_LOCAL_MACHINE where the tests write the "ID" and "Path" values
        /// that the remote devices controller reads.
        /// </summary>
        private const string ProductKey = @"SOFTWARE\LANDETRO\WebMonitor";

        /// <summary>
        /// xUnit creates a new instance for each test, so this reset runs before every test.
        /// Assertions that compare whole policy lists rely on starting from an empty store.
        /// </summary>
        public ManageRemoteTests()
        {
            TestHost.Reset();
            TestHost.InitMapper();
        }

        /// <summary>
        /// Creates the controller under the "Manage" area with the given controller and action
        /// names. When no context is passed it uses a fresh UrlContext. A caller passes its own
        /// context only to keep hold of the response and read its headers afterwards.
        /// </summary>
        private static T Controller<T>(string name, string action, FakeHttpContext context = null) where T : Controller
        {
            var controller = TestHost.Controller<T>("Manage", name, action, context ?? new UrlContext());
            // The Manage area's routes are registered into a new RouteCollection so the UrlHelper
            // can produce area URLs such as "/Manage/RemotePolicySettings".
            var routes = new RouteCollection();
            new ManageAreaRegistration().RegisterArea(new AreaRegistrationContext("Manage", routes));
            controller.Url = new UrlHelper(controller.ControllerContext.RequestContext, routes);
            return controller;
        }

        /// <summary>A request in which URLs of the application can be made and headers set.</summary>
        private class UrlContext : FakeHttpContext
        {
            /// <summary>
            /// A single request and response per context, so every access returns the same objects
            /// and headers added by several actions collect in one place.
            /// </summary>
            private readonly UrlRequest request = new UrlRequest();
            private readonly UrlResponse response = new UrlResponse();
            public override HttpRequestBase Request { get { return request; } }
            public override HttpResponseBase Response { get { return response; } }
        }

        private class UrlRequest : FakeHttpRequest
        {
            /// <summary>
            /// With "/" as the application root, generated URLs come out rooted, such as
            /// "/Manage/RemotePolicySettings/EditPolicy?PolicyID=...".
            /// </summary>
            public override string ApplicationPath { get { return "/"; } }
        }

        private class UrlResponse : FakeHttpResponse
        {
            /// <summary>
            /// NameValueCollection keeps repeated names, so three AddHeader calls with
            /// "content-disposition" give GetValues three values in the order they were added.
            /// </summary>
            public readonly NameValueCollection AddedHeaders = new NameValueCollection();
            /// <summary>
            /// Returns the path unchanged so generated URLs carry no extra segment.
            /// </summary>
            public override string ApplyAppPathModifier(string virtualPath) { return virtualPath; }
            public override void AddHeader(string name, string value) { AddedHeaders.Add(name, value); }
        }

        /// <summary>
        /// Smallest regular-policy form that saves. An Id of Guid.Empty makes a new policy, and a
        /// real Id updates that policy. The dotted keys bind to the panels' nested properties. One
        /// website pattern is included so later reads can check that the panel came through.
        /// </summary>
        private static NameValueCollection PolicyForm(string name)
        {
            return new NameValueCollection
            {
                { "Id", Guid.Empty.ToString() },
                { "RuleType", "Regular" },
                { "PolicyName", name },
                { "ActionPanel.Action", "Block" },
                { "ActionPanel.IsEnabledAccessRequest", "true" },
                { "WebsitesPanel.IncludedSites", "*games.example" },
                { "LimitByBandWidthPanel.BandwidthThresholdValue", "0" },
                { "ActivityLoggingPanel.IsEnabled", "true" }
            };
        }

        /// <summary>
        /// Binds the form into the model the action receives and calls the action. A successful
        /// save returns a JsonResult, and a refused one returns the editor as a PartialViewResult.
        /// </summary>
        private static ActionResult Save(NameValueCollection form)
        {
            var controller = Controller<RemotePolicySettingsController>("RemotePolicySettings", "SavePolicySettings");
            var model = TestHost.Bind<UnifiedPolicySettingsViewModel>(controller, "policySettings", form);
            return controller.SavePolicySettings(model);
        }

        private static UnifiedPolicySettingsViewModel Edit(Guid id)
        {
            // Only PolicyID is set on the quick filter, so the editor loads the stored policy and
            // fills in no site or user.
            var result = (PartialViewResult)Controller<RemotePolicySettingsController>("RemotePolicySettings", "EditPolicy").EditPolicy(new PolicyQuickFilter { PolicyID = id.ToString() });
            return (UnifiedPolicySettingsViewModel)result.Model;
        }

        private static Guid IdOf(string name)
        {
            // Single throws unless exactly one remote policy has this exact name, so tests give
            // their policies distinct names.
            return new RemoteRulesSettingsService().GetRulesInfo().Single(p => p.Name == name).ID;
        }

        private static string Res(string name)
        {
            // Reads the message through the non-public static property of the web assembly's
            // generated Resources class. Assertions therefore follow the current resource text
            // instead of repeating it.
            return (string)typeof(MvcApplication).Assembly.GetType("Resources.Resources")
                .GetProperty(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null, null);
        }

        /// <summary>
        /// Runs the action with a value of the product's registry key set as the installer would,
        /// then puts back what was there (the key is the machine's, shared with started programs).
        /// </summary>
        private static void WithRegistryValue(string name, string value, Action action)
        {
            // CreateSubKey opens the key for writing, or creates it if it is missing.
            using (var key = Registry.LocalMachine.CreateSubKey(ProductKey))
            {
                // previous is null when the value did not exist, and in that case the value is
                // deleted afterwards rather than rewritten.
                var previous = key.GetValue(name);
                key.SetValue(name, value);
                try
                {
                    // Failed assertions throw out of the action, and the finally block still
                    // restores the machine's value.
                    action();
                }
                finally
                {
                    if (previous == null)
                    {
                        // Passing false makes DeleteValue silent if the value is already gone.
                        key.DeleteValue(name, false);
                    }
                    else
                    {
                        key.SetValue(name, previous);
                    }
                }
            }
        }

        [Fact]
        public void RemotePolicySavesAndReadsBackApartFromTheLocalOnes()
        {
            // A local policy is stored first so the test can show that the remote save neither
            // appears in the local list nor replaces it.
            new FilterRuleSettingsService().AddOrUpdateUnifiedPolicy(new UnifiedPolicySettings { ID = Guid.NewGuid(), Name = "Local office", Enabled = true });

            var result = (JsonResult)Save(PolicyForm("Laptops"));

            // On success the JSON payload is the URL of the remote policy list, for the client to
            // go to.
            Assert.Equal("/Manage/RemotePolicySettings", ((JsonNetResult<string>)result.Data).Data);
            var policy = Edit(IdOf("Laptops"));
            Assert.True(policy.IsRemote);
            Assert.True(policy.PolicyEnabled);
            Assert.Equal(FilterAction.Block, policy.ActionPanel.Action);
            Assert.Equal(new[] { "*games.example" }, policy.WebsitesPanel.IncludedSites);
            Assert.Equal(new[] { "Local office" }, new FilterRuleSettingsService().GetRulesInfo().Select(p => p.Name));
            // Checks the storage itself: the row's Kind column marks the policy as remote.
            Assert.Equal("Remote", Database.Query("SELECT Kind FROM Policies WHERE Name = 'Laptops'", r => r.GetString(0)).Single());
        }

        [Fact]
        public void EditedRemotePolicyKeepsItsIdAndPlace()
        {
            Save(PolicyForm("First"));
            // Two policies are saved so that the renamed first one must keep its position ahead of
            // "Second".
            Save(PolicyForm("Second"));
            var id = IdOf("First");
            var form = PolicyForm("First renamed");
            // Sending the existing Id turns the save into an update of that policy rather than a
            // new one.
            form["Id"] = id.ToString();
            form["WebsitesPanel.IncludedSites"] = "*chat.example";

            Save(form);

            var rules = new RemoteRulesSettingsService().GetRulesInfo().ToList();
            // The name changes, while the order and the Id stay the same.
            Assert.Equal(new[] { "First renamed", "Second" }, rules.Select(r => r.Name));
            Assert.Equal(id, rules[0].ID);
            Assert.Equal(new[] { "*chat.example" }, Edit(id).WebsitesPanel.IncludedSites);
        }

        [Fact]
        public void RemoteSaveTakesEachConverterOnlyForItsRuleType()
        {
            // A form without the activity logging panel: the default-policy converter needs it.
            var form = PolicyForm("No logging panel");
            // The form has no activity logging panel. Saving it must still succeed, which shows
            // that the regular-policy save does not use the default-policy converter that needs
            // that panel.
            form.Remove("ActivityLoggingPanel.IsEnabled");
            var defaultId = Guid.NewGuid();
            // The default policy is created through the service so the default form can refer to
            // an existing Id.
            new RemoteRulesSettingsService().AddOrUpdateUnifiedPolicy(new UnifiedPolicySettings { ID = defaultId, Name = "Default", RuleType = Services.Models.RuleType.Default, Enabled = true });
            var defaultForm = PolicyForm("Default");
            defaultForm["Id"] = defaultId.ToString();
            defaultForm["RuleType"] = "Default";

            Assert.IsType<JsonResult>(Save(form));
            Assert.IsType<JsonResult>(Save(defaultForm));

            Assert.Equal(new[] { "*games.example" }, Edit(IdOf("No logging panel")).WebsitesPanel.IncludedSites);
            var stored = new RemoteRulesSettingsService().GetUnifiedPolicy(defaultId);
            // The default form also sent "*games.example", but the stored default keeps no
            // included sites and has logging enabled, so only the default converter was applied to
            // it.
            Assert.Null(stored.IncludedSites);
            Assert.True(stored.ActivityLogging.IsEnabled);
        }

        [Fact]
        public void RemotePolicyWithoutPanelOrWithARemoteNameTakenIsRefused()
        {
            Save(PolicyForm("Laptops"));
            new FilterRuleSettingsService().AddOrUpdateUnifiedPolicy(new UnifiedPolicySettings { ID = Guid.NewGuid(), Name = "Office", Enabled = true });
            // No RuleType and no panel entries beyond the action.
            var noPanel = new NameValueCollection { { "Id", Guid.Empty.ToString() }, { "PolicyName", "Nothing" }, { "ActionPanel.Action", "Block" } };

            var empty = (PartialViewResult)Save(noPanel);
            // Differs from the saved "Laptops" only in case and is still refused, so the duplicate
            // check ignores case.
            var taken = (PartialViewResult)Save(PolicyForm("laptops"));
            // "Office" exists only as a local policy, so the remote save accepts it: names are
            // checked only among remote policies.
            var localName = Save(PolicyForm("Office"));

            Assert.Equal("PolicySettings/EditPolicy", empty.ViewName);
            Assert.Equal("You must configure at least one Panel.", empty.ViewData.ModelState["ComponentPanelModelError"].Errors.Single().ErrorMessage);
            // The model-level entry exists, since indexing a missing key would give null here, but
            // it holds no errors. The refusal is reported only on the panel key.
            Assert.Empty(empty.ViewData.ModelState[string.Empty].Errors);
            // The same ModelState object is handed on through TempData under "PrevModelState".
            Assert.Same(empty.ViewData.ModelState, empty.TempData["PrevModelState"]);
            Assert.Equal(Res("DuplicatePolicyNameWarning"), taken.ViewData.ModelState["PolicyName"].Errors.Single().ErrorMessage);
            Assert.IsType<JsonResult>(localName);
            // The case-only duplicate was not stored, and "Office" now sits beside "Laptops" in
            // the remote list.
            Assert.Equal(new[] { "Laptops", "Office" }, new RemoteRulesSettingsService().GetRulesInfo().Select(p => p.Name));
        }

        [Fact]
        public void RemotePolicyListEnablesDisablesReordersAndDeletesButNotTheDefaultPolicy()
        {
            var defaultId = Guid.NewGuid();
            new RemoteRulesSettingsService().AddOrUpdateUnifiedPolicy(new UnifiedPolicySettings { ID = defaultId, Name = "Default", RuleType = Services.Models.RuleType.Default, Enabled = true });
            Save(PolicyForm("A"));
            Save(PolicyForm("B"));
            new FilterRuleSettingsService().AddOrUpdateUnifiedPolicy(new UnifiedPolicySettings { ID = Guid.NewGuid(), Name = "Local", Enabled = true });
            var controller = Controller<RemotePolicySettingsController>("RemotePolicySettings", "Index");

            // Disables "A" and asks the same for the default policy, which the sidebar later still
            // shows as enabled.
            controller.UpdatePolicyStatus(IdOf("A"), false);
            controller.UpdatePolicyStatus(defaultId, false);
            // After this order and B's deletion, the list is A then Default.
            controller.ReorderPolicies(new List<Guid> { IdOf("B"), IdOf("A"), defaultId });
            // Deleting the default policy reports false and leaves it in place, while deleting B
            // reports true.
            Assert.Equal(false, controller.DeletePolicy(defaultId).Data);
            Assert.Equal(true, controller.DeletePolicy(IdOf("B")).Data);

            var config = (PolicySettingsConfig)((ViewResult)controller.Index()).Model;
            Assert.True(config.IsRemote);
            Assert.False(config.IsPoliciesListEmpty);
            var sideBar = (SideBar)((PartialViewResult)controller.SideBar(null)).Model;
            Assert.True(sideBar.IsForRemotePolicy);
            Assert.Equal(new[] { "A", "Default" }, sideBar.ListOfPolicies.Select(p => p.PolicyName));
            Assert.Equal(new[] { false, true }, sideBar.ListOfPolicies.Select(p => p.IsEnabled));
            var grid = (JsonGridResult<List<PolicySummary>>)controller.GetPoliciesSummary().Data;
            Assert.Equal(new[] { "A", "Default" }, grid.Data.Select(p => p.Name));
            // One included site in A's form counts as one website block.
            Assert.Equal(1, grid.Data[0].Blocks.Websites);
            // This controller's summary partial gets the boolean true as its model.
            Assert.Equal(true, ((PartialViewResult)controller.PolicySummary()).Model);
        }

        [Fact]
        public void QuickRemotePolicyOpensTheRemoteEditorWithTheLinkedSiteAndUser()
        {
            // Guid.Empty as PolicyID means no stored policy. The URL, user and action seed a new
            // policy.
            var filter = new PolicyQuickFilter { PolicyID = Guid.Empty.ToString(), URL = "https://www.games.example/play", UserName = "LANDETRO\\auditor", PolicyAction = FilterAction.Allow };

            var page = (PolicySettingsConfig)((ViewResult)Controller<RemotePolicySettingsController>("RemotePolicySettings", "QuickPolicyEdit").QuickPolicyEdit(filter)).Model;
            var form = (UnifiedPolicySettingsViewModel)((PartialViewResult)Controller<RemotePolicySettingsController>("RemotePolicySettings", "EditPolicy").EditPolicy(filter)).Model;

            Assert.True(page.IsRemote);
            // Only the start is compared, because the URL carries more query values after
            // PolicyID.
            Assert.StartsWith("/Manage/RemotePolicySettings/EditPolicy?PolicyID=" + Guid.Empty, page.EditUrl);
            Assert.True(form.IsRemote);
            // The editor's action is AtionDeny for a quick filter whose action is Allow.
            Assert.Equal(FilterAction.AtionDeny, form.ActionPanel.Action);
            Assert.Equal(new[] { "*games.example/play" }, form.WebsitesPanel.IncludedSites);
            Assert.Equal(new[] { "LANDETRO\\auditor" }, form.UsersPanel.IncludedADUsers);
        }

        [Fact]
        public void RemoteCloneOpensTheSourceUnderANewNameAndSavesAsANewPolicy()
        {
            Save(PolicyForm("Laptops"));
            var source = IdOf("Laptops");

            var result = (PartialViewResult)Controller<RemotePolicySettingsController>("RemotePolicySettings", "ClonePolicy").ClonePolicy(source);
            var clone = (UnifiedPolicySettingsViewModel)result.Model;
            // Saves a fresh form under the clone's suggested name, which is what a user keeping
            // that name would post.
            Save(PolicyForm(clone.PolicyName));

            // An empty Id makes the next save create a new policy instead of overwriting the
            // source.
            Assert.Equal(Guid.Empty, clone.Id);
            Assert.True(clone.IsRemote);
            Assert.True(result.ViewBag.IsClonedPolicy);
            // The suggested name is the PolicyCloneFor resource formatted with the source's name.
            Assert.Equal(string.Format(Res("PolicyCloneFor"), "Laptops"), clone.PolicyName);
            Assert.Equal(new[] { "*games.example" }, clone.WebsitesPanel.IncludedSites);
            // The source is unchanged, and the clone is added after it.
            Assert.Equal(new[] { "Laptops", clone.PolicyName }, new RemoteRulesSettingsService().GetRulesInfo().Select(p => p.Name));
        }

        [Fact]
        public void RemoteDevicesPageShowsTheInstallIdAndItsTabs()
        {
            // The page must show exactly the value stored under "ID".
            WithRegistryValue("ID", "5f1c2e0a-9d7b-4c1e-8a8e-2b6f0c3d4e5f", () =>
            {
                var controller = Controller<RemoteDevicesController>("RemoteDevices", "Index");

                var page = (ViewResult)controller.Index();

                Assert.Equal("5f1c2e0a-9d7b-4c1e-8a8e-2b6f0c3d4e5f", page.ViewBag.ServerID);
                // With only "ID" set in this test, the page is not in evaluation mode.
                Assert.False(page.ViewBag.IsEvaluation);
                Assert.IsType<PartialViewResult>(controller.Agents());
                Assert.IsType<PartialViewResult>(controller.Relay());
            });
        }

        [Fact]
        public void InstallersDownloadFromTheInstallationFolderOr404()
        {
            // The folder path ends with a separator and is written to the registry in this form as
            // "Path".
            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "install") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(Path.Combine(folder, "Agent"));
            Directory.CreateDirectory(Path.Combine(folder, "Relay"));
            File.WriteAllText(Path.Combine(folder, "Agent", "LANDETROWebMonitorAgent_x86.msi"), "placeholder x86");
            File.WriteAllText(Path.Combine(folder, "Agent", "LANDETROWebMonitorAgent_x64.msi"), "placeholder x64");
            // The relay installer is removed so the first GetRelay finds nothing. File.Delete does
            // not fail when the file is already absent.
            File.Delete(Path.Combine(folder, "Relay", "LANDETROWebMonitorRelay.msi"));

            WithRegistryValue("Path", folder, () =>
            {
                var context = new UrlContext();
                // All three downloads go through this one context so their headers can be read
                // together at the end.
                var controller = Controller<RemoteDevicesController>("RemoteDevices", "Getx64Agent", context);

                var x86 = (FilePathResult)controller.Getx86Agent();
                var x64 = (FilePathResult)controller.Getx64Agent();
                // A missing installer raises an HttpException carrying 404 instead of returning a
                // result.
                var missing = Assert.Throws<HttpException>(() => controller.GetRelay());
                File.WriteAllText(Path.Combine(folder, "Relay", "LANDETROWebMonitorRelay.msi"), "placeholder relay");
                var relay = (FilePathResult)controller.GetRelay();

                // Each file holds different text, so reading back through FileName proves that
                // every result points at the right installer.
                Assert.Equal("placeholder x86", File.ReadAllText(x86.FileName));
                Assert.Equal("placeholder x64", File.ReadAllText(x64.FileName));
                Assert.Equal("placeholder relay", File.ReadAllText(relay.FileName));
                Assert.Equal("application/x-msdownload", relay.ContentType);
                Assert.Equal(404, missing.GetHttpCode());
                // Exactly three headers in call order: the failed relay call added none, and the
                // later relay download added its own.
                Assert.Equal(new[]
                {
                    "attachment; filename=\"LANDETROWebMonitorAgent_x86.msi\"",
                    "attachment; filename=\"LANDETROWebMonitorAgent_x64.msi\"",
                    "attachment; filename=\"LANDETROWebMonitorRelay.msi\""
                }, ((UrlResponse)context.Response).AddedHeaders.GetValues("content-disposition"));
            });
        }
    }
}
