/*
 * Settings page for web categorization. Index shows whether online lookup is on,
 * SetWebCategorizationLookup stores a new value over Ajax, and
 * GetWebsiteCategoryAndReputationIndex looks up a URL's category and numeric reputation and adds a
 * text label for the score.
 */
using System;
using System.Web;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Areas.Settings.Models;
using LANDETRO.WebMonitor.UI.Infrastructure;
using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;
using LANDETRO.WebMonitor.UI.Services.Models;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Controllers
{
    [ViewSettingsAuthorize]
    public class WebCategorizationController : ControllerBase
    {
        public ActionResult Index()
        {
            var model = new WebCategorizationViewModel()
                            {
                                OnlineLookupEnabled = GeneralSettingsService.GetWebCategorization()
                            };

            return View(model);
        }

        [AjaxOnly]
        public void SetWebCategorizationLookup(bool useOnlineLookup)
        {
            GeneralSettingsService.SetWebCategorization(useOnlineLookup);
        }

        [AjaxOnly]
        public ActionResult GetWebsiteCategoryAndReputationIndex(string url)
        {
            // Item1 of the returned tuple is the category and Item2 is the reputation index.
            var result = GeneralSettingsService.GetWebsiteCategoryAndReputationIndex(url);
            var category = result.Item1;
            var reputationIndex = result.Item2;

            var reputationLabel = string.Empty;
            // The bands are tested from the top with strict greater-than, so a score on a boundary
            // falls into the lower band. Scores of 81 and up are well known, 61–80 benign, 41–60
            // generally benign, 21–40 suspicious, and 20 or less high risk. For example, 60 fails
            // > 60 but passes > 40, so it is labelled generally benign.
            if (reputationIndex > 80)
            {
                reputationLabel = Resources.Resources.WebCategorizationWellKnown;
            }
            else if (reputationIndex > 60)
            {
                reputationLabel = Resources.Resources.WebCategorizationBenign;
            }
            else if (reputationIndex > 40)
            {
                reputationLabel = Resources.Resources.WebCategorizationGenerallyBenign;
            }
            else if (reputationIndex > 20)
            {
                reputationLabel = Resources.Resources.SuspiciousText;
            }
            else
            {
                reputationLabel = Resources.Resources.WebCategorizationHighRisk;
            }

            // The JSON uses lowercase property names, which the calling script must match.
            return Json(new { category = category, reputationIndex = reputationIndex, reputationLabel = reputationLabel });
        }
    }
}
