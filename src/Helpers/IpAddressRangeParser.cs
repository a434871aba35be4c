/*
 * Parses user text into an IpAddressRange. Null, empty or the GatewayAny text gives null. A single
 * address gives a range whose start and end are equal. "start, separator, suffix" gives a range in
 * which the suffix is only the last group of the end address, and the family-specific
 * IpAddressUtil completes it from the start. Every rejection is a ConversionException with a
 * localized message, and both ends are stored in IPAddress.ToString() form.
 */
using LANDETRO.WebMonitor.UI.Helpers;
using LANDETRO.WebMonitor.UI.Services.PolicySettings;
using System;
using System.Linq;
using System.Net;

namespace LANDETRO.WebMonitor.UI.Helpers
{
    public class IpAddressRangeParser
    {
        private RangeParser rangeParser;

        public IpAddressRangeParser()
        {
            rangeParser = new RangeParser();
        }

        public IpAddressRange Parse(string addressRangeString)
        {
            if (!rangeParser.IsAnyPortRangeString(addressRangeString))
            {
                // Splits on each character of the separator resource separately; an input without
                // any of those characters yields one part.
                String[] rangeParts = addressRangeString.Split(Resources.Resources.GatewayFilterRangeSeparator.ToCharArray());
                if (rangeParts.Length > 2)
                {
                    throw new ConversionException(String.Format(Resources.Resources.GatewayTooManyAddressesFormat, addressRangeString));
                }
                else if(rangeParts.Length == 2)
                {
                    return GetAddressRange(rangeParts[0], rangeParts[1]);
                }
                else
                {
                    // With no separator the whole string is one address, so start and end are the
                    // same.
                    return GetSingleAddress(addressRangeString);
                }
            }
            else
            {
                return null;
            }         
        }

        private IpAddressRange GetSingleAddress(String address)
        {
            // IPAddress.Parse runs first so that the address family can pick the util.
            // ValidateAddress then adds the stricter shape check, because IPAddress.Parse also
            // accepts short IPv4 forms such as "10.1".
            IPAddress ipAddress = GetIpAddress(address);
            IpAddressUtil ipUtils = IpAddressUtil.CreateIpUtils(ipAddress.AddressFamily);
            ipUtils.ValidateAddress(address);
            return new IpAddressRange()
            {
                Start = ipAddress.ToString(),
                End = ipAddress.ToString(),
            };
        }

        private IpAddressRange GetAddressRange(string startAddress, string endAddressSuffix)
        {
            IPAddress startIpAddress = GetIpAddress(startAddress);
            IpAddressUtil ipUtils = IpAddressUtil.CreateIpUtils(startIpAddress.AddressFamily);
            ipUtils.ValidateAddress(startAddress);
            // The util derives the full end address from the start and the suffix the user typed.
            IPAddress endIpAddress = ipUtils.GetEndAddress(startIpAddress, endAddressSuffix);

            ValidateAddressesFamily(startIpAddress, endIpAddress);

            // Only an end below the start is rejected; an equal end gives a one-address range.
            if (IsSmallerThan(endIpAddress, startIpAddress)) 
            {
                throw new ConversionException(String.Format(Resources.Resources.GatewayStartAddressGreaterThanEndAddressFormat, startAddress, endIpAddress.ToString()));
            }

            return new IpAddressRange()
            {
                Start = startIpAddress.ToString(),
                End = endIpAddress.ToString(),
            };
        }

        private bool IsSmallerThan(IPAddress address1, IPAddress address2)
        {
            Byte[] ipBytes1 = address1.GetAddressBytes();
            Byte[] ipBytes2 = address2.GetAddressBytes();

            int len = Math.Min(ipBytes1.Length, ipBytes2.Length);
            for (int x = 0; x < len; x++)
            {
                if (ipBytes1[x] != ipBytes2[x])
                {
                    return ipBytes1[x] < ipBytes2[x];
                }
            }

            // Equal addresses: not smaller.
            return false;
        }
        private void ValidateAddressesFamily(IPAddress startAddress, IPAddress endAddress)
        {
            if (!(startAddress.AddressFamily == endAddress.AddressFamily))
            {
                throw new ConversionException(String.Format(Resources.Resources.GatewayStartAddressNotTheSameFamilyAsEndAddress, startAddress, endAddress));
            }
        }

        /// <summary>
        /// FormatException is turned into ConversionException, so callers only need to catch the
        /// one type.
        /// </summary>
        private IPAddress GetIpAddress(String address)
        {
            try
            {
                return IPAddress.Parse(address);
            }
            catch (FormatException)
            {
                throw new ConversionException(String.Format(Resources.Resources.GatewayIpAddressWrongFormat, address)); 
            }
        }
    }
}
