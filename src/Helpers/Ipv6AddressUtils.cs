/*
 * IPv6 version of IpAddressUtil. The last colon-separated group of the end address is the range
 * suffix. When parsing, the suffix is read as one hexadecimal group and turned into two bytes.
 * Addresses with more than seven colons are rejected.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;

namespace LANDETRO.WebMonitor.UI.Helpers
{
    internal class Ipv6AddressUtils : IpAddressUtil
    {
        public override string GetEndAddressSuffix(string endAddress)
        {
            if (!String.IsNullOrEmpty(endAddress))
            {
                string[] addressParts = endAddress.Split(":".ToCharArray());
                // "fe80::1:ab" gives "ab".
                return addressParts[addressParts.Length - 1];
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// The suffix is one hexadecimal group (0 to ffff), as GetEndAddressSuffix writes it; its
        /// two bytes are given most significant first, as in an address.
        /// </summary>
        protected override byte[] GetEndAddressSuffixInBytes(string endAddressSuffix)
        {
            try
            {
                // Example: "1a2b" is 0x1A2B, which gives bytes 0x1A then 0x2B. "10000" overflows
                // ushort, and a "0x" prefix is not accepted by AllowHexSpecifier.
                ushort group = ushort.Parse(endAddressSuffix, NumberStyles.AllowHexSpecifier);
                return new byte[] { (byte)(group >> 8), (byte)group };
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
            // Only the colon count is checked here; IPAddress.Parse has already checked the group
            // syntax.
            if (address.Count(x => x == ':') > 7)
            {
                throw new ConversionException(String.Format(Resources.Resources.GatewayIpAddressWrongFormat, address));
            }
        }
    }
}
