/*
 * Serves the activity report page to users who pass ViewReportsAuthorize, and inherits the shared
 * viewer and settings actions from ReportsControllerBase.
 */
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Infrastructure;

namespace LANDETRO.WebMonitor.UI.Areas.Reports.Controllers
{
    /// <summary>
    /// Controller for the Activity Report
    /// </summary>

    [ViewReportsAuthorize]
    public class ActivityController : ReportsControllerBase
    {
        public ActionResult Index()
        {
            return View();
        }
    }
}
