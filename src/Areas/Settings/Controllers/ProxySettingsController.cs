/*
 * Serves the proxy settings pages: GET actions load general, caching, HTTPS scanning and
 * transparent-proxy settings from ProxySettingsService into view models and render them as partial
 * views. POST actions validate the posted models in ModelState, write them back through the same
 * service, and answer with JSON that holds either a redirect URL or a re-rendered view with the
 * errors. Saving general or transparent-proxy settings also drives ShieldControllerService,
 * stopping and starting redirection so the running state follows what was stored. Certificate
 * handling spans several requests that share session state: CreateCertificate, or SaveCertificate
 * followed by ImportCertificate, leaves raw certificate bytes in Session["RawCertificate"], which
 * SaveHttps passes to the service and then clears. Several AJAX actions repeat single server-side
 * checks so a page can validate one field before saving.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Settings.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Web;
    using System.Web.Mvc;

    using LANDETRO.WebMonitor.UI.Areas.Settings.Models;
    using LANDETRO.WebMonitor.UI.Common;
    using LANDETRO.WebMonitor.UI.Helpers;
    using LANDETRO.WebMonitor.UI.Infrastructure;
    using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;
    using static LANDETRO.WebMonitor.UI.Infrastructure.Log;
    using Resources;
    using LANDETRO.WebMonitor.UI.Services;
    using LANDETRO.WebMonitor.UI.Services.Models;

    using AutoMapper;

    using NetworkConfiguration = LANDETRO.WebMonitor.UI.Areas.Settings.Models.NetworkConfiguration;
    using ProxySettings = LANDETRO.WebMonitor.UI.Areas.Settings.Models.ProxySettings;
    using TransparentProxySettingsData = LANDETRO.WebMonitor.UI.Services.Models.TransparentProxySettingsData;

    /// <summary>
    /// The two class-level attributes apply to every action here; individual actions only add
    /// HttpPost, HttpGet, AjaxOnly or ChildActionOnly on top of them.
    /// </summary>
    [ViewSettingsAuthorize]
    [ValidateAntiForgeryTokenOnAllJsonPosts]
    public class ProxySettingsController : ControllerBase
    {
        /// <summary>
        /// Renders the full view; the other GET actions in this controller return partial views.
        /// </summary>
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// Builds the general-settings view model by copying each stored field from the service
        /// model; NetworkConfiguration is converted between the service enum and the UI enum with
        /// AutoMapper.
        /// </summary>
        public ActionResult General(bool isForPostInstall = false)
        {
            var settings = ProxySettingsService.GetProxySettings();
            var adapters = this.GetLocalLanAdapters();

            // When ListenOnAll is set, Server shows the first IP of the first adapter instead of
            // the stored value; First() throws InvalidOperationException if there is no adapter or
            // that adapter has no IP.
            var model = new ProxySettings
            {
                NetworkConfiguration = Mapper.Map<NetworkConfiguration>(settings.NetworkConfiguration),
                BasicAuthenticationEnabled = settings.BasicAuthenticationEnabled,
                ChainedProxyEnabled = settings.ChainedProxyEnabled,
                ExcludedIps = settings.ExcludedIps,
                ListenOnAll = settings.ListenOnAll,
                Port = settings.Port,
                ProxyAuthenticationEnabled = settings.ProxyAuthenticationEnabled,
                ProxyPassword = settings.ProxyPassword,
                ProxyPort = settings.ProxyPort,
                ProxyServer = settings.ProxyServer,
                ProxyUseCurrentCredentials = settings.ProxyUseCurrentCredentials,
                ProxyUsername = settings.ProxyUsername,
                PublishIpInWpad = settings.PublishIpInWpad,
                Server = settings.ListenOnAll ? adapters.First().AvailableIps.First() : settings.Server,
                UseWpad = settings.UseWpad,
                LanAdapters = adapters,
            };

            ViewBag.IsForPostInstall = isForPostInstall;

            // Scenario: 'Simple proxy' was selected as Network Configuration in the Deployment Wizard.
            // In this case we don't know whether User has selected the same network card in General Proxy Setting in WMC later.
            // To prevent overwriting previously selected network card we need to configure Transparent Proxy using same value in General Proxy Setting (as in Deployment Wizard).
            // So that we have to use this flag in view to prevent showing modal dialog about overwriting Lan Adapter 
            ViewBag.ListenIpDeleted = !settings.ListenOnAll
                                     && !adapters.Select(adap => adap.AvailableIps.Contains(settings.Server)).Contains(true);

            // Only the Enabled flag of the transparent settings is used here, so the view can
            // react to transparent mode being on.
            var transparentProxySettings = ProxySettingsService.GetTransparentProxySettings();

            ViewBag.IsTransparentProxyEnabled = transparentProxySettings.Enabled;

            return PartialView(model);
        }

        /// <summary>
        /// Splits the WPAD addresses by address type into two name sequences and passes them as a
        /// tuple, IPv4 first and IPv6 second; entries of any other type are dropped.
        /// </summary>
        public ActionResult WpadAlert()
        {
            var wpadInterfacesAddresses = ProxySettingsService.GetWpadAddresses();
            var ipv4Addresses = wpadInterfacesAddresses.Where(s => s.WPADIPAddressType == WPADIPAddressType.IPv4).Select(s => s.Name);
            var ipv6Addresses = wpadInterfacesAddresses.Where(s => s.WPADIPAddressType == WPADIPAddressType.IPv6).Select(s => s.Name);

            // Where and Select are deferred, so the service result is filtered only when the view
            // enumerates the tuple items.
            var tuple = Tuple.Create(ipv4Addresses, ipv6Addresses);

            return PartialView(tuple);
        }

        public ActionResult Caching()
        {
            var cacheSettings = ProxySettingsService.GetProxyCacheSettings();

            // The view shows the size in megabytes, so the stored kilobyte value is divided by
            // 1024, e.g. 2048 KB shows as 2; SaveCaching multiplies by 1024 on the way back.
            var model = new Caching
            {
                Enabled = cacheSettings.Enabled,
                Path = cacheSettings.Path,
                Size = cacheSettings.MaxSizeKb / 1024
            };

            return PartialView(model);
        }     

        public ActionResult Https(bool isForPostInstall = false)
        {
            var settings = ProxySettingsService.GetHttpsScanningSettings();
            // The service model is mapped to the view model in one AutoMapper call, so new fields
            // depend on the mapping configuration rather than on this action.
            HTTPSScanning model = Mapper.Map<HTTPSScanning>(settings);

            ViewBag.IsForPostInstall = isForPostInstall;

            return PartialView(model);
        }

        /// <summary>
        /// Validation runs in stages that each add to ModelState, and no stage returns early; the
        /// action then either stores the settings and returns a redirect URL, or re-renders General
        /// with every collected error inside JSON.
        /// </summary>
        [HttpPost]
        public JsonResult SaveGeneral(ProxySettings proxySettings, bool isForPostInstall = false)
        {
            // Gateway mode forces ListenOnAll off, so the chosen Server is what the checks below
            // compare against and what gets stored.
            if (proxySettings.NetworkConfiguration == NetworkConfiguration.GatewayMode)
            {
                proxySettings.ListenOnAll = false;
            }

            // Excluded IPs are checked only when proxy authentication is on, matching the save
            // step that stores them only in that case; every invalid entry adds its own error
            // under the same key, so two bad entries give two messages.
            if (proxySettings.ProxyAuthenticationEnabled && proxySettings.ExcludedIps != null && proxySettings.ExcludedIps.Any())
            {
                foreach (string ip in proxySettings.ExcludedIps)
                {
                    if (!NetworkService.ValidateIpv4MultiFormat(ip))
                    {
                        ModelState.AddModelError("ExcludedIps", Resources.ValidationInvalidIP);
                    }
                }
            }

            // Read once and reused for the validation rules, the redirection changes after saving,
            // and the ViewBag flag in the error view.
            var transparentProxySettings = ProxySettingsService.GetTransparentProxySettings();

            if (proxySettings.ChainedProxyEnabled)
            {
                // Set when the local-address error fires, so the transparent-mode error below is
                // skipped and at most one chained-proxy error is reported.
                var chainedProxyUsesLocalAddress = false;

                // Verify Proxy Port is not the same as the Proxy Listening port
                if (proxySettings.Port == proxySettings.ProxyPort)
                {
                    //Verify Chained proxy server is not using an ip address that will be used by WMC for listening
                    if ((proxySettings.ListenOnAll && ProxySettingsService.GetAvailableProxyIps().Contains(proxySettings.ProxyServer)) ||
                        (!proxySettings.ListenOnAll && proxySettings.Server == proxySettings.ProxyServer))
                    {
                        ModelState.AddModelError("ProxyServer", Resources.ChainedProxyLocalAddress);
                        chainedProxyUsesLocalAddress = true;
                    }
                }

                // if we encounter an invalid chained proxy address, we don't need to check if transparent mode is enabled
                // Validate that chained  proxy cannot be enabled if transparent mode is on too
                if (!chainedProxyUsesLocalAddress && proxySettings.NetworkConfiguration == NetworkConfiguration.GatewayMode && transparentProxySettings.Enabled)
                {
                    ModelState.AddModelError("ChainedProxy", Resources.ChainedProxyTransparentProxy);
                }
            }
        
            if (!proxySettings.ChainedProxyEnabled)
            {
                // fields are not being validated if chained proxy isn't already timed
                ModelState.Remove("ProxyServer");
                // Dropping these keys stops errors from the chained-proxy fields from blocking the
                // save while chaining is off; their values are not copied into the stored settings
                // in that case either.
                ModelState.Remove("ProxyPort");
            }

            // In gateway mode with transparent mode on, the general listening port must differ
            // from the transparent proxy port, e.g. 8080 and 8080 is rejected.
            if (proxySettings.NetworkConfiguration == NetworkConfiguration.GatewayMode && transparentProxySettings.Enabled && proxySettings.Port == transparentProxySettings.TransparentProxyPort)
            {
                ModelState.AddModelError("TransparentProxyPortAndProxyPortEqualError", Resources.TransparentProxyPortAndProxyPortEqualError);
            }

            if (ModelState.IsValid)
            {
                // Only fields of enabled features are copied into the new object; fields of
                // disabled features stay at the new object's defaults.
                var newProxySettings = new LANDETRO.WebMonitor.UI.Services.Models.ProxySettings
                {
                    NetworkConfiguration = Mapper.Map<LANDETRO.WebMonitor.UI.Services.Models.NetworkConfiguration>(proxySettings.NetworkConfiguration),
                    Server = proxySettings.Server,
                    Port = proxySettings.Port,
                    ListenOnAll = proxySettings.ListenOnAll,
                    UseWpad = proxySettings.UseWpad,                    
                    ProxyAuthenticationEnabled = proxySettings.ProxyAuthenticationEnabled,
                    ChainedProxyEnabled = proxySettings.ChainedProxyEnabled
                };

                if (proxySettings.UseWpad)
                {
                    newProxySettings.PublishIpInWpad = proxySettings.PublishIpInWpad;
                }

                if (proxySettings.ProxyAuthenticationEnabled)
                {
                    newProxySettings.BasicAuthenticationEnabled = proxySettings.BasicAuthenticationEnabled;
                    newProxySettings.ExcludedIps = proxySettings.ExcludedIps;
                }

                if (proxySettings.ChainedProxyEnabled)
                {
                    newProxySettings.ProxyServer = proxySettings.ProxyServer;
                    newProxySettings.ProxyPort = proxySettings.ProxyPort;
                    newProxySettings.ProxyUseCurrentCredentials = proxySettings.ProxyUseCurrentCredentials;

                    // With current credentials, the username and password are not copied into the
                    // object that is stored.
                    if (!proxySettings.ProxyUseCurrentCredentials)
                    {
                        newProxySettings.ProxyUsername = proxySettings.ProxyUsername;
                        newProxySettings.ProxyPassword = proxySettings.ProxyPassword;
                    }
                }

                try
                {
                    // The general settings are stored first; redirection changes follow in an
                    // inner try, and a failure there is swallowed, so the client still receives
                    // the redirect URL.
                    ProxySettingsService.SetProxySettings(newProxySettings);
                    
                    try
                    {
                        // Simple proxy mode cannot run with transparent mode, so redirection is
                        // stopped first and only then is the stored flag cleared.
                        if (proxySettings.NetworkConfiguration == NetworkConfiguration.SimpleProxyMode)
                        {
                            // TMG doesn't support transparent + simple proxy
                            if (transparentProxySettings.Enabled)
                            {
                                //Send request to turn off transparent mode
                                ShieldControllerService.StopRedirection();

                                // The settings object read earlier is changed and written back, so
                                // its port, authentication and excluded IPs stay as they were
                                // stored.
                                transparentProxySettings.Enabled = false;
                                ProxySettingsService.SetTransparentProxySettings(transparentProxySettings);
                            }
                        }
                        else if (proxySettings.NetworkConfiguration == NetworkConfiguration.GatewayMode
                                 && transparentProxySettings.Enabled)
                        {
                            //Restart Shield
                            ShieldControllerService.StopRedirection();
                            // Stopping and then starting again makes the running redirection pick
                            // up the newly stored general settings.
                            ShieldControllerService.StartRedirection();
                        }
                    }
                    catch (Exception)
                    {
                    }
                    
                    // The redirect URL carries isForPostInstall so the client reloads General in
                    // the same mode.
                    return Json(new { redirectUrl = Url.Action("General", "ProxySettings", new { isForPostInstall = isForPostInstall }) });                    
                }
                catch (Exception)
                {
                    throw;
                }   
            }

            // To be able to show error messages from view model
            var adapters = this.GetLocalLanAdapters();

            // The view needs the adapter list to render, so it is rebuilt from the current network
            // devices.
            proxySettings.LanAdapters = adapters;

            ViewBag.IsForPostInstall = isForPostInstall;

            // Scenario: 'Simple proxy' was selected as Network Configuration in the Deployment Wizard.
            // In this case we don't know whether User has selected the same network card in General Proxy Setting in WMC later.
            // To prevent overwriting previously selected network card we need to configure Transparent Proxy using same value in General Proxy Setting (as in Deployment Wizard).
            // So that we have to use this flag in view to prevent showing modal dialog about overwriting Lan Adapter 
            ViewBag.ListenIpDeleted = !proxySettings.ListenOnAll 
                                      && !adapters.Select(adap => adap.AvailableIps.Contains(proxySettings.Server)).Contains(true);

            ViewBag.IsTransparentProxyEnabled = transparentProxySettings.Enabled;

            // success = false marks the error case; the view is rendered with the current
            // ModelState, so every error collected above appears in it.
            return Json(new { view = RenderRazorViewToString("General", proxySettings, isForPostInstall), success = false });
        }

        /// <summary>
        /// Builds a temporary settings object from the posted data only for the test; nothing is
        /// stored.
        /// </summary>
        [AjaxOnly]
        public ActionResult TestChainedProxy(ChainedProxyData proxyData)
        {
            var settings = new LANDETRO.WebMonitor.UI.Services.Models.ProxySettings()
            {
                ChainedProxyEnabled = proxyData.Enabled,
                ProxyServer = proxyData.Name,
                ProxyPassword = proxyData.Password,
                ProxyPort = proxyData.Port,
                ProxyUseCurrentCredentials = proxyData.UseCurrentCredentials,
                ProxyUsername = proxyData.UserName
            };

            var result = ProxySettingsService.TestProxyChaining(settings);

            // Both messages are returned, and the success flag decides which one applies.
            return Json(
                new
                {
                    success = result,
                    messageOnOk = Resources.ProxyChainingOK,
                    messageOnFailed = Resources.ProxyChainingTestFailed
                });
        }

        [HttpPost]
        public JsonResult SaveCaching(Caching cacheSettings)
        {
            // A negative size is rejected; zero passes this check.
            if(cacheSettings.Size < 0)
            {
                ModelState.AddModelError("Size", Resources.CachingSizeIsLowerThanZero);
            }

            // Checks the path characters first, because the checks in the else branch call
            // Path.GetFullPath themselves and would throw on a path that fails here.
            if (!IsValidPathCharacters(cacheSettings.Path))
            {
                ModelState.AddModelError("Path", Resources.IllegalCharacterInPath);
            }
            else
            {
                // Directory does not exist
                if (!Path.GetFullPath(cacheSettings.Path).Equals(Path.GetFullPath(ProxySettingsService.GetDefaultCachePath()), StringComparison.InvariantCultureIgnoreCase)
                     && !String.IsNullOrEmpty(cacheSettings.Path))
                {
                    // This branch runs only for a non-empty path that differs from the default
                    // cache path after full-path normalization, ignoring case; the default path
                    // skips the existence, root and special-folder checks.
                    if (!Directory.Exists(cacheSettings.Path))
                    {
                        ModelState.AddModelError("Path", Resources.CachingPathDoesNotExist);
                    }

                    //Directory is equal to the system's root directory
                    string cachingDirectoryDrive = cacheSettings.Path.EndsWith(":") ? cacheSettings.Path.Replace(":", ":\\") : cacheSettings.Path;

                    // A bare drive such as "C:" becomes "C:\" so it can equal the system drive
                    // root that GetPathRoot returns (e.g. "C:\"); "C:\" typed directly also
                    // matches, while "C:\Cache" does not.
                    if (Path.GetPathRoot(Environment.SystemDirectory + Path.DirectorySeparatorChar).Equals(cachingDirectoryDrive, StringComparison.InvariantCultureIgnoreCase))
                    {
                        ModelState.AddModelError("Path", Resources.CachingPathIsSystemRoot);
                    }

                    if (IsSpecialFolder(cacheSettings.Path))
                    {
                        // Trailing backslashes are removed before the prefix test, which is
                        // case-sensitive, unlike the case-insensitive special-folder test.
                        var path = cachingDirectoryDrive.TrimEnd('\\');
                        // A special folder is still accepted when the path starts with the
                        // installation path read from the "Path" registry value.
                        var landetroRootPath = RegistryHelper.GetValue<string>("SOFTWARE\\LANDETRO\\WebMonitor", "Path", value => Convert.ToString(value));
                        if (!path.StartsWith(landetroRootPath))
                        {
                            ModelState.AddModelError("Path", Resources.CachingPathIsSpecialFolder);
                        }
                    }
                }
            }

            // fields are not being validated if caching isn't already timed
            if (!cacheSettings.Enabled)
            {
                // Disabling caching discards every Size and Path error, including the ones added
                // above, and stores the previously saved size and path instead of the posted ones.
                ModelState.Remove("Size");
                ModelState.Remove("Path");

                var cacheSetting = ProxySettingsService.GetProxyCacheSettings();
                cacheSettings.Size = cacheSetting.MaxSizeKb / 1024;
                cacheSettings.Path = cacheSetting.Path;
            }

            if (ModelState.IsValid)
            {
                try
                {
                    // Size goes back to kilobytes, e.g. 5 becomes 5120.
                    ProxySettingsService.SetProxyCacheSettings(new ProxyCacheSettingsData
                    {
                        Enabled = cacheSettings.Enabled,
                        MaxSizeKb = cacheSettings.Size * 1024,
                        Path = cacheSettings.Path
                    });

                    return Json(new { redirectUrl = Url.Action("Caching", "ProxySettings") });
                }
                catch (Exception exception)
                {
                    // Any exception goes to HandleSettingsException, after which the action falls
                    // through and returns false, as it does when validation fails.
                    HandleSettingsException(exception);
                }
            }

            return Json(false, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public JsonResult SaveHttps(HTTPSScanning httpsSettings, bool isForPostInstall = false)
        {
            // Holds bytes left by CreateCertificate or ImportCertificate in this session, or null
            // if neither ran.
            var rawCertificate = Session["RawCertificate"] as byte[];

            // Enabling scanning requires either a new certificate in the session or an existing
            // certificate name.
            if (rawCertificate == null && httpsSettings.Enabled && string.IsNullOrEmpty(httpsSettings.CertificateName))
            {
                ModelState.AddModelError("CreateImportCertificate", Resources.HTTPSScaningNeedsCertificate);
            }

            // fields are not being validated if blocking of expired certificates is off
            if (!httpsSettings.BlockExpiredCertificates)
            {
                // With expired-certificate blocking off, AcceptExpired is neither validated nor
                // taken from the post; the stored value is kept.
                ModelState.Remove("AcceptExpired");

                var settings = ProxySettingsService.GetHttpsScanningSettings();
                httpsSettings.AcceptExpired = settings.AcceptExpired;
            }

            if (ModelState.IsValid)
            {
                try
                {
                    HttpsScanningSettings newSettings = Mapper.Map<HttpsScanningSettings>(httpsSettings);

                    // When no certificate was created or imported in this session,
                    // RawCACertificate is passed as null.
                    ProxySettingsService.SetHttpsScanningSettings(
                        newSettings,
                        new CACertificateInformation { RawCACertificate = rawCertificate });

                    // Cleared only after a successful save, so a failed save keeps the certificate
                    // available for the next attempt.
                    Session["RawCertificate"] = null;

                    // Disabling Google search HTTPS redirect on HTTPS job enable
                    if(newSettings.Enabled) {
                        // The search engine settings are read, changed and written back, so only
                        // IsGoogleHttpsRedirectEnabled changes.
                        var searchEnginesSettings = GeneralSettingsService.GetSearchEnginesSettings();
                        searchEnginesSettings.IsGoogleHttpsRedirectEnabled = false;
                        GeneralSettingsService.SetSearchEnginesSettings(searchEnginesSettings);
                    }                    

                    return Json(new { redirectUrl = Url.Action("Https", "ProxySettings", new { isForPostInstall = isForPostInstall }) });
                }
                catch (Exception exception)
                {
                    HandleSettingsException(exception);
                }
            }

            return Json(false, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// jsTicks is a millisecond count from Constants.JsMinDate; the new certificate is valid
        /// from the current UTC time until that converted date.
        /// </summary>
        [AjaxOnly]
        public ActionResult CreateCertificate(string name, long jsTicks)
        {
            var expiration = ConvertToLocalDateFormat(jsTicks); 

            var certificateInformation = ProxySettingsService.CreateCACertificate(name, DateTime.UtcNow, expiration);

            // Both session values are overwritten, replacing any certificate created or imported
            // earlier in the session.
            Session["RawCertificate"] = certificateInformation.RawCACertificate;
            Session["RawCertificateName"] = name;

            // ExpirationDateString is parsed with en-US rules (month first, so "03/04/2030" is
            // March 4) and then reformatted with the Constants date and time formats in the
            // invariant culture.
            var todateTimeInfo = new System.Globalization.CultureInfo("en-US", false).DateTimeFormat;
            var date = Convert.ToDateTime(certificateInformation.ExpirationDateString, todateTimeInfo);
            var expirationDate = date.ToString($"{Constants.DateFormat} {Constants.TimeFormat}", System.Globalization.CultureInfo.InvariantCulture);

            return Content(string.Format(Resources.CertifcateExpires, certificateInformation.IssuerName, expirationDate));
        }

        /// <summary>
        /// Stores the upload under a random name in App_Data while keeping the original extension,
        /// e.g. "ca.pfx" becomes eight random characters plus ".pfx"; ImportCertificate later reads
        /// the path from the session.
        /// </summary>
        [HttpPost]
        public ActionResult SaveCertificate(HttpPostedFileBase certificate)
        {
            var fileName = Path.GetFileNameWithoutExtension(Path.GetRandomFileName()) + Path.GetExtension(Path.GetFileName(certificate.FileName));
            var filePath = Path.Combine(Server.MapPath("~/App_Data"), fileName);

            // The path is stored in the session before the file is written, so it is already set
            // if SaveAs throws.
            Session["CertificatePath"] = filePath;

            certificate.SaveAs(filePath);
            
            return Content(string.Empty);
        }

        /// <summary>
        /// Reads the file saved by SaveCertificate; an empty password selects the unprotected
        /// import, any other value the password-protected one.
        /// </summary>
        [AjaxOnly]
        public ActionResult ImportCertificate(string password)
        {
            var path = Session["CertificatePath"] != null ? Session["CertificatePath"] as string : null;

            CACertificateInformation certificateInformation = null;

            if (string.IsNullOrEmpty(password))
            {
                certificateInformation = ProxySettingsService.ImportCACertificate(path);
            }
            else
            {
                certificateInformation = ProxySettingsService.ImportProtectedCACertificate(path, password);
            }

            // Puts the imported bytes where SaveHttps expects them, just as CreateCertificate does
            // for a new certificate.
            Session["RawCertificate"] = certificateInformation.RawCACertificate;
            Session["RawCertificateName"] = certificateInformation.IssuerName;

            // The expiration string is shown as the service returns it, without the reformatting
            // that CreateCertificate applies.
            return Content(string.Format(Resources.CertifcateExpires, certificateInformation.IssuerName, certificateInformation.ExpirationDateString));
        }

        /// <summary>
        /// type is cast to SslCertificateType for the export; type 0 gives a .cer file, any other
        /// value a .pfx file, e.g. type 1 with no name downloads "WebMonitor.pfx".
        /// </summary>
        [HttpGet]
        public FileResult ExportCertificate(int type, string certificateName)
        {
            certificateName = string.IsNullOrEmpty(certificateName) ? "WebMonitor" : certificateName;

            const string CertificateContentType = "application/x-x509-ca-cert";
            const string Pkcs12ContentType = "application/x-pkcs12";

            return File(
                ProxySettingsService.ExportCACertificate((SslCertificateType)type),
                type == 0 ? CertificateContentType : Pkcs12ContentType,
                type == 0 ? $"{certificateName}.cer" : $"{certificateName}.pfx");
        }

        /// <summary>
        /// The view receives the negation of ShowWarningForProxyAuthOff, so a stored true gives
        /// false.
        /// </summary>
        [ChildActionOnly]
        public ActionResult ProxyAuthDisableWarningModal()
        {
            bool showWarning = !GeneralSettingsService.GetWarningModalShowFlags().ShowWarningForProxyAuthOff;
            return PartialView(showWarning);
        }

        /// <summary>
        /// Returns the filter-rule and authorization-rule counts in one JSON object for a GET
        /// request.
        /// </summary>
        [AjaxOnly]
        public JsonResult GetUsersRelatedRulesCount()
        {
            var rulesCount = FilterRuleSettingsService.GetRulesInfo().Count();
            var authorizationRulesCount = AuthorizationSettingsService.GetAuthorizationRulesSettings().Count();

            return Json(new { filterRulesCount = rulesCount, authorizationCount = authorizationRulesCount }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// The page is editable only in gateway mode, on an operating system the service supports,
        /// and when IsIsaTMGInstalled returns false.
        /// </summary>
        public ActionResult TransparentProxy(bool isForPostInstall = false)
        {
            var transparentProxySettings = ProxySettingsService.GetTransparentProxySettings();
            var transparentProxySettingsModel = Mapper.Map<TransparentProxy>(transparentProxySettings);
            var transparentProxyGeneralSettings = ProxySettingsService.GetProxySettings();

            var isOperatingSystemSupportedByShield = ProxySettingsService.IsOperatingSystemSupportedByShield();

            var isIsaTMGInstalled = ProxySettingsService.IsIsaTMGInstalled();

            ViewBag.IsEditable = Mapper.Map<NetworkConfiguration>(transparentProxyGeneralSettings.NetworkConfiguration) == NetworkConfiguration.GatewayMode 
                && isOperatingSystemSupportedByShield && !isIsaTMGInstalled;

            // The running state is queried only when transparent mode is enabled, and a failed
            // query shows as inactive; otherwise ViewBag.IsActive is not set.
            if(transparentProxySettingsModel.Enabled)
            {
                try
                {
                    ViewBag.IsActive = ShieldControllerService.IsActive();
                }
                catch
                {
                    ViewBag.IsActive = false;
                }
            }

            // platform is detected on shield service machine and setting properties from there is not propriet
            ViewBag.IsOsSupported = isOperatingSystemSupportedByShield;
            // IsTransparentProxyTesting comes from the session, where SaveTransparentProxy sets it
            // and TestTransparentProxy resets it to false; it defaults to false when absent.
            ViewBag.IsForPostInstall = isForPostInstall;

            // used in login page
            ViewBag.IsTransparentProxyTesting = Session["IsTransparentProxyTesting"] != null ? Session["IsTransparentProxyTesting"] : false;

            ViewBag.IsIsaTMGInstalled = isIsaTMGInstalled;

            // A request counts as remote when its referrer host differs from the request host; a
            // request without a referrer counts as local.
            ViewBag.IsRemoteAccess = Request.UrlReferrer != null && Request.UrlReferrer.Host != Request.Url.Host;
            
            return PartialView(transparentProxySettingsModel);
        }

        /// <summary>
        /// Stores the transparent settings and then applies them to the running redirection; if
        /// applying fails, the previous settings are written back and the form is re-rendered with
        /// the error.
        /// </summary>
        [HttpPost]
        public JsonResult SaveTransparentProxy(TransparentProxy transparentProxySettings, bool isForPostInstall = false, bool isTransparentProxyTesting = false)
        {
            // Set before validation, so the flag persists even when the save fails.
            Session["IsTransparentProxyTesting"] = isTransparentProxyTesting;
            ViewBag.IsTransparentProxyTesting = isTransparentProxyTesting;

            // Captured before anything is stored, so the rollback paths below can restore it.
            var oldTransparentProxySettingsModel = Mapper.Map<TransparentProxy>(ProxySettingsService.GetTransparentProxySettings());

            // Fixed values, unlike the TransparentProxy action, which derives these flags from the
            // service.
            ViewBag.IsEditable = true;
            ViewBag.IsOsSupported = true;
            ViewBag.IsIsaTMGInstalled = false;
            ViewBag.IsRemoteAccess = Request.UrlReferrer != null && Request.UrlReferrer.Host != Request.Url.Host;

            if (!transparentProxySettings.Enabled)
            {
                // When disabled, the posted port is neither validated nor stored; the previously
                // stored port is kept.
                ModelState.Remove("TransparentProxyPort");
                transparentProxySettings.TransparentProxyPort = oldTransparentProxySettingsModel.TransparentProxyPort;
            }

            // Same check as in SaveGeneral, using the key TransparentExcludedIps.
            if (transparentProxySettings.AuthenticationEnabled && transparentProxySettings.ExcludedIps != null && transparentProxySettings.ExcludedIps.Any())
            {
                foreach (string ip in transparentProxySettings.ExcludedIps)
                {
                    if (!NetworkService.ValidateIpv4MultiFormat(ip))
                    {
                        ModelState.AddModelError("TransparentExcludedIps", Resources.ValidationInvalidIP);
                    }
                }
            }

            var proxySettings = ProxySettingsService.GetProxySettings();

            // The counterpart of the SaveGeneral rule: chained proxy and transparent mode cannot
            // both be on.
            if (proxySettings.ChainedProxyEnabled && transparentProxySettings.Enabled)
            {
                // TMG does not support transparent proxy mode with chained proxy
                ModelState.AddModelError("ChainedProxy", Resources.TransparentProxyChainedProxy);
            }

            if (ModelState.IsValid)
            {
                try
                {
                    // save proxy settings first
                    SetTransparentProxySettings(transparentProxySettings);

                    // save shield settings and apply the settings to the Shield
                    if (transparentProxySettings.Enabled)
                    {
                        try
                        {
                            // Stopping and then starting makes redirection pick up the settings
                            // stored just before.
                            ShieldControllerService.StopRedirection();
                            ShieldControllerService.StartRedirection();
                        }
                        catch (ShieldException e)
                        {
                            // Rethrows the same exception type with a resource message; if that
                            // type cannot be created from one string argument, Activator throws
                            // instead, and the general catch below handles it.
                            throw (ShieldException)Activator.CreateInstance(e.GetType(), Resources.UnableToStartTransparentMode);
                        }
                    }
                    else
                    {
                        try
                        {
                            // stop the service to close the WFP port we opened
                            ShieldControllerService.StopRedirection();
                        }
                        catch (ShieldException e)
                        {
                            throw (ShieldException)Activator.CreateInstance(e.GetType(), Resources.UnableToStopTransparentMode);
                        }
                        catch (Exception)
                        {
                            // Failures other than ShieldException while stopping leave the new
                            // settings stored without rollback and still return the redirect.
                            return Json(new { redirectUrl = Url.Action("TransparentProxy", "ProxySettings", new { isForPostInstall = isForPostInstall }) });
                        }
                    }

                    return Json(new { redirectUrl = Url.Action("TransparentProxy", "ProxySettings", new { isForPostInstall = isForPostInstall }) });
                }
                catch (ShieldException e)
                {
                    // Restores the settings that were stored before this request, so the stored
                    // state matches the redirection that failed to change.
                    SetTransparentProxySettings(oldTransparentProxySettingsModel);

                    ModelState.AddModelError("ShieldInititalizationError", e.Message);

                    // The view is rendered with the posted model, not the restored one, so the
                    // user's input stays in the form.
                    return Json(new { view = RenderRazorViewToString("TransparentProxy", transparentProxySettings, isForPostInstall) });
                }
                catch (Exception)
                {
                    SetTransparentProxySettings(oldTransparentProxySettingsModel);

                    ModelState.AddModelError("ShieldInititalizationError", Resources.TransparentModeNotWorking);

                    return Json(new { view = RenderRazorViewToString("TransparentProxy", transparentProxySettings, isForPostInstall) });
                }
            }

            return Json(new { view = RenderRazorViewToString("TransparentProxy", transparentProxySettings, isForPostInstall) });
        }

        [AjaxOnly]
        public JsonResult GetCurrentProxySettings()
        {
            var settings = ProxySettingsService.GetProxySettings();
            var transparentProxySettings = ProxySettingsService.GetTransparentProxySettings();

            // Tells the client whether transparent mode is on and whether the general
            // configuration is simple proxy mode.
            return Json(
                new 
                { 
                    transparentProxyEnabled = transparentProxySettings.Enabled, 
                    simpleProxyMode = Mapper.Map<NetworkConfiguration>(settings.NetworkConfiguration) == NetworkConfiguration.SimpleProxyMode 
                }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Starts redirection only if it is not already active, then runs the test; the session
        /// testing flag is reset only if the test call returns.
        /// </summary>
        [AjaxOnly]
        public ActionResult TestTransparentProxy(TransparentProxy transparentProxySettings)
        {
            // start shield if not already started  
            StartShield();
            
            var testResult = ProxySettingsService.TestTransparentProxy();
            Session["IsTransparentProxyTesting"] = false;

            return Json(new
            {
                success = testResult,
                messageOnOk = Resources.TestTransparentProxyOK,
                messageOnFailed = Resources.TestTransparentProxyFailed
            });
        }

        [AjaxOnly]
        public JsonResult ValidateTransparentProxyPort(int transparentProxyPort)
        {
            var proxySettings = ProxySettingsService.GetProxySettings();
            // Compares only with the general listening port; the error text is always included,
            // and success decides whether it applies.
            return Json(new { success = transparentProxyPort != proxySettings.Port, error = Resources.TransparentProxyPortAndProxyPortEqualError }, JsonRequestBehavior.AllowGet);
        }

        [AjaxOnly]
        public JsonResult CheckChainProxyAvailableIP(string ChainProxyIp)
        {
            // Returns the error message as the JSON value when the IP is one of the local proxy
            // IPs, and true otherwise.
            if (ProxySettingsService.GetAvailableProxyIps().Contains(ChainProxyIp))
                return Json(Resources.ChainedProxyLocalAddress, JsonRequestBehavior.AllowGet);
            else
                return Json(true, JsonRequestBehavior.AllowGet);
        }

        [AjaxOnly]
        public JsonResult ValidateCachingPath(string CachingPath)
        {
            // Repeats the SaveCaching path checks but returns the first failing message instead of
            // collecting errors.
            if (!IsValidPathCharacters(CachingPath))
            {
                return Json(Resources.IllegalCharacterInPath, JsonRequestBehavior.AllowGet);
            }

            // Directory does not exist
            if (!Path.GetFullPath(CachingPath).Equals(Path.GetFullPath(ProxySettingsService.GetDefaultCachePath()), StringComparison.InvariantCultureIgnoreCase)
                 && !String.IsNullOrEmpty(CachingPath))
            {
                if (!Directory.Exists(CachingPath))
                {
                    return Json(Resources.CachingPathDoesNotExist, JsonRequestBehavior.AllowGet);
                }

                //Directory is equal to the system's root directory
                string cachingDirectoryDrive = CachingPath.EndsWith(":") ? CachingPath.Replace(":", ":\\") : CachingPath;

                if (Path.GetPathRoot(Environment.SystemDirectory + Path.DirectorySeparatorChar).Equals(cachingDirectoryDrive, StringComparison.InvariantCultureIgnoreCase))
                {
                    return Json(Resources.CachingPathIsSystemRoot, JsonRequestBehavior.AllowGet);
                }

                if (IsSpecialFolder(CachingPath))
                {
                    // Unlike SaveCaching, the prefix test uses the path as typed, without the
                    // bare-drive conversion.
                    var path = CachingPath.TrimEnd('\\');
                    var landetroRootPath = RegistryHelper.GetValue<string>("SOFTWARE\\LANDETRO\\WebMonitor", "Path", value => Convert.ToString(value));
                    if (!path.StartsWith(landetroRootPath))
                    {
                        return Json(Resources.CachingPathIsSpecialFolder, JsonRequestBehavior.AllowGet);
                    }
                }
            }
            return Json(true, JsonRequestBehavior.AllowGet);
        }

        [AjaxOnly]
        public JsonResult ValidateCachingFolderEmpty(string CachingPath)
        {
            // The emptiness check runs only for valid, non-default paths of an existing folder.
            if(IsValidPathCharacters(CachingPath) && !Path.GetFullPath(CachingPath).Equals(Path.GetFullPath(ProxySettingsService.GetDefaultCachePath()), StringComparison.InvariantCultureIgnoreCase)
                 && Directory.Exists(CachingPath) && Directory.EnumerateFileSystemEntries(CachingPath).Any())
            {
                // A folder holding any file or subfolder fails, e.g. one with a single empty
                // subfolder.
                return Json( new { success = false, error = Resources.CachingPathFolderIsNotEmpty }, JsonRequestBehavior.AllowGet);
            }

            return Json( new { success = true }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Checks each Environment.SpecialFolder value; folders with no path on this machine return
        /// an empty string and are skipped, and any path inside a special folder also counts, e.g.
        /// a subfolder of the Windows folder.
        /// </summary>
        private bool IsSpecialFolder(string path)
        {
            if (String.IsNullOrEmpty(path))
            {
                return false;
            }

            // DirectoryInfo resolves a relative path against the current directory, so FullName is
            // absolute for the prefix comparison.
            var folder = new DirectoryInfo(path);

            foreach (Environment.SpecialFolder specialFolder in Enum.GetValues(typeof(Environment.SpecialFolder)))
            {
                var specialFolderPath = Environment.GetFolderPath(specialFolder);
                if (specialFolderPath != string.Empty && folder.FullName.StartsWith(specialFolderPath, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        #region Private methods

        private DateTime ConvertToLocalDateFormat(long jsTicks)
        {
            // Adds the milliseconds to Constants.JsMinDate, e.g. 86,400,000 gives one day later,
            // and converts the result to local time.
            return Constants.JsMinDate.AddMilliseconds(jsTicks).ToLocalTime();
        }

        private LanAdapter[] GetLocalLanAdapters()
        {
            // Each network device becomes one adapter holding its name and an array of its IPs.
            IEnumerable<LanAdapter> lanAdapters = NetworkService.GetNetworkDevices().Select(s => new LanAdapter() { Name = s.DeviceName, AvailableIps = s.DeviceIps.ToArray() });

            return lanAdapters.ToArray();
        }
        
        /// <summary>
        /// Path.GetFullPath throws ArgumentException for illegal characters, and for null
        /// (ArgumentNullException derives from it) or empty input, so all of these return false
        /// after a warning trace.
        /// </summary>
        private bool IsValidPathCharacters(string path)
        {
            var isValid = false;

            try
            {
                Path.GetFullPath(path);
                isValid = true;
            }
            catch(ArgumentException ex)
            {
                Trace.TraceEvent(System.Diagnostics.TraceEventType.Warning, 0, $"Check cache path for invalid characters: {ex} ");
            }

            return isValid;
        }

        /// <summary>
        /// Converts the view model into the service data object; a null ExcludedIps list is stored
        /// as an empty list.
        /// </summary>
        private void SetTransparentProxySettings(TransparentProxy settings)
        {
            ProxySettingsService.SetTransparentProxySettings(
                new TransparentProxySettingsData()
                {
                    Enabled = settings.Enabled,
                    TransparentProxyPort = settings.TransparentProxyPort,
                    InheritGeneralProxyAuthSettings = settings.InheritGeneralProxyAuthSettings,
                    AuthenticationEnabled = settings.AuthenticationEnabled,
                    BasicAuthenticationEnabled = settings.BasicAuthenticationEnabled,
                    ExcludedIps = (settings.ExcludedIps == null) ? Enumerable.Empty<string>().ToList() : settings.ExcludedIps.ToList()
                });
        }

        /// <summary>
        /// Checking IsActive first means an already running redirection is not restarted.
        /// </summary>
        private void StartShield()
        {
            if (!ShieldControllerService.IsActive())
            {
                ShieldControllerService.StartRedirection();
            }
        }

        #endregion Private methods
    }
}
