/*
 * Renders the default Index view for browsers routed to this page, through the application's own
 * controller base rather than MVC's Controller.
 */
using LANDETRO.WebMonitor.UI.Infrastructure;
using System.Web;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Services;

namespace LANDETRO.WebMonitor.UI.Controllers
{
    public class BrowserNotCompatibleController : LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase
    {
        /// <summary>
        /// Main view
        /// </summary>
        public ActionResult Index()
        {
            return View();
        }
    }
}
