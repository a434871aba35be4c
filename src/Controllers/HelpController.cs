/*
 * Help page behind the ViewHelpAuthorize filter. Its view receives only whether the license
 * information marks a standalone version.
 */
using LANDETRO.WebMonitor.UI.Infrastructure;
using LANDETRO.WebMonitor.UI.Services.Models;

namespace LANDETRO.WebMonitor.UI.Controllers
{
    [ViewHelpAuthorize]
    public class HelpController : ControllerBase
    {
        public System.Web.Mvc.ActionResult Index()
        {
            LicenseInformation licenseInformation = LicensingService.GetLicenseInformation();
            return View(licenseInformation.IsStandaloneVersion);
        }
    }
}
