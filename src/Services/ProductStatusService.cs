namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// State of the product's services.
    /// </summary>
    public class ProductStatusService
    {
    }
}
