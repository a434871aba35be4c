namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// Whether the gateway logs; names match Areas.Settings.Models.LoggingStatus.
    /// </summary>
    public enum LoggingStatus
    {
        Enabled,
        Disabled,
        Custom,
        Default
    }
}
