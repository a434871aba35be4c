namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// Web browsing quotas of the users.
    /// </summary>
    public class WebBrowsingService
    {
    }
}
