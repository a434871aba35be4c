/*
 * Backs the general options page. The GET action copies the stored settings from
 * GeneralSettingsService into the view model. The POST action normalizes the proxy list, checks
 * the anonymization passwords only when anonymization is being switched off, saves through the
 * service and then redirects. If validation or saving fails, it redisplays the form instead. Both
 * actions put the standalone flag from the license data into ViewBag for the view.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Areas.Settings.Models;
using LANDETRO.WebMonitor.UI.Helpers;
using LANDETRO.WebMonitor.UI.Infrastructure;
using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Controllers
{
    [ViewSettingsAuthorize]
    public class OptionsController : ControllerBase
    {
        [HttpGet]
        public ActionResult Index()
        {
            var options = GeneralSettingsService.GetSettingsOptions();
            var isStandAlone = LicensingService.GetLicenseInformation().IsStandaloneVersion;
            ViewBag.IsStandaloneVersion = isStandAlone;
            var opt = new Models.SettingsOptions
            {
                DownloadedFilesRetention = options.DownloadedFilesRetention,
                AnonymizationEnabled = options.AnonymizationEnabled,
                Language = options.Language,
                TemporaryWhitelistHours = options.TemporaryWhitelistHours,
                ProxyArrayIpAddress = options.ProxyArrayIpAddress
            };
            return View(opt);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Index(Models.SettingsOptions options)
        {
            var currentOptions = GeneralSettingsService.GetSettingsOptions();
            var isStandAlone = LicensingService.GetLicenseInformation().IsStandaloneVersion;
            ViewBag.IsStandaloneVersion = isStandAlone;
            // The list is normalized before validation, so both the saved value and a redisplayed
            // form carry the cleaned text.
            options.ProxyArrayIpAddress = FormatProxyArrayIpAddress(options.ProxyArrayIpAddress);

            // Password handling depends on whether the flag changes. Turning anonymization off
            // drops the confirm entries and validates each password through the service, using
            // true for the first and false for the second. Turning it on leaves all four entries
            // in ModelState, so their binding results still count.
            if (currentOptions.AnonymizationEnabled != options.AnonymizationEnabled)
            {
                if(!options.AnonymizationEnabled)
                {
                    ModelState.Remove("Confirm1");
                    ModelState.Remove("Confirm2");
                    if(!GeneralSettingsService.ValidateAnonimizationPassword(true, options.Password1))
                    {
                        ModelState.AddModelError("Password1", Resources.Resources.OptionsAnonymizationInvalidPassword);
                    }
                    if(!GeneralSettingsService.ValidateAnonimizationPassword(false, options.Password2))
                    {
                        ModelState.AddModelError("Password2", Resources.Resources.OptionsAnonymizationInvalidPassword);
                    }
                }
            }
            else
            {
                // When the flag is unchanged, the password fields are irrelevant, so they are
                // removed from ModelState and cannot block the save.
                ModelState.Remove("Password1");
                ModelState.Remove("Confirm1");
                ModelState.Remove("Password2");
                ModelState.Remove("Confirm2");
            }

            if(ModelState.IsValid)
            {
                var newSettings = new WebMonitor.UI.Services.Models.SettingsOptions()
                {
                    DownloadedFilesRetention = options.DownloadedFilesRetention,
                    Language = options.Language,
                    AnonymizationEnabled = options.AnonymizationEnabled,
                    Password1 = options.Password1,
                    Password2 = options.Password2,
                    TemporaryWhitelistHours = options.TemporaryWhitelistHours,
                    ProxyArrayIpAddress = options.ProxyArrayIpAddress
                };
                // If saving throws, the exception goes to HandleSettingsException and the form is
                // shown again with the posted values rather than redirecting.
                try
                {
                    GeneralSettingsService.SetSettingsOptions(newSettings);
                }
                catch(Exception ex)
                {
                    HandleSettingsException(ex);
                    return View(options);
                }
                // Redirecting after a successful post makes a browser refresh repeat the GET
                // rather than the POST.
                return RedirectToAction("Index");
            }
            return View(options);
        }

        private string FormatProxyArrayIpAddress(string proxyArray)
        {
            if(String.IsNullOrEmpty(proxyArray))
                return proxyArray;

            var array = proxyArray.Trim().Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            return string.Join(";", array.Select(s => s.Trim()).Where(s => !string.IsNullOrEmpty(s)));
        }
    }
}
