namespace LANDETRO.WebMonitor.UI.Services.DataProvider
{
    /// <summary>
    /// Data of the dashboard's search terms page, computed from the logged traffic.
    /// </summary>
    public class DashboardSearchTermsDataProvider
    {
    }
}
