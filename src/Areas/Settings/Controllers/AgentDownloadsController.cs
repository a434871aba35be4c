/*
 * Serves the x86 and x64 Web Monitor Agent MSI installers for download, plus an index page that is
 * told whether the license is in evaluation. Both download actions resolve the file from the
 * installation directory recorded in the registry, under its Agent subfolder.
 */
using System.IO;
using System.Web;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Helpers;
using LANDETRO.WebMonitor.UI.Infrastructure;
using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;
using LANDETRO.WebMonitor.UI.Services;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Controllers
{
    /// <summary>
    /// Controller that exposes methods, for downloading msi files
    /// of Web Monitor Agent
    /// </summary>
    public class AgentDownloadsController : ControllerBase
    {
        public ActionResult Index()
        {
            ViewBag.IsEvaluation = IsEvaluation();

            return View();
        }

        public ActionResult Getx86Agent()
        {
            return GetAgentMSI("LANDETROWebMonitorAgent_x86.msi");
        }

        public ActionResult Getx64Agent()
        {
            return GetAgentMSI("LANDETROWebMonitorAgent_x64.msi");
        }

        #region Private methods

        private ActionResult GetAgentMSI(string fileName)
        {
            // The installation root is read from the "Path" value of the product's registry key
            // and converted to a string.
            string installationDir = RegistryHelper.GetValue<string>( "SOFTWARE\\LANDETRO\\WebMonitor",
                                                                      "Path",
                                                                      (value) => System.Convert.ToString(value));

            string agentPath = Path.Combine(installationDir, "Agent", fileName);

            if (!string.IsNullOrEmpty(agentPath) && System.IO.File.Exists(agentPath))
            {
                // Sends the file as an attachment under its MSI name so the browser saves it
                // instead of trying to open it.
                Response.AddHeader("content-disposition", string.Format("attachment; filename=\"{0}\"", fileName));
                return File(agentPath, "application/x-msdownload");
            }
            else
            {
                // A missing installer surfaces as an HTTP 404 instead of an empty or broken
                // download.
                throw new HttpException(404, "File not found");
            }
        }

        private bool IsEvaluation()
        {
            var licenseInfo = LicensingService.GetLicenseInformation();

            // Only the Evaluation status counts; any other licensing status gives false.
            return (licenseInfo.Status == Services.Models.LicensingStatus.Evaluation);
        }

        #endregion
    }
}
