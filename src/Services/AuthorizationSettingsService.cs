namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// The console's access rules as the Access Control page edits them.
    /// </summary>
    public class AuthorizationSettingsService
    {
    }
}
