// Stand-in for the vendor's purchase (call-home) service, which can't be had here. It counts
// the buy clicks it is told of and answers that nothing has been paid.
using System.Threading;

namespace Stubs.Servers
{
    public static class PurchaseServer
    {
        private static int buyClicks;

        /// <summary>How many buy clicks this process has reported.</summary>
        public static int BuyClicks
        {
            get { return buyClicks; }
        }

        /// <summary>Reports a buy click; the answer is whether the purchase is paid: never.</summary>
        public static bool ReportBuyClick(string installId)
        {
            Interlocked.Increment(ref buyClicks);
            return false;
        }
    }
}
