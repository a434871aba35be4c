using System;
using System.Web;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Helpers;

namespace LANDETRO.WebMonitor.UI.Infrastructure
{
    /// <summary>
    /// Authorizes users to be able to view the settings of the Web Monitor Application.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class ViewSettingsAuthorizeAttribute : WebMonitorAuthorizationAttribute
    {
        protected override bool AuthorizeCore(HttpContextBase httpContext)
        {
            // Applies to whole controllers, guarding every settings action, or to single actions.
            return AuthorizationHelper.CanViewSettings(httpContext, AuthorizationService);
        }

        protected override void HandleUnauthorizedRequest(AuthorizationContext filterContext)
        {
            // Denied users get the shared NotAuthorized view.
            filterContext.Result = NotAuthorized();
        }
    }
}
