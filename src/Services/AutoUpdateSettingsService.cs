using LANDETRO.WebMonitor.UI.Services.Models;

namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// Automatic updates of the engines.
    /// </summary>
    public class AutoUpdateSettingsService
    {
        /// <summary>
        /// The engine's update settings and status, as AutoUpdateService keeps them.
        /// </summary>
        public EngineData GetAutoUpdateSettings(EngineType type)
        {
            return new AutoUpdateService().GetAutoUpdateEngineData(type);
        }

        /// <summary>
        /// Stores the settings of EngineData.EngineType; the status fields are the engine's and are
        /// not stored.
        /// </summary>
        public void SetAutoUpdateSettings(EngineData engineData)
        {
            new AutoUpdateService().SetAutoUpdateSettings(engineData.EngineType, engineData.EngineSettings);
        }
    }
}
