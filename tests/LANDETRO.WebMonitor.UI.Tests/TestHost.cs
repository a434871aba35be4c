using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.SessionState;
using LANDETRO.WebMonitor.UI.App_Start;
using Ninject;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LANDETRO.WebMonitor.UI.Tests
{
    /// <summary>
    /// What the tests share: a fresh database and directory file, the program's own container,
    /// and a request context for controllers and filters.
    /// </summary>
    public static class TestHost
    {
        public const string AdminSid = "S-1-5-21-1-2-3-500";
        public const string AuditorSid = "S-1-5-21-1-2-3-1104";
        public const string AuditorsGroupSid = "S-1-5-21-1-2-3-1200";

        /// <summary>The repository's src folder (the web application's root).</summary>
        public static string WebRoot
        {
            get
            {
                var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                while (!File.Exists(Path.Combine(dir.FullName, "src", "Web.sitemap")))
                {
                    dir = dir.Parent;
                }
                return Path.Combine(dir.FullName, "src") + Path.DirectorySeparatorChar;
            }
        }

        /// <summary>
        /// Deletes the database and writes the directory file that the tests use; sets the
        /// scanning folder as the installer does when no start has set it yet.
        /// </summary>
        public static void Reset()
        {
            // The sign-in stand-in reads its account before any System.Web call turns the
            // process's configuration into ASP.NET's, which has no such setting outside a host.
            Stubs.Servers.WindowsSignIn.Identity.ToString();
            using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\LANDETRO\WebMonitor"))
            {
                if (key.GetValue("ScanningDirectory") == null)
                {
                    key.SetValue("ScanningDirectory", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "scanning") + Path.DirectorySeparatorChar);
                }
            }
            string appData = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data");
            Directory.CreateDirectory(appData);
            File.Delete(Path.Combine(appData, "WebMonitor.db"));
            File.WriteAllText(Path.Combine(appData, "Directory.xml"),
                "<directory>" +
                "<user name='LANDETRO\\administrator' sid='" + AdminSid + "' email='administrator@landetro.example' />" +
                "<user name='LANDETRO\\auditor' sid='" + AuditorSid + "' email='auditor@landetro.example' />" +
                "<group name='LANDETRO\\Auditors' sid='" + AuditorsGroupSid + "'><member>LANDETRO\\auditor</member></group>" +
                "</directory>");
        }

        /// <summary>The container exactly as NinjectMVC3 builds it for the running program.</summary>
        public static IKernel CreateKernel()
        {
            return (IKernel)typeof(NinjectMVC3).GetMethod("CreateKernel", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        }

        /// <summary>A controller made by the container, in a request for the given route values.</summary>
        public static T Controller<T>(string area, string controller, string action, FakeHttpContext context = null) where T : Controller
        {
            var instance = CreateKernel().Get<T>();
            instance.ControllerContext = new ControllerContext(Request(area, controller, action, context), instance);
            return instance;
        }

        public static RequestContext Request(string area, string controller, string action, FakeHttpContext context = null)
        {
            var routeData = new RouteData();
            routeData.Values["controller"] = controller;
            routeData.Values["action"] = action;
            if (area != null)
            {
                routeData.DataTokens["area"] = area;
            }
            var requestContext = new RequestContext(context ?? new FakeHttpContext(), routeData);
            ((FakeHttpRequest)requestContext.HttpContext.Request).Context = requestContext;
            return requestContext;
        }

        /// <summary>
        /// AutoMapper with the program's maps (Global.asax InitMapper), made anew: AutoMapper 8 takes
        /// one Initialize per configuration, so it is reset first.
        /// </summary>
        public static void InitMapper()
        {
            AutoMapper.Mapper.Reset();
            typeof(MvcApplication).GetMethod("InitMapper", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new MvcApplication(), null);
        }

        /// <summary>
        /// The action parameter of type T bound and validated from the posted form, as MVC does,
        /// into the controller's ModelState.
        /// </summary>
        public static T Bind<T>(Controller controller, string parameterName, NameValueCollection form)
        {
            var context = new ModelBindingContext
            {
                ModelMetadata = ModelMetadataProviders.Current.GetMetadataForType(null, typeof(T)),
                ModelName = parameterName,
                FallbackToEmptyPrefix = true,
                ModelState = controller.ModelState,
                ValueProvider = new NameValueCollectionValueProvider(form, System.Globalization.CultureInfo.InvariantCulture)
            };
            return (T)ModelBinders.Binders.GetBinder(typeof(T)).BindModel(controller.ControllerContext, context);
        }
    }

    public class FakeHttpContext : HttpContextBase
    {
        private readonly FakeHttpRequest request = new FakeHttpRequest();
        private readonly FakeHttpResponse response = new FakeHttpResponse();
        private readonly FakeSession session = new FakeSession();
        private readonly FakeApplication application = new FakeApplication();
        private readonly Dictionary<object, object> items = new Dictionary<object, object>();

        public override HttpRequestBase Request { get { return request; } }
        public override HttpResponseBase Response { get { return response; } }
        public override HttpSessionStateBase Session { get { return session; } }
        public override HttpApplicationStateBase Application { get { return application; } }
        public override System.Collections.IDictionary Items { get { return items; } }
    }

    public class FakeHttpRequest : HttpRequestBase
    {
        private readonly NameValueCollection headers = new NameValueCollection();
        public RequestContext Context { get; set; }
        public override NameValueCollection Headers { get { return headers; } }
        public override NameValueCollection ServerVariables { get { return new NameValueCollection(); } }
        public override NameValueCollection Form { get { return new NameValueCollection(); } }
        public override NameValueCollection QueryString { get { return new NameValueCollection(); } }
        public override string this[string key] { get { return headers[key]; } }
        public override string UserHostAddress { get { return "127.0.0.1"; } }
        public override string HttpMethod { get { return "GET"; } }
        public override string PhysicalApplicationPath { get { return TestHost.WebRoot; } }
        public override string AppRelativeCurrentExecutionFilePath { get { return "~/"; } }
        public override string PathInfo { get { return string.Empty; } }
        public override RequestContext RequestContext { get { return Context; } }
    }

    public class FakeHttpResponse : HttpResponseBase
    {
        public readonly StringWriter Body = new StringWriter();
        public override TextWriter Output { get { return Body; } }
        public override int StatusCode { get; set; }
        public override string ContentType { get; set; }
        public override void Write(string s) { Body.Write(s); }
    }

    public class FakeSession : HttpSessionStateBase
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public override object this[string name]
        {
            get { object value; return values.TryGetValue(name, out value) ? value : null; }
            set { values[name] = value; }
        }
    }

    public class FakeApplication : HttpApplicationStateBase
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public override object this[string name]
        {
            get { object value; return values.TryGetValue(name, out value) ? value : null; }
            set { values[name] = value; }
        }
    }

    /// <summary>A request whose response takes (and ignores) cache settings.</summary>
    public class CachingHttpContext : FakeHttpContext
    {
        private readonly CachingHttpResponse response = new CachingHttpResponse();
        public override HttpResponseBase Response { get { return response; } }
    }

    public class CachingHttpResponse : FakeHttpResponse
    {
        private readonly HttpCachePolicyBase cache = new IgnoredCachePolicy();
        public override HttpCachePolicyBase Cache { get { return cache; } }
    }

    public class IgnoredCachePolicy : HttpCachePolicyBase
    {
        public override void SetNoStore() { }
    }
}

namespace LANDETRO.WebMonitor.UI.Tests
{
    /// <summary>
    /// A request context whose response takes cache settings, for actions that call
    /// Response.Cache.SetNoStore().
    /// </summary>
    public class NoStoreHttpContext : FakeHttpContext
    {
        private readonly NoStoreHttpResponse response = new NoStoreHttpResponse();
        public override HttpResponseBase Response { get { return response; } }
    }

    public class NoStoreHttpResponse : FakeHttpResponse
    {
        private readonly NoStoreCachePolicy cache = new NoStoreCachePolicy();
        public override HttpCachePolicyBase Cache { get { return cache; } }
    }

    public class NoStoreCachePolicy : HttpCachePolicyBase
    {
        public bool NoStore { get; private set; }
        public override void SetNoStore() { NoStore = true; }
    }
}
