/*
 * Answers any request that is not an Ajax request with a 404, so actions carrying this filter run
 * only for Ajax calls.
 */
using System.Web.Mvc;

namespace LANDETRO.WebMonitor.UI.Infrastructure
{
    /// <summary>
    /// Ajax Only Attribute
    /// </summary>
    public class AjaxOnlyAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            if (!filterContext.HttpContext.Request.IsAjaxRequest())
            {
                // Setting a result here stops the action from running; the base call is still
                // made.
                filterContext.Result = new HttpNotFoundResult();
            }
            base.OnActionExecuting(filterContext);
        }
    }
}
