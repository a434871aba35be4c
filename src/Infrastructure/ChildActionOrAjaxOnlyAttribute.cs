using System.Web.Mvc;
namespace LANDETRO.WebMonitor.UI.Infrastructure
{
  public class ChildActionOrAjaxOnlyAttribute : ActionFilterAttribute
  {
    public override void OnActionExecuting(ActionExecutingContext filterContext)
    {
      // Both conditions are required: a request that is a child action but not Ajax, or Ajax but
      // not a child action, gets a 404.
      if (!filterContext.Controller.ControllerContext.IsChildAction ||
        !AjaxRequestExtensions.IsAjaxRequest(filterContext.HttpContext.Request))
      {
        filterContext.Result = new HttpNotFoundResult();
      }

      base.OnActionExecuting(filterContext);
    }
  }
}
