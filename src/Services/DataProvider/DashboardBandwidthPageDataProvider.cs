namespace LANDETRO.WebMonitor.UI.Services.DataProvider
{
    /// <summary>
    /// Data of the dashboard's bandwidth page, computed from the logged traffic.
    /// </summary>
    public class DashboardBandwidthPageDataProvider
    {
    }
}
