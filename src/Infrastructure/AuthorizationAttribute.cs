/*
 * Four class-level authorization filters, each deciding access by passing the current HTTP context
 * and the inherited AuthorizationService to an AuthorizationHelper check. When access is denied,
 * each one sets the request's result to whatever the base class's NotAuthorized method returns.
 * The help filter admits a user who may view any one of dashboards, reports or settings. The
 * quarantine, real-time traffic and quotas filters each test a single permission.
 */
using System;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Helpers;

namespace LANDETRO.WebMonitor.UI.Infrastructure
{
    /// <summary>
    /// Usage is limited to classes, so on a controller the check covers every action of that
    /// controller.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ViewHelpAuthorizeAttribute : WebMonitorAuthorizationAttribute
    {
        protected override bool AuthorizeCore(System.Web.HttpContextBase httpContext)
        {
            // The || operator stops at the first permission that passes. For example, a dashboard
            // viewer is admitted without the reports or settings checks running.
            return AuthorizationHelper.CanViewDashboards(httpContext, AuthorizationService) ||
                   AuthorizationHelper.CanViewReports(httpContext, AuthorizationService) ||
                   AuthorizationHelper.CanViewSettings(httpContext, AuthorizationService);
        }

        protected override void HandleUnauthorizedRequest(AuthorizationContext filterContext)
        {
            // A denied request gets the base class's NotAuthorized result instead of the
            // framework's default unauthorized handling.
            filterContext.Result = NotAuthorized();
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ViewQuarantineAuthorizeAttribute : WebMonitorAuthorizationAttribute
    {
        protected override bool AuthorizeCore(System.Web.HttpContextBase httpContext)
        {
            return AuthorizationHelper.CanViewQuarantine(httpContext, AuthorizationService);
        }

        protected override void HandleUnauthorizedRequest(AuthorizationContext filterContext)
        {
            filterContext.Result = NotAuthorized();
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ViewRealTimeTrafficAuthorizeAttribute : WebMonitorAuthorizationAttribute
    {
        protected override bool AuthorizeCore(System.Web.HttpContextBase httpContext)
        {
            return AuthorizationHelper.CanViewRealTimeTraffic(httpContext, AuthorizationService);
        }

        protected override void HandleUnauthorizedRequest(AuthorizationContext filterContext)
        {
            filterContext.Result = NotAuthorized();
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ViewQuotasAuthorizeAttribute : WebMonitorAuthorizationAttribute
    {
        protected override bool AuthorizeCore(System.Web.HttpContextBase httpContext)
        {
            return AuthorizationHelper.CanViewQuotas(httpContext, AuthorizationService);
        }

        protected override void HandleUnauthorizedRequest(AuthorizationContext filterContext)
        {
            filterContext.Result = NotAuthorized();
        }
    }
}
