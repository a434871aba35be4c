using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using LANDETRO.WebMonitor.UI.Common;
using LANDETRO.WebMonitor.UI.Services.Models;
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
    }
}
