/*
 * Keeps each engine's automatic-update settings in the settings store, under a key made from the
 * engine's number. Requests to start or cancel an update are passed on to the engine services. The
 * notification switches read and write the NotifySuccessfullUpdates flag, either for one engine or
 * for the whole security-engine group. Each write rewrites the engine's full settings object.
 */
using System.Linq;
using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.Models;
using Stubs.Servers;

namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// Automatic updates of the engines and of the product: each one's settings, kept in the
    /// settings store, and the updates the gateway engine runs.
    /// </summary>
    public class AutoUpdateService
    {
        /// <summary>
        /// The engines whose success mails the Security engines page turns on and off together.
        /// </summary>
        private static readonly EngineType[] SecurityEngines =
        {
            EngineType.BitDefender, EngineType.Vipre, EngineType.Kaspersky,
            EngineType.AntiPhishing, EngineType.ThreatTrack, EngineType.ScriptDefenses
        };

        public EngineData GetAutoUpdateEngineData(EngineType type)
        {
            // The settings come from the store and the status from EngineStatusService. Only the
            // settings part is saved back through SetAutoUpdateSettings.
            return new EngineData
            {
                EngineType = type,
                EngineSettings = GetAutoUpdateSettings(type),
                UpdateStatus = new EngineStatusService().GetEngineUpdateStatus(type)
            };
        }

        public EngineSettings GetAutoUpdateSettings(EngineType type)
        {
            // The key uses the enum's numeric value; for example, an engine numbered 5 is kept
            // under "EngineSettings.5".
            return SettingsStore.Get<EngineSettings>("EngineSettings." + (int)type);
        }

        public void SetAutoUpdateSettings(EngineType type, EngineSettings settings)
        {
            SettingsStore.Set("EngineSettings." + (int)type, settings);
        }

        public void StartUpdateForEngine(EngineType type)
        {
            new EngineStatusService().StartUpdateForEngine(type);
        }

        public void CancelUpdateForEngine(EngineType type)
        {
            // Cancel is given the engine's name, not the number that the settings keys use.
            EngineUpdates.Cancel(type.ToString());
        }

        public bool GetNotifySuccessfulAppliedPatches()
        {
            return GetAutoUpdateSettings(EngineType.ProductUpdates).NotifySuccessfullUpdates;
        }

        public void SetNotifySuccessfulAppliedPatches(bool notify)
        {
            SetNotify(notify, EngineType.ProductUpdates);
        }

        public bool GetNotifySuccessfulUpdatesForSecEngines()
        {
            // True only when all six security engines have the flag on. A single engine with the
            // flag off makes the result false.
            return SecurityEngines.All(engine => GetAutoUpdateSettings(engine).NotifySuccessfullUpdates);
        }

        public void SetNotifySuccessfulUpdatesForSecEngines(bool notify)
        {
            SetNotify(notify, SecurityEngines);
        }

        public bool GetNotifySuccessfulUpdatesForWebgrade()
        {
            return GetAutoUpdateSettings(EngineType.WebGrade).NotifySuccessfullUpdates;
        }

        public void SetNotifySuccessfulUpdatesForWebgrade(bool notify)
        {
            SetNotify(notify, EngineType.WebGrade);
        }

        private void SetNotify(bool notify, params EngineType[] engines)
        {
            foreach (var engine in engines)
            {
                // Each engine's settings are read, changed and written back, so its other update
                // settings are kept.
                var settings = GetAutoUpdateSettings(engine);
                settings.NotifySuccessfullUpdates = notify;
                SetAutoUpdateSettings(engine, settings);
            }
        }
    }
}
