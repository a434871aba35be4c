using LANDETRO.WebMonitor.UI.Services.Models;
using Stubs.Servers;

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
        /// Whether the engine is turned on, as Settings > Security engines keeps it.
        /// </summary>
        public bool GetIsEngineEnabled(EngineStatusType engine)
        {
            return new SecurityEnginesSettingsService().GetState((EngineType)engine);
        }

        /// <summary>
        /// Asks the gateway engine to update the engine now.
        /// </summary>
        public void StartUpdateForEngine(EngineType engine)
        {
            EngineUpdates.Start(engine.ToString());
        }

        /// <summary>
        /// The engine's last update request and its time; the local version stays 0 (unknown),
        /// as the engine reports none.
        /// </summary>
        public EngineUpdateStatus GetEngineUpdateStatus(EngineType engine)
        {
            var request = EngineUpdates.Status(engine.ToString());
            return request == null ? new EngineUpdateStatus() : new EngineUpdateStatus { State = request.State, RequestedAt = request.RequestedAt };
        }
    }
}
