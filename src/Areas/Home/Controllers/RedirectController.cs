/*
 * Permanently redirects to Index with the route values menu=Home and controller=Home, which sends
 * the request to HomeController's Index.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Home.Controllers
{
    using System.Web.Mvc;

    public class RedirectController : Controller
    {
        public ActionResult Index()
        {
            return RedirectToActionPermanent("Index", new { menu = "Home", controller = "Home" });
        }
    }
}
