using LANDETRO.WebMonitor.UI.Services.Models;
using Stubs.Servers;

namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// State of the product's services.
    /// </summary>
    public class ProductStatusService
    {
        /// <summary>
        /// Whether the update server offers a build newer than the installed one.
        /// </summary>
        public ProductStatus GetProductStatus()
        {
            var license = new LicensingService().GetLicenseInformation();
            var newBuild = UpdateServer.GetNewerBuild(license.ProductVersion, license.BuildVersion);
            if (newBuild == null)
            {
                return new ProductStatus();
            }
            return new ProductStatus
            {
                NewBuildAvailable = true,
                NewBuildIsMajor = newBuild.ProductVersion != license.ProductVersion,
                NewBuildProductVersion = newBuild.ProductVersion,
                NewBuildVersion = newBuild.BuildVersion,
                NewBuildUrl = newBuild.Url
            };
        }
    }
}
