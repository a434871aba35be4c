namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// What the gateway logs and for how long.
    /// </summary>
    public class LoggingSettingsService
    {
    }
}
