/*
 * Action filter that turns an action into a 404 whenever the general settings report anonymization
 * as enabled.
 */
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Services;

namespace LANDETRO.WebMonitor.UI.Infrastructure
{
  public class DisabledByAnonymizationAttribute : ActionFilterAttribute
  {
    public override void OnActionExecuting(ActionExecutingContext filterContext)
    {
      base.OnActionExecuting(filterContext);

      // This filter reads the settings anew on each execution, so a change applies to the next
      // request.
      var generalService = new GeneralSettingsService();
      var generalOptions = generalService.GetSettingsOptions();

      bool anonymizationEnabled = generalOptions.AnonymizationEnabled;

      if (anonymizationEnabled)
      {
        filterContext.Result = new HttpNotFoundResult();
      }
    }
  }
}
