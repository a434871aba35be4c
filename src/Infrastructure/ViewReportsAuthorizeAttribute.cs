/*
 * Guards report controllers: access depends on the reports permission check, and a refused user
 * sees the shared NotAuthorized view.
 */
using System;
using System.Web;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Helpers;

namespace LANDETRO.WebMonitor.UI.Infrastructure
{
    /// <summary>
    /// Authorizes users to be able to view the Reports.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ViewReportsAuthorizeAttribute : WebMonitorAuthorizationAttribute
    {
        protected override bool AuthorizeCore(HttpContextBase httpContext)
        {
            return AuthorizationHelper.CanViewReports(httpContext, AuthorizationService);
        }

        protected override void HandleUnauthorizedRequest(AuthorizationContext filterContext)
        {
            // Setting this result replaces the 401 response that AuthorizeAttribute would
            // otherwise return.
            filterContext.Result = NotAuthorized();
        }
    }
}
