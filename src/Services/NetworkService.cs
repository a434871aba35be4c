using System.Collections.Generic;
using System.Linq;
using System.Net;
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
        /// Whether a policy entry is an IP address, or a known user or group (groups only when users
        /// are not wanted alone); anything else is invalid.
        /// </summary>
        public PolicyUserType GetPolicyUserType(string userOrGroup, bool includeUsers)
        {
            IPAddress address;
            if (IPAddress.TryParse(userOrGroup, out address))
            {
                return PolicyUserType.IP;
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
    }
}
