using System.Web.Mvc;
namespace LANDETRO.WebMonitor.UI.Infrastructure
{
  public class ChildActionOrAjaxOnlyAttribute : ActionFilterAttribute
  {
    public override void OnActionExecuting(ActionExecutingContext filterContext)
    {
      // Either condition is sufficient: only a request that is neither a child action nor Ajax
      // gets a 404.
      if (!filterContext.Controller.ControllerContext.IsChildAction &&
        !AjaxRequestExtensions.IsAjaxRequest(filterContext.HttpContext.Request))
      {
        filterContext.Result = new HttpNotFoundResult();
      }

      base.OnActionExecuting(filterContext);
    }
  }
}
