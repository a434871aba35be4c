/*
 * An ASP.NET MVC settings controller for viewing and changing the automatic-update settings of
 * each scanning and filtering engine. Index loads the stored settings for every engine type from
 * AutoUpdateSettingsService, wraps each in EngineDetails and puts them into ViewBag with license
 * flags. The EngineDetails GET/POST pair edits one engine's settings, while the AJAX-only
 * UpdateAUState and UpdateNow toggle updates or start one. Each action that receives an
 * AutoUpdateEntity maps it to the service's engine type through Helpers.Converter.ToEngineType
 * before calling a service.
 */
using System;
using LANDETRO.WebMonitor.UI.Areas.Settings.Models;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Infrastructure;
using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;
using LANDETRO.WebMonitor.UI.Services;
using LANDETRO.WebMonitor.UI.Services.Models;
using LANDETRO.WebMonitor.UI.Helpers;
using LANDETRO.WebMonitor.UI.Models;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Controllers
{
    /// <summary>
    /// Because the attribute sits on the class, it applies to every action below.
    /// </summary>
    [ViewSettingsAuthorize]
    public class AutoUpdateController : ControllerBase
    {
        public ActionResult Index()
        {
            // One service call per engine type, eight in all; each result is converted to the
            // EngineDetails view model the page reads from ViewBag.
            ViewBag.BitDefender =
                Models.EngineDetails.FromEngineData(AutoUpdateSettingsService.GetAutoUpdateSettings(Services.Models.EngineType.VirusScannerOne));
            ViewBag.Vipre =
                Models.EngineDetails.FromEngineData(AutoUpdateSettingsService.GetAutoUpdateSettings(Services.Models.EngineType.VirusScannerTwo));
            ViewBag.Kaspersky =
                Models.EngineDetails.FromEngineData(AutoUpdateSettingsService.GetAutoUpdateSettings(Services.Models.EngineType.VirusScannerThree));
            ViewBag.AntiPhishing =
                Models.EngineDetails.FromEngineData(AutoUpdateSettingsService.GetAutoUpdateSettings(Services.Models.EngineType.AntiPhishing));
            ViewBag.ThreatTrack =
                Models.EngineDetails.FromEngineData(AutoUpdateSettingsService.GetAutoUpdateSettings(Services.Models.EngineType.ThreatTrackEngine));
            ViewBag.WebGrade =
                Models.EngineDetails.FromEngineData(AutoUpdateSettingsService.GetAutoUpdateSettings(Services.Models.EngineType.WebGrade));
            ViewBag.IMBlocking =
                Models.EngineDetails.FromEngineData(AutoUpdateSettingsService.GetAutoUpdateSettings(Services.Models.EngineType.IMBlocking));
            ViewBag.StreamingBlocking =
                Models.EngineDetails.FromEngineData(AutoUpdateSettingsService.GetAutoUpdateSettings(Services.Models.EngineType.StreamingBlocking));

            // Only the two module flags are taken from the license information here; per-engine
            // licensing comes from EngineStatusService below.
            var licenseInformation = LicensingService.GetLicenseInformation();

            ViewBag.IsWebFilteringActive = licenseInformation.IsWebFilteringActive;
            ViewBag.IsWebSecurityActive = licenseInformation.IsWebSecurityActive;

            // The service reports the negative condition, so each result is inverted to get a
            // "licensed" flag; only the three virus scanner engines get one.
            ViewBag.BitDefenderLicensed = !EngineStatusService.GetIsEngineNotLicensed(EngineStatusType.VirusScannerOne);
            ViewBag.VipreLicensed = !EngineStatusService.GetIsEngineNotLicensed(EngineStatusType.VirusScannerTwo);
            ViewBag.KasperskyLicensed = !EngineStatusService.GetIsEngineNotLicensed(EngineStatusType.VirusScannerThree);
            return View();
        }

        [AjaxOnly]
        [HttpPost, ValidateAntiForgeryToken]
        public void UpdateAUState(bool active, AutoUpdateEntity type)
        {

            // The current settings are loaded first and only Enabled is changed, so the stored
            // check interval and notification choice are written back unchanged.
            var autoUpdateSettings = 
                AutoUpdateSettingsService.GetAutoUpdateSettings(Helpers.Converter.ToEngineType(type));

            autoUpdateSettings.Enabled = active;
            AutoUpdateSettingsService.SetAutoUpdateSettings(autoUpdateSettings);
        }

        [HttpGet]
        public ActionResult EngineDetails(AutoUpdateEntity type)
        {
            var engine = AutoUpdateSettingsService.GetAutoUpdateSettings(Helpers.Converter.ToEngineType(type));
            return View(Models.EngineDetails.FromEngineData(engine));
        }

        [HttpPost, ValidateAntiForgeryToken]
        public ActionResult EngineDetails(EngineDetails engineDetails)
        {
            if (ModelState.IsValid)
            {

                // A new EngineData is built from the four posted form fields; nothing is read back
                // from the stored settings.
                var tempAutoUpdateSettings = new EngineData
                                                 {
                                                     CheckInterval = engineDetails.TimeSpanUpdateFrequency,
                                                     Enabled = engineDetails.AutomaticUpdateEnabled,
                                                     EngineType =
                                                         Helpers.Converter.ToEngineType(engineDetails.AutoUpdateEntity),
                                                     NotifySuccessfullUpdates = engineDetails.NotifyAdministrator
                                                 };

                try
                {
                    AutoUpdateSettingsService.SetAutoUpdateSettings(tempAutoUpdateSettings);
                }
                catch (Exception exception)
                {
                    // On a service failure the form is shown again with the user's entered values,
                    // after HandleSettingsException from the base controller has handled the
                    // exception.
                    HandleSettingsException(exception);
                    return View(engineDetails);
                }
                // Success redirects to the list page, so a browser refresh does not post the form
                // again.
                return RedirectToAction("Index", "AutoUpdate");
            }

            // Reached when model validation fails; the same form is shown with its validation
            // errors.
            return View(engineDetails);
        }

        [AjaxOnly]
        public ActionResult UpdateNow(AutoUpdateEntity type)
        {
            // The status is queried right after starting the update, so the JSON carries the
            // engine's state at that moment, inside a "data" property.
            EngineStatusService.StartUpdateForEngine(Helpers.Converter.ToEngineType(type));
            return
                Json(
                    new
                        {
                            data =
                        EngineStatusService.GetEngineUpdateStatus
                        (Helpers.Converter.ToEngineType(type))
                        });
        }

        /// <summary>
        /// ChildActionOnly restricts this action to being rendered from within another view, never
        /// requested directly by URL.
        /// </summary>
        [ChildActionOnly]
        public ActionResult AutoUpdateItem(string id, string detailsUrl, bool isEnabled, AutoUpdateEntity type,
                                           string imageUrl, string text, EngineDetails engine, bool isLicensed, string licenseMessage)
        {
            // An item shows as enabled only when it is both enabled and licensed: for example,
            // isEnabled true with isLicensed false gives IsEnabled false.
            var viewModel = new AutoUpdateItemViewModel
                                {
                                    DetailsUrl = detailsUrl, 
                                    Engine = engine,
                                    Id = id,
                                    ImageUrl = imageUrl,
                                    Text = text,
                                    IsEnabled = isEnabled && isLicensed,
                                    IsLicensed = isLicensed,
                                    LicenseMessage = licenseMessage,
                                    Type = type
                                };
            return PartialView(viewModel);
        }
    }
}
