/*
 * Builds the main settings page, its sidebar and the post-install title bar. Each action asks the
 * base controller whether this is the standalone variant and passes that into its model; Index and
 * Sidebar also mark the model as not being for post-install.
 */
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Areas.Settings.Models;
using LANDETRO.WebMonitor.UI.Infrastructure;
using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;
using LANDETRO.WebMonitor.UI.Services;
using Resources;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Controllers
{
    [ViewSettingsAuthorize]
    public class SettingsController : ControllerBase
    {
        /// <summary>
        /// NoStore with a one-second duration keeps browsers from storing the page.
        /// </summary>
        [OutputCache(NoStore = true, Duration = 1, VaryByParam = "None")]
        public ActionResult Index()
        {
            var viewModel = new SettingsModel()
            {
                IsForPostInstall = false,
                IsStandaloneVersion = this.IsStandaloneVersion()
            };

            return View(viewModel);
        }

        public ActionResult Sidebar(string item)
        {
            var isStandAlone = IsStandaloneVersion();
            var viewModel = new SidebarModel()
            {
                SelectItemLink = item,
                IsForPostInstall = false,
                IsStandaloneVersion = isStandAlone
            };

            return PartialView("Sidebar", viewModel);
        }

        public ActionResult PostInstallTitleBar(string stepName, int step)
        {
            PostInstallTitleBar postInstallViewModel = new PostInstallTitleBar();
            // The exit button appears only after post-install has finished.
            postInstallViewModel.ShowExit = GeneralSettingsService.IsWebMonPostInstallFinished();
            // The format gets the step name, the current step and the total step count, which is 7
            // for standalone and 4 otherwise; for example step 2 outside standalone reads as step
            // 2 of 4.
            postInstallViewModel.Description = string.Format(Resources.Resources.PostInstallStepDescription, stepName, step, IsStandaloneVersion() ? 7 : 4);

            return PartialView("PostInstallTitleBar", postInstallViewModel);
        }
    }
}
