/*
 * Serves the activity-logging settings panel, which combines logging options and the anonymization
 * switch in one ActivityLogging view model. The GET Index reads both from GeneralSettingsService,
 * mapping the logging part with AutoMapper. The POST Index validates the anonymization change,
 * rebuilds the whole SettingsOptions from the stored values, and then writes the logging options
 * back. It answers with JSON: Success carrying the Index URL, or Fail carrying the re-rendered
 * Index view with its validation errors.
 */
using AutoMapper;
using LANDETRO.WebMonitor.UI.Areas.Settings.Models;
using LANDETRO.WebMonitor.UI.Infrastructure;
using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;
using LANDETRO.WebMonitor.UI.Services.Models;
using LoggingOptions = LANDETRO.WebMonitor.UI.Services.Models.LoggingOptions;
using SettingsOptions = LANDETRO.WebMonitor.UI.Services.Models.SettingsOptions;
using ActivityLogging = LANDETRO.WebMonitor.UI.Areas.Settings.Models.ActivityLogging;
using System;
using System.Web.Mvc;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Controllers
{
    [ViewSettingsAuthorize]
    [ValidateAntiForgeryTokenOnAllJsonPosts]
    public class ActiviyLoggingController : ControllerBase
    {
        public ActionResult Index()
        {
            LoggingOptions logOptions = GeneralSettingsService.GetLoggingSettings();
            SettingsOptions sOptions = GeneralSettingsService.GetSettingsOptions();
            ActivityLogging settings = new ActivityLogging
            {
                LoggingSettings = Mapper.Map<LoggingSettings>(logOptions),
                AnonimizationSettings = new AnonimizationSettings
                {
                    IsEnabled = sOptions.AnonymizationEnabled
                }
            };

            return PartialView(settings);
        }

        public ActionResult Logging()
        {
            return PartialView();
        }

        public ActionResult Anonimization()
        {
            return PartialView();
        }

        [HttpPost]
        public ActionResult Index(ActivityLogging settings)
        {
            var currentSettings = GeneralSettingsService.GetSettingsOptions();

            // Records the stored anonymization state before this request, so a re-rendered form
            // can see what it was.
            ViewBag.PreviousState = currentSettings.AnonymizationEnabled;
            // Passwords only matter when the flag changes. Turning it off drops the Confirm
            // errors, and both passwords must pass ValidateAnonimizationPassword: the first is
            // checked with true and the second with false. Turning it on leaves the Confirm
            // entries in ModelState, so their model validation still applies. For example, if
            // anonymization is stored as on and the user submits off with a wrong Password2, an
            // error is added under Password2 and the method returns Fail.
            if (currentSettings.AnonymizationEnabled != settings.AnonimizationSettings.IsEnabled)
            {
                if (!settings.AnonimizationSettings.IsEnabled)
                {
                    ModelState.Remove("AnonimizationSettings.Confirm1");
                    ModelState.Remove("AnonimizationSettings.Confirm2");

                    if (!GeneralSettingsService.ValidateAnonimizationPassword(true, settings.AnonimizationSettings.Password1))
                        ModelState.AddModelError("AnonimizationSettings.Password1", Resources.Resources.OptionsAnonymizationInvalidPassword);
                    if (!GeneralSettingsService.ValidateAnonimizationPassword(false, settings.AnonimizationSettings.Password2))
                        ModelState.AddModelError("AnonimizationSettings.Password2", Resources.Resources.OptionsAnonymizationInvalidPassword);
                }
            }
            else
            {
                // The flag is unchanged, so the confirmation fields are not required and their
                // errors are dropped.
                ModelState.Remove("AnonimizationSettings.Confirm1");
                ModelState.Remove("AnonimizationSettings.Confirm2");
            }

            if (ModelState.IsValid)
            {
                // A new object is filled instead of editing currentSettings. Every field that
                // should survive is copied explicitly, so a field not copied here is saved with
                // its default value. The passwords stay unset when anonymization is off.
                var sOptions = new SettingsOptions();
                sOptions.DownloadedFilesRetention = currentSettings.DownloadedFilesRetention;
                sOptions.Language = currentSettings.Language;
                sOptions.AnonymizationEnabled = settings.AnonimizationSettings.IsEnabled;
                if (settings.AnonimizationSettings.IsEnabled)
                {
                    // Posted passwords replace the stored ones only when both are present.
                    // Otherwise, for example when anonymization was already on and the user left
                    // them blank, both stored passwords are kept.
                    if (settings.AnonimizationSettings.Password1 != null && settings.AnonimizationSettings.Password2 != null)
                    {
                        sOptions.Password1 = settings.AnonimizationSettings.Password1;
                        sOptions.Password2 = settings.AnonimizationSettings.Password2;
                    }
                    else
                    {
                        sOptions.Password1 = currentSettings.Password1;
                        sOptions.Password2 = currentSettings.Password2;
                    }
                }
                sOptions.TemporaryWhitelistHours = currentSettings.TemporaryWhitelistHours;
                sOptions.ProxyArrayIpAddress = currentSettings.ProxyArrayIpAddress;

                // Settings options are written before logging options. If the second call throws,
                // the first write has already happened.
                try
                {
                    GeneralSettingsService.SetSettingsOptions(sOptions);
                    GeneralSettingsService.UpdateLoggingSettings(Mapper.Map<LoggingOptions>(settings.LoggingSettings));
                }
                catch (Exception ex)
                {
                    // The exception goes to HandleSettingsException, and the user gets the form
                    // back rather than a success URL.
                    HandleSettingsException(ex);
                    return Json(new Fail<string>(RenderRazorViewToString("Index", settings)));
                }

                return Json(new Success<string>(Url.Action("Index", "ActiviyLogging")));
            }

            return Json(new Fail<string>(RenderRazorViewToString("Index", settings)));
        }
    }
}
