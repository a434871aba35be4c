using System.Web;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Services;
using Ninject;

namespace LANDETRO.WebMonitor.UI.Infrastructure
{
    /// <summary>
    /// Base class for web views
    /// </summary>
    public abstract class WebViewPageBase<T> : WebViewPage<T>
    {
        /// <summary>
        /// Filled by Ninject when a view is created, so views can check the viewer's rights.
        /// </summary>
        [Inject]
        public AuthorizationService AuthorizationService { get; set; }
    }
}
