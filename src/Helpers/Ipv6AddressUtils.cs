using System;
using System.Linq;
using System.Text;

namespace LANDETRO.WebMonitor.UI.Helpers
{
    /// <summary>
    /// IPv6 rules for the shared address-range helpers; a range end is written as only the last
    /// colon group.
    /// </summary>
    internal class Ipv6AddressUtils : IpAddressUtil
    {
        public override string GetEndAddressSuffix(string endAddress)
        {
            if (!String.IsNullOrEmpty(endAddress))
            {
                // Keeps only the text after the last colon, so "fe80::1:5" gives "5".
                string[] addressParts = endAddress.Split(":".ToCharArray());
                return addressParts[addressParts.Length - 1];
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// The suffix is parsed as a decimal ushort (0 to 65535), not hexadecimal, and BitConverter
        /// yields its bytes in machine byte order.
        /// </summary>
        protected override byte[] GetEndAddressSuffixInBytes(string endAddressSuffix)
        {
            try
            {
                return BitConverter.GetBytes(ushort.Parse(endAddressSuffix));
            }
            catch (FormatException)
            {
                throw new ConversionException(String.Format(Resources.Resources.GatewayEndAddressSuffixNotValidFormat, endAddressSuffix));
            }
            catch (OverflowException)
            {
                throw new ConversionException(String.Format(Resources.Resources.GatewayOverflowEndAddressRange, endAddressSuffix));
            }
        }

        public override void ValidateAddress(String address)
        {
            // An address has at most eight groups, so more than seven colons cannot be valid.
            if (address.Count(x => x == ':') > 7)
            {
                throw new ConversionException(String.Format(Resources.Resources.GatewayIpAddressWrongFormat, address));
            }
        }
    }
}
