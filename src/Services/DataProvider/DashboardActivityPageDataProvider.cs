namespace LANDETRO.WebMonitor.UI.Services.DataProvider
{
    /// <summary>
    /// Data of the dashboard's activity page, computed from the logged traffic.
    /// </summary>
    public class DashboardActivityPageDataProvider
    {
    }
}
