/*
 * Tests the application's frame without a browser, in two classes. FrameTests builds controllers,
 * filters and route tables in process through TestHost and calls them directly. SiteTests sends
 * whole requests through PageHost.Site, so that the handlers in the request pipeline answer them.
 * StoreRule writes an authorization rule row, serialized as XML, which the rights checks in the
 * menu, the home redirect and the authorize filter read back. HomeTests also calls StoreRule. The
 * error-page and script-string tests capture their output through a recording view engine and a
 * separate application domain.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using LANDETRO.WebMonitor.UI.Controllers;
using LANDETRO.WebMonitor.UI.Infrastructure;
using LANDETRO.WebMonitor.UI.Models;
using LANDETRO.WebMonitor.UI.Services.Dal;
using Ninject;
using Stubs.Servers;
using Xunit;
using DashboardRedirect = LANDETRO.WebMonitor.UI.Areas.Dashboard.Controllers.RedirectController;
using OptionsController = LANDETRO.WebMonitor.UI.Areas.Settings.Controllers.OptionsController;

namespace LANDETRO.WebMonitor.UI.Tests
{
    /// <summary>
    /// The program's frame: entry redirect, menu, licence banner, help, block-page requests,
    /// error pages, script strings and the licence and rights gates.
    /// </summary>
    public class FrameTests
    {
        /// <summary>
        /// xUnit creates a new instance for every test method, so each test starts from the state
        /// TestHost.Reset leaves, including the database rows that StoreRule and other tests add.
        /// </summary>
        public FrameTests()
        {
            TestHost.Reset();
        }

        [Fact]
        public void RootGoesToTheDashboardRedirectWhichSendsToTheOverview()
        {
            var routes = new RouteCollection();
            MvcApplication.RegisterRoutes(routes);
            var context = new FakeHttpContext();

            // Single fails the test unless exactly one registered route matches the request
            // FakeHttpContext describes. GetRouteData is then called again on that route to read
            // its values.
            var route = (Route)routes.Cast<RouteBase>().Single(r => r.GetRouteData(context) != null);
            var data = route.GetRouteData(context);

            Assert.Equal("Redirect", data.Values["controller"]);
            // The Namespaces token limits controller lookup to the dashboard's namespace, so a
            // RedirectController in another area, such as the Home area's, is not picked.
            Assert.Equal(new[] { typeof(DashboardRedirect).Namespace }, (string[])route.DataTokens["Namespaces"]);
            // The controller is created without any context; Index is expected to need none to
            // build a permanent, 301-style redirect.
            var result = (RedirectToRouteResult)new DashboardRedirect().Index();
            Assert.True(result.Permanent);
            Assert.Equal("Overview", result.RouteValues["controller"]);
            Assert.Equal("Dashboard", result.RouteValues["area"]);
        }

        [Fact]
        public void MenuHidesTheItemsTheViewerMayNotSee()
        {
            // The first menu is built before any rule is stored. The second is built after a rule
            // that grants the admin SID only ViewReports, so the two lists can be compared.
            var everything = (PartialViewResult)TestHost.Controller<MenuController>(null, "Help", "Index").Index();
            StoreRule(new Services.Models.AuthorizationAccess { ViewReports = true }, TestHost.AdminSid);
            var reportsOnly = (PartialViewResult)TestHost.Controller<MenuController>(null, "Help", "Index").Index();

            // Each item is reduced to its Area, so the assertions compare areas only.
            var all = ((MenuItemModel[])((System.Collections.Generic.IEnumerable<MenuItemModel>)everything.Model).ToArray()).Select(m => m.Area).ToList();
            var shown = ((System.Collections.Generic.IEnumerable<MenuItemModel>)reportsOnly.Model).Select(m => m.Area).ToList();
            Assert.Contains("Dashboard", all);
            Assert.Contains("Settings", all);
            Assert.DoesNotContain("Dashboard", shown);
            Assert.DoesNotContain("Settings", shown);
            Assert.Contains("Reports", shown);
        }

        [Fact]
        public void BannerShowsTheEvaluationOncePerSessionAndBuyNowCallsHome()
        {
            var context = new FakeHttpContext();
            // Both calls share one FakeHttpContext, so the session carries over between the two
            // controller instances. The second Index returns something other than a
            // PartialViewResult, which the as cast turns into null.
            var first = TestHost.Controller<NagwareController>(null, "Nagware", "Index", context).Index() as PartialViewResult;
            var second = TestHost.Controller<NagwareController>(null, "Nagware", "Index", context).Index() as PartialViewResult;
            // BuyClicks is a static counter on the stub server. It is read first, so the test
            // checks an increase of one whatever earlier tests have clicked.
            int clicks = PurchaseServer.BuyClicks;
            TestHost.Controller<NagwareController>(null, "Nagware", "BuyNow", context).BuyNow();

            Assert.IsType<NagwareViewModel>(first.Model);
            Assert.Null(second);
            Assert.Equal(clicks + 1, PurchaseServer.BuyClicks);
        }

        [Fact]
        public void HelpShowsTheStandaloneEditionsHelp()
        {
            var result = (ViewResult)TestHost.Controller<HelpController>(null, "Help", "Index").Index();

            // The help page's model is a plain boolean, expected to be true here.
            Assert.Equal(true, result.Model);
        }

        [Fact]
        public void StaticPagesAnswerWithTheirViews()
        {
            // These controllers are created with no HTTP context, so their Index actions are
            // expected to run without one.
            Assert.IsType<ViewResult>(new BrowserNotCompatibleController().Index());
            Assert.Equal("NoScript", ((PartialViewResult)new NoScriptController().Index()).ViewName);
            Assert.Equal(string.Empty, ((ContentResult)new WebSiteStatusController().Index()).Content);
            Assert.IsType<ViewResult>(new ErrorController().Index_404());
        }

        [Fact]
        public void ApprovalRequestIsAcknowledged()
        {
            // The action returns a JsonResult whose Data is a ResponceJson<string>, which carries
            // the acknowledgement message.
            var result = new ApprovalRequestController().Index("http://blocked.example/", "Block all", "x@y.example");

            Assert.Equal("The URL approval request was succesfully sent.", ((ResponceJson<string>)result.Data).Message);
        }

        [Fact]
        public void ActionErrorsShowTheErrorPageWithTheRootCause()
        {
            var controller = TestHost.Controller<HelpController>(null, "Help", "Index");
            // The IOException sits inside the outer exception. The assertions expect the error
            // page's WebMonitorException to wrap that innermost exception, not the outer one.
            var context = new ExceptionContext(controller.ControllerContext, new InvalidOperationException("outer", new IOException("disk")));
            var viewEngine = new RecordingViewEngine();
            // Inserted at index 0 so it is asked before the real engines. Its FindView always
            // succeeds, so rendering the error view reaches its Render method and records the
            // model.
            ViewEngines.Engines.Insert(0, viewEngine);
            try
            {
                // OnException is protected on Infrastructure.ControllerBase, so it is invoked
                // through reflection with the built ExceptionContext.
                typeof(Infrastructure.ControllerBase).GetMethod("OnException", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(controller, new object[] { context });
            }
            finally
            {
                // ViewEngines.Engines is a process-wide static collection. The recorder is removed
                // in finally so that later tests render with the real engines even if the call
                // throws.
                ViewEngines.Engines.Remove(viewEngine);
            }

            Assert.True(context.ExceptionHandled);
            Assert.Equal("Error", viewEngine.LastViewName);
            Assert.IsType<IOException>(((WebMonitorException)viewEngine.LastModel).InnerException);
        }

        [Fact]
        public void ScriptStringsAreWrittenForTheCurrentCulture()
        {
            // A System.Web.HttpContext turns the process's configuration into ASP.NET's, so the
            // handler runs in an application domain of its own.
            var domain = AppDomain.CreateDomain("script-strings", null, AppDomain.CurrentDomain.SetupInformation);
            // The domain is unloaded in finally, so the ASP.NET configuration it loaded does not
            // outlive the test.
            try
            {
                // ScriptStringsRunner derives from MarshalByRefObject, so this returns a proxy.
                // Run executes inside the new domain, and only its string result crosses back.
                var runner = (ScriptStringsRunner)domain.CreateInstanceAndUnwrap(typeof(ScriptStringsRunner).Assembly.FullName, typeof(ScriptStringsRunner).FullName);
                string output = runner.Run();

                // The output is the response content type, a newline, and then the written script
                // body.
                Assert.StartsWith("application/x-javascript\n", output);
                Assert.Contains("Globalize.addCultureInfo( \"", output);
                Assert.EndsWith("}});", output);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        public class ScriptStringsRunner : MarshalByRefObject
        {
            public string Run()
            {
                var output = new StringWriter();
                // SimpleWorkerRequest maps the virtual root "/" to TestHost.WebRoot, requests
                // ScriptResources.axd with an empty query string, and writes the response into the
                // StringWriter.
                var context = new HttpContext(new System.Web.Hosting.SimpleWorkerRequest("/", TestHost.WebRoot, "ScriptResources.axd", string.Empty, output));
                new JsonResourcesHandler().ProcessRequest(context);
                // The response is buffered. Flushing pushes the body into the StringWriter before
                // it is read.
                context.Response.Flush();
                return context.Response.ContentType + "\n" + output;
            }
        }

        [Fact]
        public void SettingsAreaButLicensingShowsTheRestrictedPageWithoutAKey()
        {
            // Both contexts wrap an OptionsController. Only the controller name in the route data
            // differs, and that name is what the attribute has to judge.
            var options = Executing("Settings", "Options");
            var licensing = Executing("Settings", "Licensing");

            new RestrictedAttribute().OnActionExecuting(options);
            new RestrictedAttribute().OnActionExecuting(licensing);

            var restricted = (ViewResult)options.Result;
            Assert.Equal("Restricted", restricted.ViewName);
            // The expected title is read from the App_GlobalResources resource, so the check holds
            // for whichever culture the test runs under.
            Assert.Equal(new System.Resources.ResourceManager("Resources.Resources", System.Reflection.Assembly.Load("App_GlobalResources")).GetString("NagwareLicenseKeyRequired"),
                         (string)restricted.ViewBag.ViewTitle);
            // A null Result leaves the action free to run, so the Licensing pages stay reachable
            // without a key.
            Assert.Null(licensing.Result);
            // Confirms the precondition: no active licence is installed.
            Assert.False(new Services.LicensingService().GetLicenseInformation().Status == Services.Models.LicensingStatus.Active);
        }

        [Fact]
        public void AreaControllersAreNotReachedWithoutTheirArea()
        {
            var routes = new RouteCollection();
            MvcApplication.RegisterRoutes(routes);
            var route = (Route)routes["Default0"];

            Assert.Equal(new[] { typeof(HelpController).Namespace }, (string[])route.DataTokens["Namespaces"]);
            // With fallback off, MVC will not search other namespaces when the listed one has no
            // match. A controller that exists only in an area therefore cannot be reached through
            // this route.
            Assert.Equal(false, route.DataTokens["UseNamespaceFallback"]);
        }

        [Fact]
        public void ViewerWithoutRightsGetsTheNotAuthorizedPage()
        {
            // The rule grants only ViewQuotas, which gives no right to the help page.
            StoreRule(new Services.Models.AuthorizationAccess { ViewQuotas = true }, TestHost.AdminSid);
            var controller = TestHost.Controller<HelpController>(null, "Help", "Index");
            // The filter is resolved from the Ninject kernel, so its constructor dependencies are
            // injected.
            var filter = TestHost.CreateKernel().Get<ViewHelpAuthorizeAttribute>();
            var context = new AuthorizationContext(controller.ControllerContext, new ReflectedControllerDescriptor(typeof(HelpController)).FindAction(controller.ControllerContext, "Index"));

            filter.OnAuthorization(context);

            Assert.Equal("NotAuthorized", ((ViewResult)context.Result).ViewName);
        }

        [Fact]
        public void ViewHelpersEncodeTheSearchTextOfACopy()
        {
            var filter = new SearchFilter { SearchText = "a b&c" };

            // The result is expected to be a new filter whose text is URL-encoded: the space
            // becomes "+" and "&" becomes "%26". The original filter keeps its text.
            var encoded = new Helpers.General(null).EncodeSearchText(filter);

            Assert.Equal("a+b%26c", encoded.SearchText);
            Assert.Equal("a b&c", filter.SearchText);
        }

        /// <summary>
        /// Has only the property EncodeSearchText is given to encode.
        /// </summary>
        public class SearchFilter
        {
            public string SearchText { get; set; }
        }

        /// <summary>
        /// Builds an enabled rule that applies to the given SID and stores it with a fresh Guid, so
        /// repeated calls never collide. The whole rule goes into Data as the XML that
        /// SettingsStore.ToXml produces, and Enabled is written as the literal 1.
        /// </summary>
        internal static void StoreRule(Services.Models.AuthorizationAccess access, string sid)
        {
            var rule = new Services.Models.AuthorizationRuleSettings
            {
                Id = Guid.NewGuid(),
                Name = "rule",
                Enabled = true,
                ApplyTo = new[] { new Services.Models.WindowsAccount { Sid = sid } },
                AuthorizationAccess = access
            };
            Database.Execute("INSERT INTO AuthorizationRules (Id, Name, Enabled, Data) VALUES (@p0, @p1, 1, @p2)",
                             rule.Id.ToString(), rule.Name, SettingsStore.ToXml(rule));
        }

        /// <summary>
        /// Builds a filter context around an OptionsController routed to the given area and
        /// controller, with an empty parameter set, as RestrictedAttribute would see it before an
        /// action.
        /// </summary>
        private static ActionExecutingContext Executing(string area, string controller)
        {
            var instance = TestHost.Controller<OptionsController>(area, controller, "Index");
            return new ActionExecutingContext { Controller = instance, HttpContext = instance.HttpContext, RouteData = instance.RouteData, ActionParameters = new System.Collections.Generic.Dictionary<string, object>() };
        }

        /// <summary>
        /// Acts as both engine and view. FindPartialView goes through FindView, so partial and full
        /// lookups both record the view name, and Render records the model without writing output.
        /// </summary>
        private class RecordingViewEngine : IViewEngine, IView
        {
            public string LastViewName;
            public object LastModel;

            public ViewEngineResult FindPartialView(ControllerContext controllerContext, string partialViewName, bool useCache)
            {
                return FindView(controllerContext, partialViewName, null, useCache);
            }

            public ViewEngineResult FindView(ControllerContext controllerContext, string viewName, string masterName, bool useCache)
            {
                LastViewName = viewName;
                return new ViewEngineResult(this, this);
            }

            public void ReleaseView(ControllerContext controllerContext, IView view)
            {
            }

            public void Render(ViewContext viewContext, System.IO.TextWriter writer)
            {
                LastModel = viewContext.ViewData.Model;
            }
        }
    }
}

namespace LANDETRO.WebMonitor.UI.Tests
{
    /// <summary>
    /// The requests the gateway's block pages send, answered in Application_BeginRequest, and the
    /// 404 page of Application_Error, through the whole pipeline as the host runs it.
    /// </summary>
    public class SiteTests
    {
        [Fact]
        public void BreacherEmailLookupAnswersTheDirectorysAddressAndNoneForAnAddress()
        {
            const string lookup = "/23796cc6-c331-401d-8a27-146dad5d194f/lookup";

            Assert.Equal("{\"item\":\"administrator@landetro.example\"}", PageHost.Site.Send("POST", lookup, "{\"BreachedUser\":\"LANDETRO\\\\administrator\"}", contentType: "application/json"));
            Assert.Equal("{\"item\":\"\"}", PageHost.Site.Send("POST", lookup, "{\"BreachedUser\":\"10.0.0.1\"}", contentType: "application/json"));
        }

        [Fact]
        public void AccessApprovalRequestIsAcknowledged()
        {
            Assert.Equal("The URL approval request was succesfully send.", PageHost.Site.Send("POST", "/9a5ad141-5482-4dda-b2ea-1684d05bba5e/approve", "url=x"));
        }

        [Fact]
        public void ScannedDownloadsAreServedFromTheScanningFolder()
        {
            // The test writes into whatever folder the ScanningDirectory registry value names,
            // creating the folder if it does not exist.
            string scanning = (string)Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\LANDETRO\WebMonitor").GetValue("ScanningDirectory");
            Directory.CreateDirectory(scanning);
            File.WriteAllText(Path.Combine(scanning, "inline.bin"), "scanned inline");
            File.WriteAllText(Path.Combine(scanning, "cached.bin"), "scanned and cached");
            // A field-name prefix that the cached-download form puts before each of its fields.
            const string cache = "12031974-DAFA-FADA-DAFA-123456789001GateWayXWM4X1";

            // The first request uses the inline form, with a url field and Cache=N. The second
            // uses the cached form, with the file name, content type and disposition fields.
            Assert.Equal("scanned inline", PageHost.Site.Send("POST", "/download", "GateWayXWM4X1url=inline.binXMysM0&GateWayXWM4X1Cache=N"));
            Assert.Equal("scanned and cached", PageHost.Site.Send("POST", "/download",
                cache + "CachedFileName=cached.bin&" + cache + "ContentType=text/plain&" + cache + "ContentDisposition=attachment"));

            // An expired download is told so, without the request's variables or the folder's path.
            string expired = PageHost.Site.Send("POST", "/download", "GateWayXWM4X1url=gone.binXMysM0&GateWayXWM4X1Cache=N")
                + PageHost.Site.Send("POST", "/download", cache + "CachedFileName=gone.bin&" + cache + "ContentType=text/plain");
            // Both expired answers are joined into one string. StartsWith checks only the first
            // answer, while the DoesNotContain checks cover both.
            Assert.StartsWith("Wrong or expired post request.", expired);
            Assert.DoesNotContain("REQUEST_METHOD", expired);
            Assert.DoesNotContain(scanning, expired);
        }

        [Fact]
        public void UnknownAddressAnswersTheNotFoundPage()
        {
            // An unknown controller is expected to reach the not-found page that Application_Error
            // serves.
            Assert.Contains("<h2>Page not found</h2>", PageHost.Site.Send("GET", "/NoSuchController/Index"));
        }
    }
}
