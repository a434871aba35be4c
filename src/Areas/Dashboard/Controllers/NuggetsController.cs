/*
 * Renders the nuggets partial view straight from the NuggetViewModel sequence bound from the
 * request, with no service call or session update. Access depends on the ViewDashboardAuthorize
 * check on the class.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Areas.Dashboard.Models;
using LANDETRO.WebMonitor.UI.Helpers;
using LANDETRO.WebMonitor.UI.Infrastructure;
using LANDETRO.WebMonitor.UI.Models;
using LANDETRO.WebMonitor.UI.Services;
using LANDETRO.WebMonitor.UI.Services.Models;
using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;

namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Controllers
{
    [ViewDashboardAuthorize]
    public class NuggetsController : ControllerBase
    {

        public ActionResult Index(IEnumerable<NuggetViewModel> nuggets)
        {
            // Whatever the binder produces, null included, becomes the view's model.
            return PartialView(nuggets);
        }
    }
}
