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
    /// The web application in an ASP.NET application domain of its own, over a copy of src/ with
    /// the tests' directory file in its App_Data, so that its Razor views are compiled and rendered
    /// as the host does. Pages: a request runs the MVC handler with the program's routes, areas and
    /// container; as in the other tests, the global filters (the licence gate among them) are not
    /// registered: the test stands where MVC does after them. Site: a request runs the whole
    /// ASP.NET pipeline as the host does, Global.asax and its filters included.
    /// </summary>
    public class PageHost : MarshalByRefObject
    {
        private static PageHost pages;
        private static PageHost site;
        private readonly Dictionary<string, string> cookies = new Dictionary<string, string>();
        private bool pipeline;

        public static PageHost Pages
        {
            get { return pages ?? (pages = Create("pages", false)); }
        }

        public static PageHost Site
        {
            get { return site ?? (site = Create("site", true)); }
        }

        private static PageHost Create(string name, bool pipeline)
        {
            string root = Path.Combine(Path.GetTempPath(), "webmonitor-" + name) + Path.DirectorySeparatorChar;
            if (Directory.Exists(root))
            {
                Directory.Delete(root, true);
            }
            foreach (string file in Directory.GetFiles(TestHost.WebRoot, "*", SearchOption.AllDirectories))
            {
                string relative = file.Substring(TestHost.WebRoot.Length);
                if (!relative.StartsWith("obj") && !relative.StartsWith("App_Data"))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(root + relative));
                    File.Copy(file, root + relative);
                }
            }
            TestHost.Reset();
            Directory.CreateDirectory(root + "App_Data");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "Directory.xml"), root + "App_Data/Directory.xml");
            // The trace file Application_Start would write into Web.config (a change of Web.config
            // restarts the application).
            using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\LANDETRO\WebMonitor"))
            {
                string config = File.ReadAllText(root + "Web.config");
                int at = config.IndexOf("initializeData=\"") + "initializeData=\"".Length;
                File.WriteAllText(root + "Web.config", config.Substring(0, at) + key.GetValue("logdir") + "\\WebMonUI.csv" + config.Substring(config.IndexOf('"', at)));
            }
            // The application domain loads this class from the application's bin folder; the copy
            // is removed once loaded, so that the application never finds it there.
            string assembly = typeof(PageHost).Assembly.Location;
            File.Copy(assembly, root + "bin/" + Path.GetFileName(assembly));
            var host = (PageHost)ApplicationHost.CreateApplicationHost(typeof(PageHost), "/", root);
            File.Delete(root + "bin/" + Path.GetFileName(assembly));
            host.Start(AppDomain.CurrentDomain.BaseDirectory, pipeline);
            return host;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        private void Start(string testFolder, bool pipeline)
        {
            this.pipeline = pipeline;
            if (pipeline)
            {
                return;
            }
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

        /// <summary>Runs a statement on the application's own database, as the gateway's engine writes it.</summary>
        public void Execute(string sql, params object[] values)
        {
            Services.Dal.Database.Execute(sql, values);
        }

        /// <summary>The status and content type of the last answer of Pages.</summary>
        public int Status { get; private set; }
        public string ContentType { get; private set; }

        /// <summary>
        /// Sends a request as a browser of this session would (its cookies, a posted form, an
        /// XMLHttpRequest's header when ajax) and answers the page; the cookies set are kept.
        /// </summary>
        public string Send(string method, string path, string form = null, bool ajax = false, string contentType = "application/x-www-form-urlencoded")
        {
            var output = new StringWriter();
            string[] pathAndQuery = path.TrimStart('/').Split(new[] { '?' }, 2);
            var request = new Request(method, pathAndQuery[0], pathAndQuery.Length > 1 ? pathAndQuery[1] : string.Empty, form, output, contentType);
            foreach (var cookie in cookies)
            {
                request.Cookies.Add(cookie.Key + "=" + cookie.Value);
            }
            if (ajax)
            {
                request.Headers["X-Requested-With"] = "XMLHttpRequest";
            }
            if (pipeline)
            {
                HttpRuntime.ProcessRequest(request);
                request.Done.WaitOne();
                string body = output.ToString();
                return body.Substring(0, Math.Min(body.Length, request.ContentLength ?? body.Length));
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
                Status = context.Response.StatusCode;
                ContentType = context.Response.ContentType;
            }
            catch (Exception e)
            {
                Status = 500;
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
            private readonly string contentType;
            private readonly byte[] body;
            public readonly Dictionary<string, string> Headers = new Dictionary<string, string>();
            public readonly List<string> Cookies = new List<string>();
            public readonly System.Threading.ManualResetEvent Done = new System.Threading.ManualResetEvent(false);

            public Request(string method, string page, string query, string form, TextWriter output, string contentType)
                : base(page, query, output)
            {
                this.method = method;
                this.contentType = contentType;
                body = Encoding.UTF8.GetBytes(form ?? string.Empty);
            }

            // A client reads no more of the body than its Content-Length says.
            public int? ContentLength;
            public override void SendKnownResponseHeader(int index, string value) { SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value); }
            public override void SendUnknownResponseHeader(string name, string value)
            {
                if (name.Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
                {
                    ContentLength = int.Parse(value);
                }
            }

            public override void EndOfRequest() { Done.Set(); }
            public override string GetHttpVerbName() { return method; }
            public override byte[] GetPreloadedEntityBody() { return body; }
            public override bool IsEntireEntityBodyIsPreloaded() { return true; }

            public override string GetKnownRequestHeader(int index)
            {
                switch (index)
                {
                    case HeaderCookie: return string.Join("; ", Cookies);
                    case HeaderContentType: return method == "POST" ? contentType : null;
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
