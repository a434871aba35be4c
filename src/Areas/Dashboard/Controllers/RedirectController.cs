/*
 * Sends requests for this controller permanently to the Overview controller's Index action in the
 * Dashboard area.
 */
using System.Web.Mvc;

namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Controllers
{
    public class RedirectController : Controller
    {
        public ActionResult Index()
        {
            return RedirectToActionPermanent("Index", new { area = "Dashboard", controller = "Overview" });
        }
    }
}
