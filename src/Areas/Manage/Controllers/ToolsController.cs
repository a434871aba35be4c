/*
 * Serves the Manage tools page and a web categorization partial, and answers AJAX lookups of a
 * URL's categories and reputation index. The lookup delegates to GeneralSettingsService, then
 * turns the numeric index into a localized verdict message and a level for the view, returned
 * together as JSON.
 */
using LANDETRO.WebMonitor.UI.Infrastructure;
using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace LANDETRO.WebMonitor.UI.Areas.Manage.Controllers
{
    [ViewSettingsAuthorize]
    public class ToolsController : Infrastructure.ControllerBase
    {
        [HttpGet]
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// ChildActionOnly lets this partial be rendered only from inside another view, not
        /// requested directly by URL.
        /// </summary>
        [ChildActionOnly]
        public ActionResult WebCategorization()
        {
            return PartialView();
        }

        [AjaxOnly]
        public ActionResult GetWebsiteCategoryAndReputationIndex(string url)
        {
            var categoryAndReputationIndex = GeneralSettingsService.GetWebsiteCategoryAndReputationIndex(url);

            var categories = categoryAndReputationIndex.Item1;

            var reputationIndex = categoryAndReputationIndex.Item2;

            var message = string.Empty;

            // Every branch below overwrites this, so the response carries a level from 1 to 5.
            var repIndexValue = 0; //from 0 to 5 for css 

            // Bounds are strict: an index of 81 gives level 1, exactly 80 falls to level 2, and 20
            // or below, negatives included, gives level 5.
            if (reputationIndex > 80)
            {
                message = Resources.Resources.WebCategorizationWellKnown;

                repIndexValue = 1;
            }
            else if (reputationIndex > 60)
            {
                message = Resources.Resources.WebCategorizationBenign;

                repIndexValue = 2;
            }
            else if (reputationIndex > 40)
            {
                message = Resources.Resources.WebCategorizationGenerallyBenign;

                repIndexValue = 3;
            }
            else if (reputationIndex > 20)
            {
                message = Resources.Resources.SuspiciousText;

                repIndexValue = 4;
            }
            else
            {
                message = Resources.Resources.WebCategorizationHighRisk;

                repIndexValue = 5;
            }

            return Json(new { URL = url, Categories = categories, RepIndex = reputationIndex, Message = message, RepIndexValue = repIndexValue });
        }
    }
}
