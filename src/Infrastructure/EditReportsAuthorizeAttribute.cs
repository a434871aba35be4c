using System;
using System.Web;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Helpers;

namespace LANDETRO.WebMonitor.UI.Infrastructure
{
    /// <summary>
    /// Authorizes users to be able to edit reports. Returns UnauthorizedAccessException if not authorized.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class EditReportsAuthorizeAttribute : WebMonitorAuthorizationAttribute
    {
        protected override bool AuthorizeCore(HttpContextBase httpContext)
        {
            // Allowed on methods only, for individual editing actions.
            return AuthorizationHelper.CanEditReports(httpContext, AuthorizationService);
        }

        protected override void HandleUnauthorizedRequest(AuthorizationContext filterContext)
        {
            // Throwing instead of returning a view makes a denied edit fail as an error, which
            // suits Ajax or post callers.
            throw new UnauthorizedAccessException();
        }
    }
}
