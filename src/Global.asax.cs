/*
 * Hosts the ASP.NET MVC application and hooks into its start, request and error events.
 * Application_Start sets up the following, in this order: area routes, global filters, the two
 * routes below, a Razor-only view engine, every AutoMapper map between service models and area
 * view models, profiler popup settings, and the trace file path in Web.config read from the
 * registry. Each request starts the profiler when enabled and then passes through four request
 * handlers. The first, ServeDownloadsFormProcCache, answers marked form POSTs by streaming or
 * deleting a scanned file in the registry's scanning directory. EndRequest stops the profiler and
 * swaps any 401 body for a static page. Application_Error sends HttpExceptions to ErrorController
 * by status code.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.Xml;
using AutoMapper;
using LANDETRO.WebMonitor.UI.Controllers;
using LANDETRO.WebMonitor.UI.Helpers;
using LANDETRO.WebMonitor.UI.Infrastructure;
using LandetroTrace = LANDETRO.WebMonitor.UI.Infrastructure.Log;
using Microsoft.Win32;
using MvcMiniProfiler;
using MiniProfiler = MvcMiniProfiler.MiniProfiler;
using Ninject.Web.Mvc;
using ServiceModels = LANDETRO.WebMonitor.UI.Services.Models;


namespace LANDETRO.WebMonitor.UI
{
    public class MvcApplication : System.Web.HttpApplication
    {
        /// <summary>
        /// These filters apply to every controller action. HandleErrorAttribute renders the error
        /// view for exceptions thrown inside actions when custom errors are on.
        /// </summary>
        public static void RegisterGlobalFilters(GlobalFilterCollection filters)
        {
            filters.Add(new HandleErrorAttribute());
            filters.Add(new RestrictedAttribute());
            filters.Add(new StandaloneVersionOnlyAttribute());
        }

        public static void RegisterRoutes(RouteCollection routes)
        {
            // Keeps requests for .axd handlers out of MVC routing so the handlers configured for
            // them serve them directly.
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

            // Only URLs with at least one segment match here, since controller has no default.
            // Turning off namespace fallback confines controller lookup to the root Controllers
            // namespace, so a match whose controller is not there fails instead of searching other
            // namespaces.
            routes.MapRoute(
                "Default0",
                "{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional },
                new[] { "LANDETRO.WebMonitor.UI.Controllers" }
            ).DataTokens["UseNamespaceFallback"] = false;
            
            // Catches URLs that Default0 skips. For example "/" supplies no controller for
            // Default0, so it falls here and resolves to area Dashboard, controller Redirect,
            // action Index. Controller lookup is limited to the Dashboard controllers namespace.
            routes.MapRoute(
                "Default",
                "{area}/{controller}/{action}/{id}",
                new { area = "Dashboard", controller="Redirect" , action = "Index", id = UrlParameter.Optional },
                new[] { "LANDETRO.WebMonitor.UI.Areas.Dashboard.Controllers" }
            );
        }

        protected void Application_BeginRequest()
        {
            // Started before the handlers below so their work is timed.
            if (Profiler.IsEnabled)
            {
                MiniProfiler.Start();                
            }
            // The order matters: when the download handler ends the response with Response.End,
            // the request stops here and the later handlers do not run.
            ServeDownloadsFormProcCache();
            CacheRequestHandler.IfDownloadServeFromCache(Context);
            WebSiteApprovalRequestHandler.IfApprovalRequestSendOK(Context);
            UserEmailAddressRequestHandler.IfRequestSendOK(Context);
        }

        protected void Application_EndRequest()
        {
            if (Profiler.IsEnabled)
            {
                MiniProfiler.Stop();
            }

            // ClearContent drops the body already written but keeps the 401 status, so the client
            // still gets 401 with the static page as its body.
            if (Response.StatusCode == 401)
            {
                Response.ClearContent();
                Response.WriteFile(Server.MapPath("~/UserPages/Unauthorized.html"));
                Response.Flush();
            }
        }

        protected void Application_Start()
        {
            // Area routes go into the route table before RegisterRoutes adds Default0 and Default,
            // so they are tried first.
            AreaRegistration.RegisterAllAreas();

            RegisterGlobalFilters(GlobalFilters.Filters);
            RegisterRoutes(RouteTable.Routes);

            // After clearing, only Razor views are searched, and .aspx/.ascx views are no longer
            // found.
            ViewEngines.Engines.Clear();
            ViewEngines.Engines.Add(new RazorViewEngine());

            // InitLogging runs last and rethrows on failure, so when it fails startup aborts after
            // the maps and profiler settings are already in place.
            InitMapper();
            InitProfiler();
            InitLogging();
        }

        protected void Session_Start()
        {
            var sessionId = Session.SessionID;
        }

        protected void Application_Error(object sender, EventArgs e)
        {
            // GetBaseException returns the innermost exception, so an HttpException wrapped by
            // another exception is still recognised.
            Exception exception = Server.GetLastError().GetBaseException();
            Type type = exception.GetType();
            // This is an exact type check, so subclasses of HttpException are not handled here.
            // Those errors and all other exception types are not cleared and take ASP.NET's
            // default error handling.
            if (type == typeof (HttpException))
            {
                // Clearing the error stops ASP.NET from showing its own error page after
                // ErrorController has rendered.
                Server.ClearError();
                RouteData routeData = new RouteData();
                routeData.Values.Add("controller", "Error");
                var httpException = (HttpException) exception;
                int code = httpException.GetHttpCode();
                // Maps the status code to an action name, for example 404 to "404", 500 to "500",
                // and 403 or any other code to "Unknown".
                switch (code)
                {
                    case 404:
                        routeData.Values.Add("action", "404");
                        break;
                    case 500:
                        routeData.Values.Add("action", "500");
                        break;
                    default:
                        routeData.Values.Add("action", "Unknown");
                        break;
                }

                routeData.Values.Add("error", exception);
                IController errorController = new ErrorController();
                // The controller is run directly with hand-built route data, bypassing the route
                // table, so the Error routes need not be reachable by URL.
                errorController.Execute(new RequestContext(new HttpContextWrapper(Context), routeData));
            }
        }


        /// <summary>
        /// Every map must be declared inside this single Initialize call. Properties are matched by
        /// name, so differently named type pairs such as TaskAlert to TaskItem map only the
        /// properties whose names agree. Many pairs are declared in both directions because the
        /// controllers map each way, and a missing direction fails only when it is first used.
        /// </summary>
        private void InitMapper()
        {
            // AutoMapper 8 takes every map in one configuration; its parameter is named Mapper so
            // that the CreateMap calls below read as they did with the static API.
            AutoMapper.Mapper.Initialize(Mapper => {
            Mapper.CreateMap<ServiceModels.Report, Areas.Reports.Models.Report>();
            Mapper.CreateMap<ServiceModels.ReportFilter, Areas.Reports.Models.ReportFilter>();
            Mapper.CreateMap<ServiceModels.ReportSchedule, Areas.Reports.Models.ReportSchedule>();
            Mapper.CreateMap<ServiceModels.ReportDistribution, Areas.Reports.Models.ReportDistribution>();
            Mapper.CreateMap<ServiceModels.HttpsScanningSettings, Areas.Settings.Models.HTTPSScanning>();


            Mapper.CreateMap<Areas.Reports.Models.Report, ServiceModels.Report>();
            Mapper.CreateMap<Areas.Reports.Models.ReportFilter, ServiceModels.ReportFilter>();
            Mapper.CreateMap<Areas.Reports.Models.ReportSchedule, ServiceModels.ReportSchedule>();
            Mapper.CreateMap<Areas.Reports.Models.ReportDistribution, ServiceModels.ReportDistribution>();
            Mapper.CreateMap<Areas.Settings.Models.HTTPSScanning, ServiceModels.HttpsScanningSettings>();


            Mapper.CreateMap<Areas.Settings.Models.DatabaseSettings, ServiceModels.DatabaseSettings>();
            Mapper.CreateMap<ServiceModels.DatabaseSettings, Areas.Settings.Models.DatabaseSettings>();

            Mapper.CreateMap<ServiceModels.ReportHistory, Areas.Reports.Models.ReportHistory>();

            Mapper.CreateMap<ServiceModels.Alert, Areas.Settings.Models.Alert>();
            Mapper.CreateMap<ServiceModels.AlertDetails, Areas.Settings.Models.AlertDetails>();
            Mapper.CreateMap<ServiceModels.AdvancedAlert, Areas.Settings.Models.AdvancedAlert>();
            Mapper.CreateMap<ServiceModels.BandwidthAlert, Areas.Settings.Models.BandwidthAlert>();
            Mapper.CreateMap<ServiceModels.MonitoringAlert, Areas.Settings.Models.MonitoringAlert>();
            Mapper.CreateMap<ServiceModels.SecurityAlert, Areas.Settings.Models.SecurityAlert>();

            Mapper.CreateMap<Areas.Settings.Models.Alert, ServiceModels.Alert>();
            Mapper.CreateMap<Areas.Settings.Models.AlertDetails, ServiceModels.AlertDetails>();
            Mapper.CreateMap<Areas.Settings.Models.AdvancedAlert, ServiceModels.AdvancedAlert>();
            Mapper.CreateMap<Areas.Settings.Models.BandwidthAlert, ServiceModels.BandwidthAlert>();
            Mapper.CreateMap<Areas.Settings.Models.MonitoringAlert, ServiceModels.MonitoringAlert>();
            Mapper.CreateMap<Areas.Settings.Models.SecurityAlert, ServiceModels.SecurityAlert>();

            Mapper.CreateMap<ServiceModels.AlertLog, Areas.Dashboard.Models.AlertLog>();
            Mapper.CreateMap<ServiceModels.TaskAlert, Areas.Dashboard.Models.TaskItem>();
            Mapper.CreateMap<ServiceModels.OverviewFilterNuggets, Areas.Dashboard.Models.FilterNuggets>();
            Mapper.CreateMap<ServiceModels.OverviewSecurityNuggets, Areas.Dashboard.Models.SecurityNuggets>();
            Mapper.CreateMap<ServiceModels.OverviewMonitorNuggets, Areas.Dashboard.Models.MonitorNuggets>();

            Mapper.CreateMap<Areas.Settings.Models.NotificationsSettings, ServiceModels.NotificationsSettings>();
            Mapper.CreateMap<ServiceModels.NotificationsSettings, Areas.Settings.Models.NotificationsSettings>();
            Mapper.CreateMap<Areas.Settings.Models.WindowsAccount, ServiceModels.WindowsAccount>();
            Mapper.CreateMap<ServiceModels.WindowsAccount, Areas.Settings.Models.WindowsAccount>();
            Mapper.CreateMap<Areas.Settings.Models.AuthorizationAccess, ServiceModels.AuthorizationAccess>();
            Mapper.CreateMap<ServiceModels.AuthorizationAccess, Areas.Settings.Models.AuthorizationAccess>();
            Mapper.CreateMap<Areas.Settings.Models.AuthorizationRuleSettings, ServiceModels.AuthorizationRuleSettings>();
            Mapper.CreateMap<ServiceModels.AuthorizationRuleSettings, Areas.Settings.Models.AuthorizationRuleSettings>();
            Mapper.CreateMap<ServiceModels.LoggingOptions, Areas.Settings.Models.LoggingOptions>();
            Mapper.CreateMap<Areas.Settings.Models.LoggingOptions, ServiceModels.LoggingOptions>();
            Mapper.CreateMap<ServiceModels.Notification, Areas.NotificationCenter.Models.Notification>();

            Mapper.CreateMap<ServiceModels.CustomFileType, Areas.Manage.Models.CustomFileType>();
            Mapper.CreateMap<Areas.Manage.Models.CustomFileType, ServiceModels.CustomFileType>();
            Mapper.CreateMap<ServiceModels.PolicyBlocks, Areas.Manage.Models.Blocks>();
            Mapper.CreateMap<ServiceModels.PolicyAppliesTo, Areas.Manage.Models.AppliesTo>();
            Mapper.CreateMap<ServiceModels.PolicyThresholds, Areas.Manage.Models.Thresholds>();
            Mapper.CreateMap<ServiceModels.PolicyExceptions, Areas.Manage.Models.Exceptions>();
            Mapper.CreateMap<ServiceModels.PolicyNotify, Areas.Manage.Models.Notify>();
            Mapper.CreateMap<ServiceModels.TransparentProxySettingsData, Areas.Settings.Models.TransparentProxy>();
            // The only map with an explicit member rule: RelayIsEnabled has no same-named source
            // property, so it is filled from isEnabled.
            Mapper.CreateMap<Areas.Settings.Models.RelaySettingsModel, ServiceModels.RelaySettings>()
                .ForMember(d => d.RelayIsEnabled, o => o.MapFrom(s => s.isEnabled));
            // The service LoggingOptions maps both ways to two view models, LoggingOptions above
            // and LoggingSettings here.
            Mapper.CreateMap<ServiceModels.LoggingOptions, Areas.Settings.Models.LoggingSettings>();
            Mapper.CreateMap<Areas.Settings.Models.LoggingSettings, ServiceModels.LoggingOptions>();
            });
        }

        private void InitProfiler()
        {
            MiniProfiler.Settings.PopupShowTimeWithChildren = true;
            MiniProfiler.Settings.PopupShowTrivial = true;
        }

        private void InitLogging()
        {
            // When Web.config is missing, nothing is changed and startup continues.
            string webConfigPath = Server.MapPath("~/Web.config");
            if (File.Exists(webConfigPath))
            {
                try
                {
                    var doc = new XmlDocument();
                    // A null resolver stops XmlDocument from fetching external DTDs or entities
                    // while loading.
                    doc.XmlResolver = null;
                    doc.Load(webConfigPath);

                    // Set the path of the trace file configured in Web.config:
                    XmlNode sharedListener = doc.SelectSingleNode(@"configuration/system.diagnostics/sharedListeners/add");

                    const string loggingKey = @"SOFTWARE\LANDETRO\WebMonitor";
                    const string logDirKey = "logdir";
                    string logDirValue = RegistryHelper.GetValue<string>(loggingKey, logDirKey, Convert.ToString);

                    // For example, a logdir value of C:\Logs gives C:\Logs\WebMonUI.csv.
                    string tracePath = string.Format(@"{0}\WebMonUI.csv", logDirValue);
                    string attributeValue = sharedListener.Attributes["initializeData"].Value;

                    // The file is saved only when the path differs, ignoring case. Writing
                    // Web.config makes ASP.NET restart the application, so saving on every start
                    // would restart it again each time.
                    if (!string.Equals(attributeValue, tracePath, StringComparison.InvariantCultureIgnoreCase))
                    {
                        sharedListener.Attributes["initializeData"].Value = tracePath;

                        // Save fails on a read-only file, so that attribute is cleared first,
                        // keeping every other attribute bit.
                        if ((File.GetAttributes(webConfigPath)).HasFlag(FileAttributes.ReadOnly))
                        {
                            File.SetAttributes(webConfigPath, File.GetAttributes(webConfigPath) & ~FileAttributes.ReadOnly);
                        }

                        doc.Save(webConfigPath);
                    }
                }
                catch (Exception ex)
                {
                    LandetroTrace.Trace.TraceEvent(TraceEventType.Error, 
                                                 0, 
                                                 string.Format("An error occured while trying to set logging path in Web.Config: {0}", ex));
                    // Rethrowing fails Application_Start after the error is traced.
                    throw;
                }
            }
        }

        /// <summary>
        /// Checks for a download form POST in the request and serves
        /// the scanned file from the scanning directory.
        /// </summary>
        private void ServeDownloadsFormProcCache()
        {
            // Only POST requests are considered, so a GET never reaches the file-serving code.
            if (Context.Request.HttpMethod.Equals("POST", StringComparison.InvariantCultureIgnoreCase))
            {
                bool found = false;
                // Request.Unvalidated reads form keys without triggering request validation, which
                // would otherwise throw on markup in the posted values.
                foreach (string k in Request.Unvalidated.Form.AllKeys)
                {
                    // A key must contain the marker but not CacheRequestHandler's ID; keys with
                    // that ID don't count.
                    if (k != null && k.Contains("GateWayXWM4X1") && !k.Contains(CacheRequestHandler.ISAServerUniqueID))
                    {
                        found = true;
                        break;
                    }
                }

                if (found)
                {
                    try
                    {
                        // Headers already set are cleared and status 200 is forced, because every
                        // branch below writes its own body.
                        Response.ClearHeaders();
                        Response.StatusCode = 200;
                        string prefix = "GateWayXWM4X1";
                        string absPath = string.Empty;
                        string contentType = "";
                        int h = 0, count = 0;
                        try
                        {
                            System.Collections.Specialized.NameValueCollection rp = Request.Params;
                            count = rp.Count;
                            // Scans all request parameters (query, form, cookies, server
                            // variables) for a key in which prefix + "url" occurs after position
                            // 0, and then sets prefix to that key minus its last three characters.
                            // For example, "abcGateWayXWM4X1url" sets prefix to
                            // "abcGateWayXWM4X1". Later keys must then contain the new, longer
                            // prefix.
                            for (h = 0; h <= rp.Count - 1; h++)
                            {
                                string keyValue = "WRONG";
                                try
                                {
                                    keyValue = rp.GetKey(h);
                                }
                                catch
                                {
                                }
                                try
                                {
                                    // A null key makes LastIndexOf throw, which the empty catch
                                    // swallows, and the scan goes on.
                                    if (keyValue.LastIndexOf(prefix + ("url")) > 0)
                                        prefix = keyValue.Substring(0, keyValue.Length - 3);
                                }
                                catch
                                {
                                }
                            }
                            // When no prefix + "url" parameter exists, GetValues returns null and
                            // indexing it throws. The catch below then writes the exception text
                            // into the response, and processing continues with an empty content
                            // type.
                            contentType = Request.Params.GetValues(prefix + "url")[0];
                            int i1 = contentType.IndexOf("XMysM0");
                            int i2 = contentType.IndexOf("XsysM");

                            // The content type is the text between the two markers, starting 7
                            // characters after the first marker's index. For example, markers at
                            // indexes 5 and 20 give characters 12 to 19. A first marker at index 0
                            // or missing, or a second marker before the start, gives "".
                            if (i1 > 0)
                                i1 += 7;
                            if (i1 > 0 && i2 > 0 && i1 < i2)
                                contentType = contentType.Substring(i1, i2 - i1);
                            else
                                contentType = "";
                            // absPath stays empty when the registry key or its ScanningDirectory
                            // value is missing. The key is disposed in finally even if reading the
                            // value throws.
                            RegistryKey rgKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\LANDETRO\WebMonitor");
                            try
                            {
                                if (rgKey != null)
                                {
                                    object sdir = rgKey.GetValue("ScanningDirectory");
                                    if (sdir != null) absPath = sdir.ToString();
                                }
                            }
                            finally
                            {
                                if (rgKey != null)
                                    ((IDisposable) rgKey).Dispose();
                            }
                        }
                        catch (Exception ex)
                        {
                            contentType = "";
                            Response.ContentType = "text/html";
                            Response.Write("Exception(" + h.ToString() + "-" + count.ToString() + "):" + ex.Source +
                                           " " + ex.Message);
                            Response.Flush();
                        }
                        if (contentType == "")
                            contentType = "application/octet-stream";
                        String filename = "";
                        try
                        {
                            filename = Request.Params.GetValues(prefix + "url")[0];
                        }
                        catch
                        {
                            filename = "";
                        }
                        // "%2f" becomes "/" before "%" is replaced, so encoded slashes survive as
                        // real slashes. For example, "a%2fb..c" becomes "a/b-c".
                        var sb = new StringBuilder(filename);
                        sb.Replace("%2f", "/");
                        sb.Replace("\n", "-");
                        sb.Replace("%", "-");
                        sb.Replace("<", "-");
                        sb.Replace(";", "-");
                        sb.Replace("&", "-");
                        sb.Replace("?", "-");
                        sb.Replace("..", "-");
                        sb.Replace("!", "-");
                        sb.Replace(".\\", "-");
                        sb.Replace("./", "-");
                        string filename2 = sb.ToString();

                        // The relative file name is the text before the first "XMysM", used only
                        // when that text is at least two characters long, for example "ab/c" from
                        // "ab/cXMysM0…". Anything else leaves it empty.
                        if (filename2.IndexOf("XMysM") > 1)
                        {
                            filename2 = filename2.Substring(0, filename2.IndexOf("XMysM"));
                        }
                        else
                        {
                            filename2 = "";
                        }

                        // Caps the length of the name and option values read from the request.
                        const int urlAttNum = 250;
                        String origName = "";
                        try
                        {
                            origName = Request.Params.GetValues(prefix + "url")[0];
                            var sbOn = new StringBuilder(origName);
                            sbOn.Replace("%2f", "/");
                            origName = sbOn.ToString();
                            // The download name is the text after the last run of seven slashes,
                            // counted after "%2f" is decoded. For example, a 300-character value
                            // whose run ends at index 40 leaves 260 characters, and since 260 ≥
                            // 250 it keeps only the last 248 characters, starting at index 52.
                            // Shorter tails are kept whole.
                            int oo = origName.LastIndexOf("///////");
                            if (oo > 0)
                            {
                                oo = oo + 7;
                                if (origName.Length - oo >= urlAttNum)
                                    origName = origName.Substring(origName.Length - urlAttNum + 2, urlAttNum - 2);
                                else
                                    origName = origName.Substring(oo, origName.Length - oo);
                            }
                            else
                                origName = "";
                        }
                        catch
                        {
                            origName = "";
                        }
                        if (origName.Length > urlAttNum)
                            origName = "";

                        String saveToDisk = "";
                        try
                        {
                            saveToDisk = Request.Params.GetValues(prefix + "SaveToDisk")[0];
                        }
                        catch
                        {
                            saveToDisk = "";
                        }
                        if (saveToDisk.Length > urlAttNum)
                            saveToDisk = "";

                        // When no name came from the url parameter and SaveToDisk is "YES", the
                        // name is taken from prefix + "Orig". Everything from a '?' at index above
                        // 0 is dropped, the rest is URL-decoded when it holds '%', and the text
                        // after the last '/' or '\' is kept. For example,
                        // "dir/sub/file%20a.zip?x=1" gives "file a.zip".
                        if (origName == "" && saveToDisk == "YES")
                        {
                            try
                            {
                                string uri = "";
                                string fileName = "";
                                fileName = Request.Params.GetValues(prefix + "Orig")[0];
                                if (fileName != "")
                                {
                                    int num = fileName.IndexOf('?');
                                    if (num > 0)
                                    {
                                        uri = fileName.Substring(0, num);
                                    }
                                    else
                                    {
                                        uri = fileName;
                                    }
                                    if (uri.IndexOf('%') >= 0)
                                    {
                                        uri = HttpUtility.UrlDecode(uri);
                                    }
                                    int index = uri.LastIndexOf('/');
                                    if (uri.LastIndexOf('\\') > index)
                                        index = uri.LastIndexOf('\\');
                                    if (index >= 0)
                                    {
                                        index++;
                                        origName = uri.Substring(index, uri.Length - index);
                                    }
                                    else
                                        origName = uri;
                                }
                            }
                            catch
                            {
                                origName = "";
                            }
                        }

                        String cache = "N";
                        try
                        {
                            // Any missing or unreadable value counts as "N", so the file is served
                            // rather than deleted.
                            cache = Request.Params.GetValues(prefix + "Cache")[0];
                        }
                        catch
                        {
                            cache = "N";
                        }
                        if (cache.Length > urlAttNum)
                            cache = "N";

                        // A zero expiry together with a past absolute date tells the browser the
                        // response is already stale, so it is not reused from cache.
                        Response.Expires = 0;
                        Response.ExpiresAbsolute = DateTime.MinValue;

                        // Cache "Y" means delete: the file is removed only when it resolves inside
                        // the scanning directory, and the browser is sent back one history step.
                        // Response.End stops the request, and any failure of the delete is
                        // ignored.
                        if (cache == "Y")
                        {
                            Response.ContentType = "text/html";
                            try
                            {
                                if (IsWithinFolder(absPath, absPath + filename2))
                                    File.Delete(absPath + filename2);
                            }
                            catch (Exception)
                            {
                            }
                            Response.Write(
                                "<html><body><script language='JavaScript'>history.go(-1);</script></body></html>");
                            Response.Flush();
                            Response.End();
                        }
                        else
                        {
                            // absPath and filename2 are joined without a separator, so absPath
                            // must end in one. For example, "D:\Scan" + "a.bin" gives
                            // "D:\Scana.bin", which IsWithinFolder rejects.
                            if (IsWithinFolder(absPath, absPath + filename2) &&
                                File.Exists(absPath + filename2))
                            {
                                // Here the content type is cleaned again, now also removing "\r",
                                // before it becomes a header value.
                                var sb2 = new StringBuilder(contentType);
                                sb2.Replace("%2f", "/");
                                sb2.Replace("\r", "-");
                                sb2.Replace("\n", "-");
                                sb2.Replace("%", "-");
                                sb2.Replace("<", "-");
                                sb2.Replace(";", "-");
                                sb2.Replace("&", "-");
                                sb2.Replace("?", "-");
                                sb2.Replace("..", "-");
                                sb2.Replace("!", "-");
                                sb2.Replace(".\\", "-");
                                sb2.Replace("./", "-");
                                Response.ContentType = sb2.ToString();
                                if (origName != "")
                                {
                                    // Line breaks and the listed characters are replaced,
                                    // "_=?UTF-8" becomes " =?UTF-8", and the whole name is
                                    // URL-encoded into the Content-Disposition filename.
                                    var sb1 = new StringBuilder(origName);
                                    sb1.Replace("\r", "-");
                                    sb1.Replace("\n", "-");
                                    sb1.Replace("<", "-");
                                    sb1.Replace(";", "-");
                                    sb1.Replace("&", "-");
                                    sb1.Replace("!", "-");
                                    sb1.Replace("..", "-");
                                    sb1.Replace(".\\", "-");
                                    sb1.Replace("./", "-");
                                    sb1.Replace("_=?UTF-8", " =?UTF-8");
                                    Response.AddHeader("content-disposition",
                                                       ("attachment; filename=\"" + HttpUtility.UrlEncode(sb1.ToString()) + "\""));
                                }
                                // The file is sent in 80,000-byte chunks, and each chunk is
                                // flushed. Content-Length is set from the file size first, and the
                                // loop stops early once the client disconnects.
                                var bytesData = new byte[80000];
                                Stream s1 = null;
                                try
                                {
                                    s1 = new FileStream(absPath + filename2, FileMode.Open, FileAccess.Read,
                                                        FileShare.Read);
                                    long remaining = s1.Length;
                                    Response.AddHeader("content-length", s1.Length.ToString());
                                    while (remaining > 0)
                                    {
                                        if (!Response.IsClientConnected)
                                        {
                                            break;
                                        }

                                        int n = s1.Read(bytesData, 0, 80000);
                                        Response.OutputStream.Write(bytesData, 0, n);
                                        Response.Flush();
                                        remaining -= n;
                                    }
                                    // Response.End raises ThreadAbortException, which passes
                                    // through the catch below, gets rethrown by the runtime after
                                    // it, and stops the request; the finally still closes the
                                    // file.
                                    Response.End();
                                }
                                catch (Exception ex)
                                {
                                    Trace.WriteLine("Error: " + ex.Message, "WebMonWebLog");
                                }
                                finally
                                {
                                    if (s1 != null) s1.Close();
                                }
                            }
                            else
                            {
                                // A missing file or a path outside the folder gets a plain-text
                                // notice carrying the prefix and relative name. Response.Close
                                // does not end the request the way Response.End does.
                                Response.ContentType = "text/plain";
                                Response.Write(
                                    "Wrong or expired post request.\r\nMost likely your download was scanned long time ago and expired, please re-download it again.\r\n\r\n" +
                                    "Information for support personnel:" + prefix + "\r\n" +
                                    filename2 + "\r\n");
                                Response.Flush();
                                Response.Close();
                            }
                        }
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when path's full form starts with baseDir's full form plus exactly one
        /// trailing separator, ignoring case. An empty baseDir means the current directory. For
        /// example, with base "D:\Scan", "D:\Scan\a.bin" passes and "D:\Scanner\x" fails. Any path
        /// error returns false.
        /// </summary>
        private static bool IsWithinFolder(string baseDir, string path)
        {
            try
            {
                string root = string.IsNullOrEmpty(baseDir)
                                  ? Path.GetFullPath(".") + Path.DirectorySeparatorChar
                                  : Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

    }
}
