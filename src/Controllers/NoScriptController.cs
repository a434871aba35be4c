using System.Web.Mvc;

namespace LANDETRO.WebMonitor.UI.Controllers
{
    /// <summary>
    /// This controller is instantiated when javascript is disabled on the user's browser
    /// </summary>
    public class NoScriptController : Controller
    {
        /// <summary>
        /// This is called when javascript is not detected
        /// </summary>
        /// <returns>A partialview on the shared viewmode - NoScript.cshtml</returns>
        public ActionResult Index()
        {
            // A partial view is rendered without a layout, so only the NoScript markup is
            // returned.
            return PartialView("NoScript");
        }
    }
}
