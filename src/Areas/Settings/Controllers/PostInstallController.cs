/*
 * Drives the post-install wizard. Index and Sidebar render the wizard shell with IsForPostInstall
 * set, Step1 to Step7 return the step partials, and JSON endpoints check and store the admin
 * service credentials and report system information. IsStandaloneVersion decides Step3's model,
 * the number shown in Step6 and whether the proxy configuration guide is reachable. SetFinishState
 * closes the wizard: if it is not yet marked finished, it schedules two web-services reports,
 * updates the policies timestamp and then sets the completion flag.
 */
using AutoMapper;
using LANDETRO.WebMonitor.UI.Areas.Settings.Models;
using LANDETRO.WebMonitor.UI.Infrastructure;
using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;
using LANDETRO.WebMonitor.UI.Services.Models;
using DatabaseType = LANDETRO.WebMonitor.UI.Services.Models.DatabaseType;
using NetworkConfiguration = LANDETRO.WebMonitor.UI.Areas.Settings.Models.NetworkConfiguration;
using NotificationsSettings = LANDETRO.WebMonitor.UI.Services.Models.NotificationsSettings;
using ProxySettings = LANDETRO.WebMonitor.UI.Services.Models.ProxySettings;
using System;
using System.Linq;
using System.Web.Mvc;

using LANDETRO.WebMonitor.UI.Common.Extensions;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Controllers
{
    public class PostInstallController : ControllerBase
    {
        /// <summary>
        /// NoStore asks browsers and proxies not to store the page, and the server keeps the output
        /// for at most one second.
        /// </summary>
        [OutputCache(NoStore = true, Duration = 1, VaryByParam = "None")]
        public ActionResult Index()
        {
            SettingsModel model = new SettingsModel();
            model.IsForPostInstall = true;
            model.IsStandaloneVersion = IsStandaloneVersion();

            return View(model);
        }

        public ActionResult Sidebar()
        {
            var model = new SidebarModel();
            model.SelectItemLink = string.Empty;
            model.IsForPostInstall = true;
            model.IsStandaloneVersion = IsStandaloneVersion();

            return PartialView("Sidebar", model);
        }

        /// <summary>
        /// isForTransparent defaults to false and ends up in the model's IsForTransparentSection.
        /// </summary>
        public PartialViewResult PostInstallConnectionDiagram(bool isForTransparent=false)
        {
            return PartialView(GetDiagramModel(isForTransparent));
        }

        public PartialViewResult Step1()
        {
            // Each request for this step asks the proxy service to create the default CA
            // certificate, valid for ten years from the current UTC time.
            ProxySettingsService.CreateDefaultCaCertificate("LANDETRO_WebMon_Beta_Cert", DateTime.UtcNow.AddYears(10));
            return PartialView();
        }

        public PartialViewResult Step2()
        {
            return PartialView();
        }

        public PartialViewResult Step3()
        {
            return PartialView(IsStandaloneVersion());
        }

        public PartialViewResult Step4()
        {
            return PartialView();
        }

        public PartialViewResult Step5()
        {
            return PartialView();
        }

        public PartialViewResult Step6()
        {
            // The same step is numbered 6 in the standalone version and 3 otherwise.
            ViewBag.StepNumber = IsStandaloneVersion() ? 6 : 3;
            return PartialView();
        }

        public PartialViewResult Step7()
        {
            return PartialView();
        }

        public ActionResult BrowseProxyConfigGuide()
        {
            var settings = ProxySettingsService.GetTransparentProxySettings();
            bool isRedirectEnabled = settings.Enabled;

            // The guide is shown only for the standalone version with the transparent proxy
            // disabled; in every other case the user is sent to the Home index.
            if (isRedirectEnabled || !IsStandaloneVersion())
            {
                return RedirectToAction("Index", "Home", new { area = "Home" });
            }

            return View();
        }

        public JsonResult ValidateAdminCredentials(string username, string password)
        {
            try
            {
                Credentials credentials = new Credentials();
                credentials.UserName = username;
                credentials.Password = password;

                // The user's existence is checked through NetworkService first, and an unknown
                // user gets Fail without the service being called. The three exception types below
                // are turned into Fail messages, and any other exception is not caught here. Every
                // Fail carries "false" plus a message formatted with the user name.
                if (NetworkService.ValidateUser(username))
                {
                    WebMonServiceControllerService.ValidateAdminCredentials(credentials);
                }
                else
                {
                    return Json(new Fail<string, string>("false", string.Format(Resources.Resources.UnknownUserErrorMessageFormat, username)));
                }

                return Json(new Success<string, string>("true", Resources.Resources.AdminCredentialsValid));
            }
            catch (WrongPasswordException)
            {
                return Json(new Fail<string, string>("false", string.Format(Resources.Resources.WrongPasswordErrorFormat, username)));
            }
            catch (UserNotFoundException)
            {
                return Json(new Fail<string, string>("false", string.Format(Resources.Resources.UnknownUserErrorMessageFormat, username)));
            }
            catch (UserNotAnAdministratorException)
            {
                return Json(new Fail<string, string>("false", string.Format(Resources.Resources.UserIsNotAnAdministratorErrorFormat, username)));
            }
        }

        public JsonResult SaveAdminCredentials(string username, string password)
        {
            try
            {
                Credentials credentials = new Credentials();
                credentials.UserName = username;
                credentials.Password = password;
                // The privilege is enabled before the credentials are assigned, so if it fails,
                // SetServicesCredentials is not called. Every exception ends in the same formatted
                // error, which names only the user.
                WebMonServiceControllerService.EnableServicePrivilege(credentials);
                WebMonServiceControllerService.SetServicesCredentials(credentials);
                return Json(new Success<string>("true"));
            }
            catch
            {
                return Json(new Fail<string, string>("false", string.Format(Resources.Resources.AdminCredentialsErrorFormat, username)));
            }
        }

        public JsonResult CollectSystemInfo()
        {
           // WPAD is reported as enabled when at least one WPAD address is returned.
           return Json(new
                {
                    OsVersion = System.Environment.OSVersion.VersionString,
                    NetworkAdaptersCount = NetworkService.GetNetworkDevices().Count(),
                    IsWPADEnabled = ProxySettingsService.GetWpadAddresses().Count() > 0,
                    IsStandaloneVersion = this.IsStandaloneVersion()
                });
        }

        public void RestartServices()
        {
            WebMonServiceControllerService.RestartServices();
        }

        [AjaxOnly]
        public void SetFinishState()
        {
            // The completion flag is set last, so once it is set, later calls do nothing. If an
            // earlier step throws, the flag stays unset, and a later call repeats the scheduling.
            if (!GeneralSettingsService.IsWebMonPostInstallFinished())
            {
                this.ScheduleWebServicesReports("WebServicesAccessWebsites");
                this.ScheduleWebServicesReports("WebServicesAccessApplications");
                FilterRuleSettingsService.UpdatePoliciesTimeStamp();
                GeneralSettingsService.SetWebMonPostInstallComplete();
            }
        }

        /// <summary>
        /// Schedules the report only when administrative emails exist. It runs once, two days from
        /// local now, with the PDF sent to those addresses. For example, finishing at 10:00 on
        /// Monday schedules it for 10:00 on Wednesday.
        /// </summary>
        private void ScheduleWebServicesReports(string reportID)
        {
            NotificationsSettings notificationsSettings = GeneralSettingsService.GetNotificationsSettings();
            var administrationEmails = notificationsSettings.AdministrativeEmails;
            if (!administrationEmails.IsNullOrEmpty())
            {
                var report = ReportSettingsService.GetReportData(reportID);
                report.Schedule.ScheduleEnabled = true;
                report.Schedule.ScheduleType = ReportScheduleType.RunOnceOnSetDate;
                report.Schedule.RunOnceDateTime = DateTime.Now.AddDays(2);// schedule to run after 2 days after the end of the wizard
                report.Distribution.EmailRecipientsPDF = administrationEmails;
                report.Distribution.DistributePDF = true;
                ReportSettingsService.UpdateReportData(report);
            }
        }
        /// <summary>
        /// Gathers proxy, HTTPS and database settings into the diagram model. IsFBirdInUse is true
        /// only when the database type is Firebird.
        /// </summary>
        private ProxyConnectionDiagramModel GetDiagramModel(bool isForTransparent=false)
        {
            ProxySettings settings = ProxySettingsService.GetProxySettings();
            var httpsSettings = ProxySettingsService.GetHttpsScanningSettings();
            var dbSettings = GeneralSettingsService.GetDatabaseSettings();

            return new ProxyConnectionDiagramModel
            {
                NetworkConfiguration = Mapper.Map<NetworkConfiguration>(settings.NetworkConfiguration),
                IsWPADEnabled = settings.UseWpad,
                IsHttpsEnabled = httpsSettings.Enabled,
                IsFBirdInUse = dbSettings.DatabaseType == DatabaseType.Firebird,
                IsForTransparentSection=isForTransparent
            };
        }
    }
}
