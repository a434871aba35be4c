using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using LANDETRO.WebMonitor.UI.Common;
using LANDETRO.WebMonitor.UI.Services.Models;
using LANDETRO.WebMonitor.UI.Services.Network;
using Stubs.Servers;

namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// Users, groups and addresses of the network, as the directory knows them.
    /// </summary>
    public class NetworkService
    {
        /// <summary>
        /// The e-mail address of a directory user; empty when there is none.
        /// </summary>
        public string GetUserEmailAddress(string userName)
        {
            var account = DirectoryServer.Find(userName);
            return account == null || account.IsGroup ? string.Empty : account.Email;
        }

        /// <summary>
        /// True when the directory knows the user.
        /// </summary>
        public bool ValidateUser(string userName)
        {
            var account = DirectoryServer.Find(userName);
            return account != null && !account.IsGroup;
        }

        /// <summary>
        /// What a policy entry is: one IPv4 or IPv6 address, a range of addresses, or a user or
        /// group the directory knows; anything else is invalid.
        /// </summary>
        public PolicyUserType GetPolicyUserType(string userOrGroup, bool includeUsers)
        {
            if (string.IsNullOrEmpty(userOrGroup))
            {
                return PolicyUserType.InvalidOrDuplicateInput;
            }
            if (IsIpAddress(userOrGroup))
            {
                return PolicyUserType.Ip;
            }
            if (IsIpRange(userOrGroup))
            {
                return PolicyUserType.IpRange;
            }
            var account = DirectoryServer.Find(userOrGroup);
            IPAddress address;
            if (account == null && includeUsers)
            {
                return ValidateIpv4MultiFormat(userOrGroup) ? PolicyUserType.Ip4
                     : IPAddress.TryParse(userOrGroup, out address) && address.AddressFamily == AddressFamily.InterNetworkV6 ? PolicyUserType.Ip6
                     : PolicyUserType.Invalid;
            }
            if (account == null)
            {
                return PolicyUserType.InvalidOrDuplicateInput;
            }
            return account.IsGroup ? PolicyUserType.KnownGroup : PolicyUserType.KnownUser;
        }

        /// <summary>
        /// Whether a report filter entry is a known user or group; anything else is invalid.
        /// </summary>
        public ReportUserType GetReportUserType(string userOrGroup)
        {
            var account = DirectoryServer.Find(userOrGroup);
            if (account == null)
            {
                return ReportUserType.InvalidOrDuplicateInput;
            }
            return account.IsGroup ? ReportUserType.KnownGroup : ReportUserType.KnownUser;
        }

        /// <summary>
        /// Names of the directory's users.
        /// </summary>
        public IEnumerable<string> GetNetworkUsers()
        {
            return DirectoryServer.All().Where(a => !a.IsGroup).Select(a => a.Name).ToList();
        }

        /// <summary>
        /// The e-mail addresses of the directory's users.
        /// </summary>
        public IEnumerable<string> GetNetworkEmails()
        {
            return DirectoryServer.All().Where(a => !a.IsGroup && a.Email.Length > 0).Select(a => a.Email).ToList();
        }

        /// <summary>
        /// Names of the directory's groups.
        /// </summary>
        public IEnumerable<string> GetNetworkGroups()
        {
            return DirectoryServer.All().Where(a => a.IsGroup).Select(a => a.Name).ToList();
        }

        /// <summary>
        /// One whole IPv4 address (four parts) or IPv6 address.
        /// </summary>
        private static bool IsIpAddress(string value)
        {
            IPAddress address;
            return Regex.IsMatch(value, Constants.IpExactRegex)
                   || (value.Contains(":") && IPAddress.TryParse(value, out address));
        }

        /// <summary>
        /// "first-last" (both of one family, first not above last) or "address/prefix length".
        /// </summary>
        private static bool IsIpRange(string value)
        {
            var bounds = value.Split('-');
            if (bounds.Length == 2)
            {
                string first = bounds[0].Trim(), last = bounds[1].Trim();
                if (!IsIpAddress(first) || !IsIpAddress(last) || first.Contains(":") != last.Contains(":"))
                {
                    return false;
                }
                byte[] firstBytes = IPAddress.Parse(first).GetAddressBytes(), lastBytes = IPAddress.Parse(last).GetAddressBytes();
                var difference = firstBytes.Zip(lastBytes, (f, l) => f - l).FirstOrDefault(d => d != 0);
                return difference <= 0;
            }
            var parts = value.Split('/');
            int prefixLength;
            return parts.Length == 2 && IsIpAddress(parts[0]) && int.TryParse(parts[1], out prefixLength)
                   && prefixLength >= 0 && prefixLength <= (parts[0].Contains(":") ? 128 : 32);
        }

        /// <summary>
        /// This machine's network adapters that are not down, but the loopback, with their IPv4
        /// addresses.
        /// </summary>
        public IEnumerable<NetworkDevice> GetNetworkDevices()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus != OperationalStatus.Down && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(n => new NetworkDevice
                {
                    DeviceName = n.Id,
                    DeviceDescription = n.Description,
                    DeviceIps = n.GetIPProperties().UnicastAddresses
                        .Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork)
                        .Select(a => a.Address.ToString()).ToList()
                }).ToList();
        }

        /// <summary>
        /// True for one IPv4 address ("10.0.0.1"), a range of two ("10.0.0.1-10.0.0.20", start
        /// not after end) or a subnet ("10.0.0.0/24").
        /// </summary>
        public bool ValidateIpv4MultiFormat(string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                return false;
            }
            var range = address.Split('-');
            if (range.Length == 2)
            {
                return IsIpv4(range[0]) && IsIpv4(range[1]) && ToNumber(range[0]) <= ToNumber(range[1]);
            }
            var subnet = address.Split('/');
            int bits;
            if (subnet.Length == 2)
            {
                return IsIpv4(subnet[0]) && int.TryParse(subnet[1], out bits) && bits >= 0 && bits <= 32;
            }
            return IsIpv4(address);
        }

        private static bool IsIpv4(string address)
        {
            return Regex.IsMatch(address, Constants.IpExactRegex);
        }

        private static uint ToNumber(string address)
        {
            return address.Split('.').Aggregate(0u, (number, part) => number * 256 + uint.Parse(part));
        }
    }
}
