/*
 * Renders the admin-credentials settings partial view on GET; the controller has no other actions
 * and holds no state.
 */
using LANDETRO.WebMonitor.UI.Infrastructure;
using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;
using System.Web.Mvc;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Controllers
{
    [ViewSettingsAuthorize]
    public class AdminCredentialsController : ControllerBase
    {
        [HttpGet]
        public ActionResult Index()
        {
            return PartialView();
        }
    }
}
