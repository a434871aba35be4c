using LANDETRO.WebMonitor.UI.Services.Models;

namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// State of the scanning engines of the gateway.
    /// </summary>
    public class EngineStatusService
    {
        /// <summary>
        /// True when the licence does not cover the engine; an evaluation covers every engine.
        /// </summary>
        public bool GetIsEngineNotLicensed(EngineStatusType engine)
        {
            var license = new LicensingService().GetLicenseInformation();
            return !license.IsWebSecurityActive;
        }
    }
}
