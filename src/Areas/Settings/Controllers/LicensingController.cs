/*
 * Backs the licensing settings page. Index renders the current license, and UpdateLicense, which
 * accepts only AJAX requests, submits a trimmed key to LicensingService and returns the refreshed
 * data as JSON. Both actions build their model through GetLicenseInformation, which copies the
 * service data into the view model, formats the subscription end, blanks the evaluation key and
 * works out how many user licenses remain.
 */
using System;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Areas.Settings.Models;
using LANDETRO.WebMonitor.UI.Helpers;
using LANDETRO.WebMonitor.UI.Infrastructure;
using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Controllers
{
    [ViewSettingsAuthorize]
    public class LicensingController : ControllerBase
    {
        private const string evaluationKey = "Evaluation";

        public ActionResult Index()
        {
            LicenseInformation licenseInfo = GetLicenseInformation();
            
            return View(licenseInfo);
        }
        
        [AjaxOnly]
        public JsonResult UpdateLicense(string licenseKey)
        {
            if (!String.IsNullOrEmpty(licenseKey) && LicensingService.SetLicenseKey(licenseKey.Trim()))
            {
                LicenseInformation licenseInfo = GetLicenseInformation();

                return Json(licenseInfo); 
            }
            
            // An empty JSON string is returned both when no key was sent and when SetLicenseKey
            // returns false, so the client gets no license data in either case.
            return Json(string.Empty);
        }

        
        private LicenseInformation GetLicenseInformation()
        {
            var license = LicensingService.GetLicenseInformation();
            // When this converted date equals DateTime.MinValue, the raw Subscription text is
            // shown unchanged; otherwise SubscriptionEnd becomes the EndsOn resource followed by
            // the short date.
            var subscriptionDate = license.Subscription.ConvertSubscriptionInfoToDate();

            var result = new LicenseInformation
            {
                IsValid = license.IsValid,
                LicenseKey = license.LicenseKey,
                BuildVersion = license.BuildVersion,
                LicenseStatus = license.LicenseStatus,
                ProductVersion = license.ProductVersion,
                SubscriptionEnd = subscriptionDate.Equals(DateTime.MinValue) ? license.Subscription : 
                string.Format("{0} {1}", Resources.Resources.EndsOn, subscriptionDate.ToShortDateString()),
                TotalUserLicenses = license.TotalUserLicenses,
                UsedUserLicenses = license.UsedUserLicenses
            };
            // A key that matches "Evaluation" in any letter case is replaced with an empty string,
            // so the page shows no license key.
            if(!string.IsNullOrWhiteSpace(result.LicenseKey) &&
                result.LicenseKey.Equals(LicensingController.evaluationKey, StringComparison.InvariantCultureIgnoreCase))
            {
                result.LicenseKey = string.Empty;
            }
            result.IsOemLicense = LicensingService.GetIsOemLicense();

            int total = 0;
            int used = 0;
            
            // Both counts must parse as integers. Because && short-circuits, used is not parsed
            // when total fails. For example, "10" and "3" give a remaining count of 7, while a
            // non-numeric total sets ShowRemaining false and leaves RemainingUserLicenses unset.
            bool showRemaining = Int32.TryParse(result.TotalUserLicenses, out  total) &&
                                 Int32.TryParse(result.UsedUserLicenses, out used);

            result.ShowRemaining = showRemaining;
            if(showRemaining)
            {
                result.RemainingUserLicenses = total - used;
            }
            return result;
        }
    }
}
