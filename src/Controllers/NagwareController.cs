/*
 * Decides, at most once per session under normal flow, whether to show a licensing nag panel and
 * what it says. Index uses the session key ShowNagware as a gate: a missing or true value lets it
 * fetch license information from LicensingService. It sets the key to false first, so later
 * requests skip the panel. The license status, the NFR flag, the grace period and the remaining
 * days choose the resource texts and buy link for a NagwareViewModel. ConvertStatus maps the
 * status to the UI enum, and BuyNow forwards a posted click to CallHomeService.
 */
using System;
using System.Web;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Helpers;
using LANDETRO.WebMonitor.UI.Infrastructure;
using LANDETRO.WebMonitor.UI.Models;
using LANDETRO.WebMonitor.UI.Services;
using LANDETRO.WebMonitor.UI.Services.Models;

namespace LANDETRO.WebMonitor.UI.Controllers
{
    /// <summary>
    ///  Nagware controller
    /// </summary>
    public class NagwareController : Infrastructure.ControllerBase
    {

        /// <summary>
        /// Default action
        /// </summary>
        /// <returns></returns>
        public ActionResult Index()
        {
            HttpSessionStateBase session = HttpContext.Session;

            // A missing flag counts as true, so the first request of a session reaches the license
            // check.
            bool showNagware = session["ShowNagware"] == null || (bool)session["ShowNagware"];
            bool showOnlyMobileNagware = false;

            if (showNagware)
            {
                // The flag is cleared before the license call. If that call throws anything other
                // than a Filter-type exception, the panel is not tried again in this session.
                session["ShowNagware"] = false;

                LicenseInformation licInfo = null;
                try
                {
                    licInfo = LicensingService.GetLicenseInformation();
                }
                catch (Exception ex)
                {
                    if (WebMonitorException.GetExceptionType(ex) == WebMonitorExceptionType.Filter)
                    {
                        // A Filter-type failure sets the flag again, so the next request retries;
                        // the exception is still rethrown to the caller.
                        session["ShowNagware"] = true;
                    }
                    throw;
                }
                // The buy link is built for every status, including the statuses whose model does
                // not use it.
                string buyNowLick = GetBuyNowLink(licInfo.LicenseKey);

                NagwareViewModel model = null;
                // Across all cases, NFR keys get a null buy link with the seventh argument false,
                // and other keys get the buy link with it true. The eighth argument is true
                // everywhere except CheckFailed and the empty fallback model. The ninth argument
                // is true only for CheckFailed with a real key.
                switch (licInfo.Status)
                {
                    case LANDETRO.WebMonitor.UI.Services.Models.LicensingStatus.Evaluation:
                        if (licInfo.IsNFRKey)
                        {
                            // The remaining evaluation days are formatted into the fourth text.
                            model = new NagwareViewModel(Resources.Resources.NagwareLicenseEvaluationMessage,
                                                                 Resources.Resources.NagwareLicenseEvaluationFirst,
                                                                 Resources.Resources.NagwareLicenseEvaluationSecond,
                                                                 string.Format(Resources.Resources.NagwareEvaluationWillExpireText, licInfo.EvaluationDaysRemaining),
                                                                 null,
                                                                 null,
                                                                 false, true, false);
                        }
                        else
                        {
                            model = new NagwareViewModel(Resources.Resources.NagwareLicenseEvaluationMessage,
                                                                 Resources.Resources.NagwareLicenseEvaluationFirst,
                                                                 Resources.Resources.NagwareBuyNowText,
                                                                 string.Format(Resources.Resources.NagwareEvaluationWillExpireText, licInfo.EvaluationDaysRemaining),
                                                                 null,
                                                                 buyNowLick,
                                                                 true, true, false);
                        }
                        break;
                    case LANDETRO.WebMonitor.UI.Services.Models.LicensingStatus.ExpiredEvaluation:
                        if (licInfo.IsNFRKey)
                        {
                            model = new NagwareViewModel(Resources.Resources.NagwareEvaluationExpiredText,
                                                                 Resources.Resources.NagwareEvaluationExpiredMessage,
                                                                 Resources.Resources.NagwareLicenseContactResellerText,
                                                                 null, 
                                                                 null,
                                                                 null,
                                                                 false, true, false);
                        }
                        else
                        {
                            
                            model = new NagwareViewModel(Resources.Resources.NagwareEvaluationExpiredText,
                                                                 Resources.Resources.NagwareEvaluationExpiredMessage,
                                                                 Resources.Resources.NagwareLicenseBuyContactReseller,
                                                                 null,
                                                                 null,
                                                                 buyNowLick,
                                                                  true, true, false);
                        }

                        break;
                    case LANDETRO.WebMonitor.UI.Services.Models.LicensingStatus.Active:
                        // An active license shows no panel unless one of the branches below sets
                        // this back to false; see the check before the return.
                        showOnlyMobileNagware = true;
                        // The grace period check comes before the remaining-days test, so a
                        // license in grace always gets the expired texts.
                        if (licInfo.IsGracePeriod)
                        {
                            //license is in grace period
                            if (licInfo.IsNFRKey)
                            {
                                model = new NagwareViewModel(Resources.Resources.NagwareEvaluationExpiredText,
                                                                 Resources.Resources.NagwareEvaluationExpiredMessage,
                                                                 Resources.Resources.NagwareRenewLicense,
                                                                 null, 
                                                                 null,
                                                                 null,
                                                                 false, true, false);
                            }
                            else
                            {
                                model = new NagwareViewModel(Resources.Resources.NagwareEvaluationExpiredText,
                                                                     Resources.Resources.NagwareEvaluationExpiredMessage,
                                                                     Resources.Resources.NagwareContactResellerBuyText,
                                                                     null, 
                                                                     null,
                                                                     buyNowLick,
                                                                      true, true, false);
                            }
                            showOnlyMobileNagware = false;
                        }
                        else
                        {
                            // Only 1 to 30 remaining days trigger a warning. Example: 10 days
                            // gives the about-to-expire text with 10 formatted in. A value of 0 or
                            // 45 builds no model and leaves the panel hidden.
                            if (licInfo.EvaluationDaysRemaining > 0 && licInfo.EvaluationDaysRemaining <= 30)
                            {
                                if (licInfo.IsNFRKey)
                                {
                                    model = new NagwareViewModel(Resources.Resources.NagwareAboutToExpireText,
                                                                     Resources.Resources.NagwareRenewLicense,
                                                                     string.Format(Resources.Resources.NagwareLicensePeriodExpiresText, licInfo.EvaluationDaysRemaining),
                                                                     null, 
                                                                     null,
                                                                     null,
                                                                     false,true, false);
                                }
                                else
                                {
                                    model = new NagwareViewModel(Resources.Resources.NagwareAboutToExpireText,
                                                                     Resources.Resources.NagwareContactResellerBuyText,
                                                                     string.Format(Resources.Resources.NagwareLicensePeriodExpiresText, licInfo.EvaluationDaysRemaining),
                                                                     null, 
                                                                     null,
                                                                     buyNowLick,
                                                                      true, true,  false);

                                }
                                showOnlyMobileNagware = false;
                            }
                        }
                        break;
                    case LANDETRO.WebMonitor.UI.Services.Models.LicensingStatus.CheckFailed:
                        // A failed check sets the flag again, so unlike the other statuses the
                        // panel comes back on the next request.
                        session["ShowNagware"] = true;
                        string extendEvaluationLink = NagwareHelper.GetExtendEvaluationLink();
                        // An empty key, or the literal key evaluation in any case, takes this
                        // branch. The two branches differ only in the last argument, which is
                        // false here and true for any other key.
                        if (string.IsNullOrEmpty(licInfo.LicenseKey) ||
                               licInfo.LicenseKey.Equals("evaluation", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // The third text is built by concatenation with the extend-evaluation
                            // link in the middle, and the same link is also passed on its own as
                            // the fifth argument.
                            model = new LANDETRO.WebMonitor.UI.Models.NagwareViewModel(Resources.Resources.NagwareLicenseKeyRequired,
                                                                 Resources.Resources.NagwareSubscriptionKeyRequired,
                                                                 Resources.Resources.NagwareEnterKey + extendEvaluationLink + Resources.Resources.NagwareRegisterFreeTrial,
                                                                 string.Empty,
                                                                 extendEvaluationLink,
                                                                 buyNowLick,
                                                                  true, false, false);
                        }
                        else
                        {
                            model = new LANDETRO.WebMonitor.UI.Models.NagwareViewModel(Resources.Resources.NagwareLicenseKeyRequired,
                                                                 Resources.Resources.NagwareSubscriptionKeyRequired,
                                                                 Resources.Resources.NagwareEnterKey + extendEvaluationLink + Resources.Resources.NagwareRegisterFreeTrial,
                                                                 string.Empty,
                                                                 extendEvaluationLink,
                                                                 buyNowLick,
                                                                  true, false,  true);
                        }
                        break;
                    case LANDETRO.WebMonitor.UI.Services.Models.LicensingStatus.MaintenanceExpired:
                        if (licInfo.IsNFRKey)
                        {
                            model = new NagwareViewModel(Resources.Resources.NagwareLicenseExpired,
                                                                 Resources.Resources.NagwareEvaluationExpiredMessage,
                                                                 Resources.Resources.NagwareRenewLicenseText,
                                                                 null, 
                                                                 null,
                                                                 null,
                                                                 false, true, false);
                        }
                        else
                        {
                            
                            model = new NagwareViewModel(Resources.Resources.NagwareLicenseExpired,
                                                                 Resources.Resources.NagwareEvaluationExpiredMessage,
                                                                 Resources.Resources.NagwareBuyOrRenewText,
                                                                 null, 
                                                                 null,
                                                                 buyNowLick,
                                                                 true, true, false);
                        }
                        break;
                    // Version and edition mismatches ignore the NFR flag and never carry a buy
                    // link.
                    case LANDETRO.WebMonitor.UI.Services.Models.LicensingStatus.DifferentVersion:
                        model = new NagwareViewModel(Resources.Resources.NagwareWrongLicenseText,
                                                                 Resources.Resources.NagwarePreviousVersionKey,
                                                                 Resources.Resources.NagwareGetUpdatedKey,
                                                                 null, 
                                                                 null,
                                                                 null,
                                                                 false, true, false);
                        break;
                    case LANDETRO.WebMonitor.UI.Services.Models.LicensingStatus.DifferentEdition:
                        model = new NagwareViewModel(Resources.Resources.NagwareIncorrectLicense,
                                                                 Resources.Resources.NagwareDifferentVersionKey,
                                                                 Resources.Resources.NagwareGetCorrectKey,
                                                                 null, 
                                                                 null,
                                                                 null,
                                                                 false, true, false);
                        break;
                }
                // A status the switch leaves without a model gets an empty model, so Status can
                // still be set. One example is an active license outside grace with more than 30
                // days left.
                model = model ?? new NagwareViewModel(null, null, null, null, null, null, false,false, false);
                // ConvertStatus throws ArgumentOutOfRangeException for any status outside its
                // seven cases.
                model.Status = ConvertStatus(licInfo.Status);
                if (!showOnlyMobileNagware)
                {
                    return PartialView(model);
                }
            }
            // MVC treats a null result as an empty one, so nothing is rendered when the flag is
            // false or when an active license has nothing to warn about.
            return null;
        }

        /// <summary>
        /// Call home buy now.
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public void BuyNow()
        {
            // Posted clicks are passed straight to CallHomeService; the action returns no content.
            CallHomeService.BuyNow();
        }


        /// <summary>
        /// Builds a store link from a base URL, two product identifiers and the license key. The
        /// base comes from NagwareHelper, and a blank value is replaced by a fixed default.
        /// </summary>
        private string GetBuyNowLink(string licenseKey)
        {
            try
            {
                //get base URL
                string purchaseUrl = NagwareHelper.GetEcomRedirectorURL();
                // pid becomes WEBMONNET when GetWMonVersion reports net in any case, and stays
                // WEBMON otherwise. The iid parameter comes from GetProductUniqueID.
                string productUniqueID = "WEBMON";
                if (purchaseUrl.Trim() == string.Empty)
                {
                    purchaseUrl = "https://www.store.example/link/entry.aspx";
                }
                if (WebMonitor.UI.Helpers.NagwareHelper.GetWMonVersion().Equals("net", StringComparison.InvariantCultureIgnoreCase))
                {
                    productUniqueID = "WEBMONNET";
                }
                return string.Format("{0}?page=shop&iid={1}&pid={2}&lid=en&vid=7&key={3}&pfb=32",
                    purchaseUrl, 
                    NagwareHelper.GetProductUniqueID(),
                    productUniqueID, 
                    licenseKey);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Maps each service status to the UI status of the same name, one by one. Index calls this
        /// after the model is built, so an unknown status throws there instead of producing a
        /// panel.
        /// </summary>
        private Models.LicensingStatus ConvertStatus(LANDETRO.WebMonitor.UI.Services.Models.LicensingStatus status)
        {
            switch (status)
            {
                case LANDETRO.WebMonitor.UI.Services.Models.LicensingStatus.Evaluation:
                    return Models.LicensingStatus.Evaluation;
                case LANDETRO.WebMonitor.UI.Services.Models.LicensingStatus.Active:
                    return Models.LicensingStatus.Active;
                case LANDETRO.WebMonitor.UI.Services.Models.LicensingStatus.CheckFailed:
                    return Models.LicensingStatus.CheckFailed;
                case LANDETRO.WebMonitor.UI.Services.Models.LicensingStatus.MaintenanceExpired:
                    return Models.LicensingStatus.MaintenanceExpired;
                case LANDETRO.WebMonitor.UI.Services.Models.LicensingStatus.ExpiredEvaluation:
                    return Models.LicensingStatus.ExpiredEvaluation;
                case LANDETRO.WebMonitor.UI.Services.Models.LicensingStatus.DifferentVersion:
                    return Models.LicensingStatus.DifferentVersion;
                case LANDETRO.WebMonitor.UI.Services.Models.LicensingStatus.DifferentEdition:
                    return Models.LicensingStatus.DifferentEdition;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
