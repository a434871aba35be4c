using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.Models;

namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// The security engines: each one on or off (setting "EngineState.&lt;number&gt;", the one the
    /// Security policies page and Manage's engine choice read too; on until turned off), the
    /// Kaspersky options and WebGrade's online lookup, kept in the settings store.
    /// </summary>
    public class SecurityEnginesSettingsService
    {
        public bool GetState(EngineType type)
        {
            return SettingsStore.Get<bool?>("EngineState." + (int)type) ?? true;
        }

        public void SetState(EngineType type, bool enabled)
        {
            SettingsStore.Set<bool?>("EngineState." + (int)type, enabled);
        }

        public KasperskyDetails GetKasperskySettings()
        {
            return SettingsStore.Get<KasperskyDetails>("KasperskySettings");
        }

        public void SetKasperskySettings(KasperskyDetails settings)
        {
            SettingsStore.Set("KasperskySettings", settings);
        }

        public bool IsWebGradeOnlineLookupEnabled()
        {
            return SettingsStore.Get<bool>("WebGradeOnlineLookup");
        }

        public void SetWebGradeOnlineLookup(bool enabled)
        {
            SettingsStore.Set("WebGradeOnlineLookup", enabled);
        }
    }
}
