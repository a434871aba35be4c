using LANDETRO.WebMonitor.UI.Services.Dal;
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

        /// <summary>
        /// Whether the engine is turned on (setting "EngineState.&lt;engine&gt;"); engines are on
        /// until turned off.
        /// </summary>
        public bool GetIsEngineEnabled(EngineStatusType engine)
        {
            return SettingsStore.Get<bool?>("EngineState." + engine) ?? true;
        }
    }
}
