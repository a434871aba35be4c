using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.Hosting;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.SessionState;
using Ninject.Web.Mvc;

namespace LANDETRO.WebMonitor.UI.Tests
{
    /// <summary>
    /// The web application in an ASP.NET application domain of its own, over src/, so that its
    /// Razor views are compiled and rendered as the host does. A request runs the MVC handler with
    /// the program's routes, areas and container; as in the other tests, the global filters (the
    /// licence gate among them) are not registered: the test stands where MVC does after them.
    /// </summary>
    public class PageHost : MarshalByRefObject
    {
        private static PageHost instance;
        private readonly Dictionary<string, string> cookies = new Dictionary<string, string>();

        public static PageHost Instance
        {
            get
            {
                if (instance == null)
                {
                    // The application domain loads this class from the application's bin folder;
                    // the copy is removed once loaded, so that the host never finds it there.
                    string assembly = typeof(PageHost).Assembly.Location;
                    string copy = Path.Combine(TestHost.WebRoot, "bin", Path.GetFileName(assembly));
                    File.Copy(assembly, copy, true);
                    instance = (PageHost)ApplicationHost.CreateApplicationHost(typeof(PageHost), "/", TestHost.WebRoot);
                    File.Delete(copy);
                    instance.Start(AppDomain.CurrentDomain.BaseDirectory);
                }
                return instance;
            }
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        private void Start(string testFolder)
        {
            // The resources that the host compiles from App_GlobalResources, as the tests build them.
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) => e.Name.Split(',')[0] == "App_GlobalResources"
                ? Assembly.LoadFrom(Path.Combine(testFolder, "App_GlobalResources.dll")) : null;
            // What the host's pre-start stage registers for the views (the .cshtml build provider).
            var preStart = typeof(System.Web.Compilation.BuildManager).GetField("preStartMethodsRunning", BindingFlags.Static | BindingFlags.NonPublic);
            preStart.SetValue(null, true);
            System.Web.WebPages.Razor.PreApplicationStartCode.Start();
            preStart.SetValue(null, false);
            AreaRegistration.RegisterAllAreas();
            MvcApplication.RegisterRoutes(RouteTable.Routes);
            ViewEngines.Engines.Clear();
            ViewEngines.Engines.Add(new RazorViewEngine());
            TestHost.InitMapper();
            new Bootstrapper().Initialize(TestHost.CreateKernel);
        }

        /// <summary>A new browser session: no cookies yet.</summary>
        public void NewSession()
        {
            cookies.Clear();
        }

        /// <summary>
        /// Sends a request as a browser of this session would (its cookies, a posted form, an
        /// XMLHttpRequest's header when ajax) and answers the page; the cookies set are kept.
        /// </summary>
        public string Send(string method, string path, string form = null, bool ajax = false)
        {
            var output = new StringWriter();
            var request = new Request(method, path.TrimStart('/'), form, output);
            foreach (var cookie in cookies)
            {
                request.Cookies.Add(cookie.Key + "=" + cookie.Value);
            }
            if (ajax)
            {
                request.Headers["X-Requested-With"] = "XMLHttpRequest";
            }
            var context = new HttpContext(request);
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer(
                "session", new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true,
                HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            HttpContext.Current = context;
            try
            {
                var wrapper = new HttpContextWrapper(context);
                IHttpHandler handler = new MvcHandler(new RequestContext(wrapper, RouteTable.Routes.GetRouteData(wrapper)));
                handler.ProcessRequest(context);
                foreach (string name in context.Response.Cookies)
                {
                    cookies[name] = context.Response.Cookies[name].Value;
                }
                context.Response.Flush();
            }
            catch (Exception e)
            {
                return e.GetBaseException().Message;
            }
            finally
            {
                HttpContext.Current = null;
            }
            return output.ToString();
        }

        private class Request : SimpleWorkerRequest
        {
            private readonly string method;
            private readonly byte[] body;
            public readonly Dictionary<string, string> Headers = new Dictionary<string, string>();
            public readonly List<string> Cookies = new List<string>();

            public Request(string method, string page, string form, TextWriter output)
                : base(page, string.Empty, output)
            {
                this.method = method;
                body = Encoding.UTF8.GetBytes(form ?? string.Empty);
            }

            public override string GetHttpVerbName() { return method; }
            public override byte[] GetPreloadedEntityBody() { return body; }
            public override bool IsEntireEntityBodyIsPreloaded() { return true; }

            public override string GetKnownRequestHeader(int index)
            {
                switch (index)
                {
                    case HeaderCookie: return string.Join("; ", Cookies);
                    case HeaderContentType: return method == "POST" ? "application/x-www-form-urlencoded" : null;
                    case HeaderContentLength: return body.Length.ToString();
                    default: return base.GetKnownRequestHeader(index);
                }
            }

            public override string GetUnknownRequestHeader(string name)
            {
                string value;
                return Headers.TryGetValue(name, out value) ? value : null;
            }

            public override string[][] GetUnknownRequestHeaders()
            {
                var all = new List<string[]>();
                foreach (var header in Headers)
                {
                    all.Add(new[] { header.Key, header.Value });
                }
                return all.ToArray();
            }
        }
    }
}
