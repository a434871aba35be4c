using System;
using System.Net.Sockets;
using System.Net;

namespace LANDETRO.WebMonitor.UI.Helpers
{
    /// <summary>
    /// This exception is thrown when a conversion from a smaller to a larger range cannot be achieved,
    /// for example when IPv4 address is converted into IPv6 address that is out of range for IPv6.
    /// </summary>
    class ConversionException : Exception
    {
        public ConversionException(string exceptionMessage) : base(exceptionMessage) { }
    }

    /// <summary>
    /// Abstract class that defines the behavior of address conversions.
    /// </summary>
    abstract class IpAddressUtil
    {
        /// <summary>
        /// The suffix for start address must be of the same ip address family as the start of the range.
        /// </summary>
        public abstract string GetEndAddressSuffix(string endAddress);
        /// <summary>
        /// Validate supplied ip address. Method returns if address is valid, otherwise it throws an exception.
        /// Exception message contains the exact reason why the validation failed.
        /// </summary>
        public abstract void ValidateAddress(string address);
        /// <summary>
        /// Converts a suffix string representation of an address into array of bytes.
        /// IpV6 addresses can have 0 in the middle of an address.
        /// </summary>
        protected abstract byte[] GetEndAddressSuffixInBytes(string endAddressSuffix);
        /// <summary>
        /// Create Ip Util based on address family.
        /// </summary>
        public static IpAddressUtil CreateIpUtils(AddressFamily addressFamily)
        {
            // Only IPv4 and IPv6 are supported, and any other family is reported as a
            // ConversionException.
            if(addressFamily == AddressFamily.InterNetwork)
            {
                return new Ipv4AddressUtils();
            }
            else if(addressFamily == AddressFamily.InterNetworkV6)
            {
                return new Ipv6AddressUtils();
            }
            else
            {
                throw new ConversionException(string.Format(Resources.Resources.GatewayUnknownAddressFamily, addressFamily));
            }
        }
        /// <summary>
        /// Create Ip Util based
        /// </summary>
        public static IpAddressUtil CreateIpUtils(string ipAddress)
        {
            try
            {
                // IPAddress.Parse reports bad text as FormatException, which is wrapped here, and
                // a null ipAddress throws ArgumentNullException, which is not wrapped.
                IPAddress ipAddressType = IPAddress.Parse(ipAddress);
                return CreateIpUtils(ipAddressType.AddressFamily);
            }
            catch (FormatException)
            {
                throw new ConversionException(string.Format(Resources.Resources.GatewayIpAddressWrongFormat, ipAddress));
            }
        }
        /// <summary>
        /// Create and Ip Address object by stripping out the suffix from start address and
        /// replacing it with the end address sufix.
        /// </summary>
        /// <exception cref="ConversionException">Thrown when stript start address couldn't create a valid end address.</exception>
        public IPAddress GetEndAddress(IPAddress startAddress, string endAddressSuffix)
        {
            //convert address into bytes
            byte[] startAddressBytes = startAddress.GetAddressBytes();
            byte[] endAddressBytes = GetEndAddressSuffixInBytes(endAddressSuffix);
            //Override the starting bytes of end address with the value from start address
            for(int indexEnd = endAddressBytes.Length - 1, indexStart = startAddressBytes.Length - 1;
                indexEnd >= 0;
                indexEnd--, indexStart--)
            {
                // startAddressBytes is a copy from GetAddressBytes, so changing it leaves
                // startAddress unchanged.
                startAddressBytes[indexStart] = endAddressBytes[indexEnd];
            }
            //create new ip address object or if this fails throw an exception.
            //ip address object is not valid for ex: 0.0.0.1 ip address
            try
            {
                return new IPAddress(startAddressBytes);
            }
            catch (ArgumentException)
            {
                throw new ConversionException(string.Format(Resources.Resources.GatewayIpAddressWrongFormat, ConvertToAddress(startAddressBytes)));
            }
        }

        /// <summary>
        /// Convert address bytes into a human readble form.
        /// </summary>
        private string ConvertToAddress(byte[] bytes)
        {
            // Bytes are always joined with dots, so an IPv6 failure is also shown in dotted form.
            String converted = bytes[0].ToString();
            for (int index = 1; index < bytes.Length; index++)
            {
                converted = converted + '.' + bytes[index].ToString();
            }
            return converted;
        }
    }
}
