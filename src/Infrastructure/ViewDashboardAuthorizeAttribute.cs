using System;
using System.Web;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Helpers;

namespace LANDETRO.WebMonitor.UI.Infrastructure
{
    /// <summary>
    /// Authorizes the user to view the Dashboards of Web Monitor.  Returns //Views/Shared/NotAuthorized.cshtml if the user 
    /// is not authorized to view the Dashboards.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class ViewDashboardAuthorizeAttribute : WebMonitorAuthorizationAttribute
    {
        protected override bool AuthorizeCore(HttpContextBase httpContext)
        {
            // The permission check depends on the injected AuthorizationService being set.
            return AuthorizationHelper.CanViewDashboards(httpContext, AuthorizationService);
        }

        protected override void HandleUnauthorizedRequest(AuthorizationContext filterContext)
        {
            // Denied users see the NotAuthorized view instead of the default 401 challenge.
            filterContext.Result = NotAuthorized();
        }
    }
}
