using System.Web.Mvc;

namespace LANDETRO.WebMonitor.UI.Controllers
{
    /// <summary>
    /// Check web site status
    /// </summary>
    public class WebSiteStatusController : Controller
    {
        /// <summary>
        /// Default action
        /// </summary>
        /// <returns></returns>
        public ActionResult Index()
        {
            // Returns an empty 200 response so a site-alive probe can succeed without
            // authentication or data access, since this class derives from Controller rather than
            // the app's ControllerBase.
            return Content(string.Empty);
        }
    }
}
