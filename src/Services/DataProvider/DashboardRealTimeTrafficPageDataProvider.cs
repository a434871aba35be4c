namespace LANDETRO.WebMonitor.UI.Services.DataProvider
{
    /// <summary>
    /// Data of the dashboard's real-time traffic page, computed from the logged traffic.
    /// </summary>
    public class DashboardRealTimeTrafficPageDataProvider
    {
    }
}
