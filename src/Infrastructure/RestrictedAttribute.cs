/*
 * Action filter that, for Settings area controllers other than Licensing, replaces the action's
 * result with the Restricted view when the license does not cover the requested page. It first
 * loads the license information and, for each of three engines, whether that engine is unlicensed.
 * An evaluation, expired, unlicensed or zombie status blocks every such page. Otherwise,
 * controller names and, for EngineDetails actions, the type argument are tested against the web
 * filtering, web security and per-engine licensing rules. Only the title set on the shared view
 * differs between outcomes.
 */
using System;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Services;

namespace LANDETRO.WebMonitor.UI.Infrastructure
{
  public class RestrictedAttribute : ActionFilterAttribute
  {
    public override void OnActionExecuting(ActionExecutingContext filterContext)
    {
      base.OnActionExecuting(filterContext);

      // Routes with no area data token skip every check, and the area and controller comparisons
      // ignore case.
      if (filterContext.RouteData.DataTokens.ContainsKey("area")
          && filterContext.RouteData.DataTokens["area"].ToString().Equals("Settings", StringComparison.InvariantCultureIgnoreCase)
          && !filterContext.RouteData.Values["controller"].ToString().Equals("Licensing", StringComparison.InvariantCultureIgnoreCase))
      {
        var licensingService = new LicensingService();
        var engineStatusService = new EngineStatusService();
        var licenseInformation = licensingService.GetLicenseInformation();
        // isSandBlastEngineNotLicensed holds the BitDefender engine state and
        // isAvipreEngineNotLicensed holds the Vipre state, and the checks below pair them with
        // those engine type strings.
        var isSandBlastEngineNotLicensed = engineStatusService.GetIsEngineNotLicensed(LANDETRO.WebMonitor.UI.Services.Models.EngineStatusType.BitDefender);
        var isAvipreEngineNotLicensed = engineStatusService.GetIsEngineNotLicensed(LANDETRO.WebMonitor.UI.Services.Models.EngineStatusType.Vipre);
        var isKasperskyEngineNotLicensed = engineStatusService.GetIsEngineNotLicensed(LANDETRO.WebMonitor.UI.Services.Models.EngineStatusType.Kaspersky);
        // Every branch shares this one view. A later matching branch sets the same Result again
        // and rewrites the title with the same FeatureNotAvailable text.
        var viewResult = new ViewResult { ViewName = "Restricted" };

        // Any of these five statuses ends the filter with the license-key-required title, before
        // any controller or engine checks run.
        if (licenseInformation.Status == LANDETRO.WebMonitor.UI.Services.Models.LicensingStatus.Evaluation ||
                licenseInformation.Status == LANDETRO.WebMonitor.UI.Services.Models.LicensingStatus.EvaluationExpired ||
                licenseInformation.Status == LANDETRO.WebMonitor.UI.Services.Models.LicensingStatus.Expired ||
                licenseInformation.Status == LANDETRO.WebMonitor.UI.Services.Models.LicensingStatus.Unlicensed ||
                licenseInformation.Status == LANDETRO.WebMonitor.UI.Services.Models.LicensingStatus.Zombie)
        {
          viewResult.ViewBag.ViewTitle = Resources.Resources.NagwareLicenseKeyRequired;
          filterContext.Result = viewResult;
          return;
        }

        var controller = filterContext.RouteData.Values["controller"].ToString();
        var action = filterContext.RouteData.Values["action"].ToString();

        // engineType stays empty for every other action, and an empty string equals none of the
        // engine names below, so the engine-based conditions apply only to EngineDetails.
        var engineType = String.Empty;
        if (action.Equals("EngineDetails", StringComparison.InvariantCultureIgnoreCase))
        {
          // The action argument named type is read after model binding, and a missing key leaves
          // engineType empty.
          engineType = filterContext.ActionParameters.ContainsKey("type") ? filterContext.ActionParameters["type"].ToString() : String.Empty;
        }


        // Without web filtering, these are blocked: the four filtering controllers, the WebGrade,
        // IMBlocking and StreamingBlocking engine pages, and any engine page whose engine is
        // unlicensed.
        if (!licenseInformation.IsWebFilteringActive)
        {
          if (controller.Equals("WebCategorization", StringComparison.InvariantCultureIgnoreCase)
               || controller.Equals("InternetPolicies", StringComparison.InvariantCultureIgnoreCase)
               || controller.Equals("RemoteFilteringPolicies", StringComparison.InvariantCultureIgnoreCase)
               || controller.Equals("AgentDownloads", StringComparison.InvariantCultureIgnoreCase)
               || (engineType.Equals("WebGrade", StringComparison.InvariantCultureIgnoreCase))
               || (engineType.Equals("IMBlocking", StringComparison.InvariantCultureIgnoreCase))
               || (engineType.Equals("StreamingBlocking", StringComparison.InvariantCultureIgnoreCase))
               || (isSandBlastEngineNotLicensed && engineType.Equals("BitDefender", StringComparison.InvariantCultureIgnoreCase))
               || (isAvipreEngineNotLicensed && engineType.Equals("Vipre", StringComparison.InvariantCultureIgnoreCase))
               || (isKasperskyEngineNotLicensed && engineType.Equals("Kaspersky", StringComparison.InvariantCultureIgnoreCase)))
          {
            viewResult.ViewBag.ViewTitle = Resources.Resources.FeatureNotAvailable;
            filterContext.Result = viewResult;
          }
        }

        // Without web security, the two policy controllers and all five security engine pages are
        // blocked, whatever each engine's own licensing state.
        if (!licenseInformation.IsWebSecurityActive)
        {
          if (controller.Equals("DownloadPolicies", StringComparison.InvariantCultureIgnoreCase)
               || controller.Equals("SecurityPolicies", StringComparison.InvariantCultureIgnoreCase)
               || engineType.Equals("BitDefender", StringComparison.InvariantCultureIgnoreCase)
               || engineType.Equals("Vipre", StringComparison.InvariantCultureIgnoreCase)
               || engineType.Equals("Kaspersky", StringComparison.InvariantCultureIgnoreCase)
               || engineType.Equals("AntiPhishing", StringComparison.InvariantCultureIgnoreCase)
               || engineType.Equals("ThreatTrack", StringComparison.InvariantCultureIgnoreCase))
          {
            viewResult.ViewBag.ViewTitle = Resources.Resources.FeatureNotAvailable;
            filterContext.Result = viewResult;
          }
        }

        // This check runs regardless of the module flags. For example, with web filtering and web
        // security active but Kaspersky unlicensed, EngineDetails with type Kaspersky is still
        // blocked.
        if ((isSandBlastEngineNotLicensed && engineType.Equals("BitDefender", StringComparison.InvariantCultureIgnoreCase))
            || (isAvipreEngineNotLicensed && engineType.Equals("Vipre", StringComparison.InvariantCultureIgnoreCase))
            || (isKasperskyEngineNotLicensed && engineType.Equals("Kaspersky", StringComparison.InvariantCultureIgnoreCase)))
        {
          viewResult.ViewBag.ViewTitle = Resources.Resources.FeatureNotAvailable;
          filterContext.Result = viewResult;
        }

        // The KasperskySecurityDetails action is matched by its controller and action names,
        // because the EngineDetails type check never sees it.
        if (isKasperskyEngineNotLicensed && controller.Equals("SecurityPolicies", StringComparison.InvariantCultureIgnoreCase)
             && action.Equals("KasperskySecurityDetails", StringComparison.InvariantCultureIgnoreCase))
        {
          viewResult.ViewBag.ViewTitle = Resources.Resources.FeatureNotAvailable;
          filterContext.Result = viewResult;
        }
      }
    }
  }
}
