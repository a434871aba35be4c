// Stand-in for Active Directory, which can't be had here. It answers from one XML file,
// App_Data\Directory.xml under the application's folder, that runs and tests fill:
//   <directory>
//     <user name="DOMAIN\name" sid="S-1-5-..." email="name@domain.example" />
//     <group name="DOMAIN\group" sid="S-1-5-..."><member>DOMAIN\name</member></group>
//   </directory>
// A missing file is an empty directory. Names compare without regard to case.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Stubs.Servers
{
    public class DirectoryAccount
    {
        public string Name { get; set; }
        public string Sid { get; set; }
        public string Email { get; set; }
        public bool IsGroup { get; set; }
    }

    public static class DirectoryServer
    {
        /// <summary>The directory file.</summary>
        public static string FilePath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "Directory.xml"); }
        }

        /// <summary>The user or group of that name (or SID), or null.</summary>
        public static DirectoryAccount Find(string nameOrSid)
        {
            return Accounts().FirstOrDefault(a => string.Equals(a.Name, nameOrSid, StringComparison.OrdinalIgnoreCase)
                                                  || string.Equals(a.Sid, nameOrSid, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The groups whose member the account is.</summary>
        public static IEnumerable<DirectoryAccount> GroupsOf(string userName)
        {
            return Load().Elements("group")
                         .Where(g => g.Elements("member").Any(m => string.Equals(m.Value, userName, StringComparison.OrdinalIgnoreCase)))
                         .Select(ToAccount)
                         .ToList();
        }

        /// <summary>Every user and group.</summary>
        public static IEnumerable<DirectoryAccount> All()
        {
            return Accounts();
        }

        private static IEnumerable<DirectoryAccount> Accounts()
        {
            return Load().Elements().Where(e => e.Name == "user" || e.Name == "group").Select(ToAccount).ToList();
        }

        private static DirectoryAccount ToAccount(XElement e)
        {
            return new DirectoryAccount
            {
                Name = (string)e.Attribute("name"),
                Sid = (string)e.Attribute("sid"),
                Email = (string)e.Attribute("email") ?? string.Empty,
                IsGroup = e.Name == "group"
            };
        }

        private static XElement Load()
        {
            return File.Exists(FilePath) ? XElement.Load(FilePath) : new XElement("directory");
        }
    }
}
