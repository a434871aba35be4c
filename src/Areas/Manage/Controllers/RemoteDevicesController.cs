namespace LANDETRO.WebMonitor.UI.Areas.Manage.Controllers
{
    using System;
    using System.IO;
    using System.Web;
    using System.Web.Mvc;

    using LANDETRO.WebMonitor.UI.Helpers;

    using LANDETRO.WebMonitor.UI.Infrastructure;
    using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;
    using LANDETRO.WebMonitor.UI.Services.Models;

    /// <summary>
    /// Serves the remote devices page and the agent and relay installer downloads, all behind
    /// settings-view authorization.
    /// </summary>
    [ViewSettingsAuthorize]
    public class RemoteDevicesController : ControllerBase
    {
        /// <summary>
        /// Remote devices main action.
        /// </summary>
        /// <returns>Gets the page</returns>
        public ActionResult Index()
        {
            // The page receives the evaluation state and install ID through ViewBag.
            this.ViewBag.IsEvaluation = this.IsEvaluation();
            this.ViewBag.ServerID = this.GetInstallID();
            
            return this.View();
        }

        /// <summary>
        ///  The agents tab.
        /// </summary>
        /// <returns>The partial content</returns>
        [ChildActionOnly]
        public ActionResult Agents()
        {
            return this.PartialView();
        }

        /// <summary>
        /// The relay tab.
        /// </summary>
        /// <returns>The partial content.</returns>
        [ChildActionOnly]
        public ActionResult Relay()
        {
            return this.PartialView();
        }

        /// <summary>
        /// Download Agents - 32 bit.
        /// </summary>
        /// <returns>The MSI</returns>
        public ActionResult Getx86Agent()
        {
            // Agent installers are looked up under the "Agent" folder of the install directory
            // read from the registry.
            return this.GetAgentMSI("LANDETROWebMonitorAgent_x86.msi");
        }

        /// <summary>
        /// Download Agent - 64 bit.
        /// </summary>
        /// <returns>The MSI</returns>
        public ActionResult Getx64Agent()
        {
            return this.GetAgentMSI("LANDETROWebMonitorAgent_x64.msi");
        }

        /// <summary>
        /// Download the relay.
        /// </summary>
        /// <returns>The MSI</returns>
        public ActionResult GetRelay()
        {
            // The install directory comes from the "Path" value under
            // SOFTWARE\LANDETRO\WebMonitor. Path.Combine throws if that value is null.
            var installDir = RegistryHelper.GetValue<string>("SOFTWARE\\LANDETRO\\WebMonitor", "Path", value => Convert.ToString(value));
            var path = Path.Combine(installDir, "Relay", "LANDETROWebMonitorRelay.msi");

            if (!string.IsNullOrEmpty(path) && System.IO.File.Exists(path))
            {
                var fileName = "LANDETROWebMonitorRelay.msi";
                // The quoted attachment header makes the browser save the file under this name
                // instead of opening it.
                this.Response.AddHeader("content-disposition", string.Format("attachment; filename=\"{0}\"", fileName));

                return this.File(path, "application/x-msdownload");
            }

            // A missing installer gives a 404 rather than an empty download.
            throw new HttpException(404, "File not found");
        }

        /// <summary>
        /// Gets the agent specified by file name.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <returns>The MSI</returns>
        private ActionResult GetAgentMSI(string fileName)
        {
            // Same registry lookup as GetRelay, with the "Agent" subfolder. fileName is only ever
            // a fixed name passed by the actions above.
            var installDir = RegistryHelper.GetValue<string>("SOFTWARE\\LANDETRO\\WebMonitor", "Path", value => Convert.ToString(value));
            var path = Path.Combine(installDir, "Agent", fileName);

            if (!string.IsNullOrEmpty(path) && System.IO.File.Exists(path))
            {
                this.Response.AddHeader("content-disposition", string.Format("attachment; filename=\"{0}\"", fileName));

                return this.File(path, "application/x-msdownload");
            }

            throw new HttpException(404, "File not found");
        }

        /// <summary>
        /// Whether the current install is selected as evaluation.
        /// </summary>
        /// <returns>True if the license is evaluation.</returns>
        private bool IsEvaluation()
        {
            var license = LicensingService.GetLicenseInformation();
            // Only the OnTrial status counts as evaluation; every other status gives false.
            return license.Status == LicensingStatus.OnTrial;
        }

        /// <summary>
        /// Gets the ID of the current install.
        /// </summary>
        /// <returns>The Install ID.</returns>
        private String GetInstallID()
        {
            return GeneralSettingsService.GetAppInstallID();
        }
    }
}
