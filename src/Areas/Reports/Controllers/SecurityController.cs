/*
 * Security report page; the class-level ViewReportsAuthorize attribute covers its single
 * view-rendering action.
 */
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Infrastructure;

namespace LANDETRO.WebMonitor.UI.Areas.Reports.Controllers
{
    [ViewReportsAuthorize]
    public class SecurityController : ReportsControllerBase
    {
        public ActionResult Index()
        {
            return View();
        }
    }
}
