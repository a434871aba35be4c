using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Services;
using Ninject;

namespace LANDETRO.WebMonitor.UI.Infrastructure
{
    /// <summary>
    /// A base authorization attribute that gives access to the Web Monitor Authorization Service to be used
    /// by the different authorization attributes.
    /// </summary>
    public class WebMonitorAuthorizationAttribute : AuthorizeAttribute
    {
        /// <summary>
        /// Set by Ninject property injection; it is null unless the filter provider injects
        /// attributes.
        /// </summary>
        [Inject]
        public AuthorizationService AuthorizationService { get; set; }

        /// <summary>
        /// Generic method to be called when a user is not authorized.  Helpful shortcut by returning //Views/Shared/NotAuthorized.cshtml
        /// </summary>
        /// <returns></returns>
        public ActionResult NotAuthorized()
        {
            // The view name is resolved through the normal view lookup, so the shared
            // NotAuthorized view is used.
            return new ViewResult { ViewName = "NotAuthorized" };
        }
    }
}
