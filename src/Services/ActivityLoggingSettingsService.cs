namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// Activity logging of the policies; the policy editor keeps it per policy (UnifiedPolicySettings.ActivityLogging).
    /// </summary>
    public class ActivityLoggingSettingsService
    {
    }
}
