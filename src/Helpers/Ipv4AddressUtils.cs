/*
 * IPv4 version of IpAddressUtil. For formatting, it takes the last dotted group of the end address
 * as the range suffix. For parsing, it reads a suffix as a single byte. It rejects any address
 * that does not have exactly three dots.
 */
using System;
using System.Linq;

namespace LANDETRO.WebMonitor.UI.Helpers
{
    internal class Ipv4AddressUtils : IpAddressUtil
    {
        public override string GetEndAddressSuffix(string endAddress)
        {
            if (!String.IsNullOrEmpty(endAddress))
            {
                string[] addressParts = endAddress.Split(".".ToCharArray());
                return addressParts[addressParts.Length - 1];
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// The suffix must be 0 to 255: "256" raises the overflow message and "a" raises the format
        /// message.
        /// </summary>
        protected override byte[] GetEndAddressSuffixInBytes(string endAddressSuffix)
        {
            try
            {
                return new byte[]{ Byte.Parse(endAddressSuffix) };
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
            // Only the number of dots is checked here; IPAddress.Parse has already checked the
            // numbers.
            if (address.Count(x => x == '.') != 3)
            {
                throw new ConversionException(String.Format(Resources.Resources.GatewayIpAddressWrongFormat, address));
            }
        }
    }
}
