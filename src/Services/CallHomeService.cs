using LANDETRO.WebMonitor.UI.Helpers;
using Stubs.Servers;

namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// Calls to the vendor's purchase service.
    /// </summary>
    public class CallHomeService
    {
        /// <summary>
        /// Tells the vendor that the buy link was clicked on this install.
        /// </summary>
        public void BuyNow()
        {
            PurchaseServer.ReportBuyClick(NagwareHelper.GetProductUniqueID());
        }
    }
}
