namespace LANDETRO.WebMonitor.UI.Services.DataProvider
{
    /// <summary>
    /// Data of the dashboard's security page, computed from the logged traffic.
    /// </summary>
    public class DashboardSecurityPageDataProvider
    {
    }
}
