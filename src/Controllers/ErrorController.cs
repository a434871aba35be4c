/*
 * Serves error pages. Action names "404" and "500" map those status codes to their own views, and
 * Unknown has a view of its own.
 */
using System.Web.Mvc;

namespace LANDETRO.WebMonitor.UI.Controllers
{
    public class ErrorController : Controller
    {
        [ActionName("404")]
        public ActionResult Index_404()
        {
            return View();
        }

        [ActionName("500")]
        public ActionResult Index_500()
        {
            return View();
        }

        public ActionResult Unknown()
        {
            return View();
        }
    }
}
