/*
 * Action filter that returns 404 for the Caching, General and Https controllers of the Settings
 * area unless the license marks the installation as the standalone version. Every other route
 * passes through untouched.
 */
using System;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Services;

namespace LANDETRO.WebMonitor.UI.Infrastructure
{
  public class StandaloneVersionOnlyAttribute : ActionFilterAttribute
  {
    public override void OnActionExecuting(ActionExecutingContext filterContext)
    {
      base.OnActionExecuting(filterContext);
      if (filterContext.RouteData.DataTokens.ContainsKey("area") &&
        filterContext.RouteData.DataTokens["area"].ToString().Equals("Settings", StringComparison.InvariantCultureIgnoreCase))
      {
        var controller = filterContext.RouteData.Values["controller"].ToString();
        if (controller.Equals("Caching", StringComparison.InvariantCultureIgnoreCase) ||
            controller.Equals("General", StringComparison.InvariantCultureIgnoreCase) ||
            controller.Equals("Https", StringComparison.InvariantCultureIgnoreCase))
        {
          // The license is read only when one of these three controllers is requested, so other
          // pages trigger no license lookup here.
          var licensingService = new LicensingService();
          var licenseInformation = licensingService.GetLicenseInformation();

          if (!licenseInformation.IsStandaloneVersion)
          {
            filterContext.Result = new HttpNotFoundResult();
          }
        }
      }
    }
  }
}
