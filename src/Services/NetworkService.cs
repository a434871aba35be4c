using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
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
        /// Whether a policy entry is a known user or group (groups only when users are not wanted
        /// alone); anything else is invalid.
        /// </summary>
        public PolicyUserType GetPolicyUserType(string userOrGroup, bool includeUsers)
        {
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
    }
}
