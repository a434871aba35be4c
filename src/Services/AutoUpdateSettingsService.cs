namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// Automatic updates of the engines.
    /// </summary>
    public class AutoUpdateSettingsService
    {
    }
}
