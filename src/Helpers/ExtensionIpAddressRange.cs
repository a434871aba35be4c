/*
 * Turns an IpAddressRange back into the text that IpAddressRangeParser reads: a single address
 * when start equals end, otherwise the start, the range separator and only the last group of the
 * end address. A null range gives an empty string, which GetPolicyDescription shows as GatewayAny.
 */
using LANDETRO.WebMonitor.UI.Helpers;
using LANDETRO.WebMonitor.UI.Services.PolicySettings;
using System;

namespace LANDETRO.WebMonitor.UI.Helpers
{
    public static class ExtensionIpAddressRange
    {
        public static string FormatAs(this IpAddressRange addressRange)
        {
            string formattedAddressRange = "";
            if (addressRange != null)
            {
                if (addressRange.Start.Equals(addressRange.End))
                {
                    formattedAddressRange = addressRange.Start;
                }
                else
                {
                    formattedAddressRange = FormatAddressRange(addressRange);
                }
            }
            return formattedAddressRange;
        }

        private static string FormatAddressRange(IpAddressRange addressRange)
        {
            string endAddressSuffix = IpAddressUtil.CreateIpUtils(addressRange.End).GetEndAddressSuffix(addressRange.End);
            return String.Format("{0}{1}{2}", addressRange.Start, Resources.Resources.GatewayFilterRangeSeparator, endAddressSuffix);
        }
    }
}
