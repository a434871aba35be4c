// Stand-in for the control of the product's Windows services, which can't be had here: the
// Windows sign-in check of an account, the "log on as a service" right and the Service Control
// Manager. Accounts come from the directory stand-in's file (App_Data\Directory.xml): a user's
// password is its "password" attribute, and an administrator is a member of a group whose name
// ends in "Admins" or "Administrators". The services' account and their restarts are only
// recorded here.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Stubs.Servers
{
    /// <summary>What the sign-in check of an account gave.</summary>
    public enum AccountCheck
    {
        Valid,
        UnknownUser,
        WrongPassword,
        NotAnAdministrator
    }

    public static class ServiceControl
    {
        /// <summary>The account the product's services run under (null: the local system).</summary>
        public static string ServiceAccount { get; private set; }

        /// <summary>The accounts given the right to log on as a service.</summary>
        public static string LogonAsServiceAccount { get; private set; }

        /// <summary>How many times the services were restarted.</summary>
        public static int Restarts { get; private set; }

        /// <summary>Signs the account in and checks that it is an administrator.</summary>
        public static AccountCheck CheckAdministrator(string userName, string password)
        {
            var user = File.Exists(DirectoryServer.FilePath)
                ? XElement.Load(DirectoryServer.FilePath).Elements("user")
                          .FirstOrDefault(u => string.Equals((string)u.Attribute("name"), userName, StringComparison.OrdinalIgnoreCase))
                : null;
            if (user == null)
            {
                return AccountCheck.UnknownUser;
            }
            if ((string)user.Attribute("password") != password)
            {
                return AccountCheck.WrongPassword;
            }
            return DirectoryServer.GroupsOf(userName).Any(g => g.Name.EndsWith("Admins", StringComparison.OrdinalIgnoreCase)
                                                              || g.Name.EndsWith("Administrators", StringComparison.OrdinalIgnoreCase))
                ? AccountCheck.Valid
                : AccountCheck.NotAnAdministrator;
        }

        /// <summary>Throws for an account the directory does not know, whose SID can't be looked up.</summary>
        public static void GrantLogonAsService(string userName)
        {
            if (CheckAdministrator(userName, null) == AccountCheck.UnknownUser)
            {
                throw new InvalidOperationException("No mapping between account names and security IDs was done.");
            }
            LogonAsServiceAccount = userName;
        }

        public static void SetServiceAccount(string userName, string password)
        {
            ServiceAccount = userName;
        }

        public static void RestartServices()
        {
            Restarts++;
        }
    }
}
