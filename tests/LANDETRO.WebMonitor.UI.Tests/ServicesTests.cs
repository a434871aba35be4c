/*
 * Builds each service directly after a reset and seeds tables through Database.Execute before
 * checking the service's answers. The areas covered are: access rules resolved through group
 * membership, account email lookup, deletion kept inside the scanning folder, and stored options
 * with their anonymization passwords.
 */
using System;
using System.IO;
using System.Linq;
using LANDETRO.WebMonitor.UI.Services;
using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.Models;
using Xunit;

namespace LANDETRO.WebMonitor.UI.Tests
{
    /// <summary>
    /// The services the frame rests on: access rules, the directory, the scan cache and the store.
    /// </summary>
    public class ServicesTests
    {
        public ServicesTests()
        {
            // xUnit makes a new instance per test, so every test starts from a reset host.
            TestHost.Reset();
        }

        [Fact]
        public void AccessRulesApplyThroughGroupMembershipAndLimitTheData()
        {
            // The rule names a group, not the auditor's own account, so the auditor can gain
            // access only through membership.
            var rule = new AuthorizationRuleSettings
            {
                Id = Guid.NewGuid(),
                Name = "Auditors",
                Enabled = true,
                ApplyTo = new[] { new WindowsAccount { Name = "LANDETRO\\Auditors", Sid = TestHost.AuditorsGroupSid } },
                ViewDataFor = new[] { new WindowsAccount { Name = "LANDETRO\\jdoe", Sid = "S-1-5-21-1-2-3-2001" } },
                AuthorizationAccess = new AuthorizationAccess { ViewReports = true }
            };
            // Stores the rule as the XML of the settings object, which is the form the service
            // reads back.
            Database.Execute("INSERT INTO AuthorizationRules (Id, Name, Enabled, Data) VALUES (@p0, @p1, 1, @p2)", rule.Id.ToString(), rule.Name, SettingsStore.ToXml(rule));
            // The user whose data the rule may show must exist in Users. As the first row after
            // the reset, it is expected to get id 1, the value ViewDataForUsers must report.
            Database.Execute("INSERT INTO Users (Name, Sid) VALUES (@p0, @p1)", "LANDETRO\\jdoe", "S-1-5-21-1-2-3-2001");
            var service = new AuthorizationService();

            var auditor = service.GetAuthorizationData(new LoginUserIdentity { Name = "LANDETRO\\auditor", Sid = TestHost.AuditorSid });
            var admin = service.GetAuthorizationData(new LoginUserIdentity { Name = "LANDETRO\\administrator", Sid = TestHost.AdminSid });

            Assert.True(auditor.AuthorizationAccess.ViewReports);
            Assert.False(auditor.AuthorizationAccess.ViewSettings);
            Assert.Equal(new long[] { 1 }, auditor.ViewDataForUsers.ToArray());
            // The administrator is not in the group, so the rule must grant nothing.
            Assert.False(admin.AuthorizationAccess.ViewReports);
        }

        [Fact]
        public void BreacherEmailComesFromTheDirectory()
        {
            var network = new NetworkService();

            // The lookup must ignore case in the account name. A group and an unknown account must
            // both give an empty string.
            Assert.Equal("auditor@landetro.example", network.GetUserEmailAddress("landetro\\AUDITOR"));
            Assert.Equal(string.Empty, network.GetUserEmailAddress("LANDETRO\\Auditors"));
            Assert.Equal(string.Empty, network.GetUserEmailAddress("LANDETRO\\nobody"));
        }

        [Fact]
        public void ServedDownloadsAreDeletedOnlyInsideTheScanningFolder()
        {
            // Reads the scanning folder from the registry. CreateSubKey opens the key, making it
            // if absent.
            string folder = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\LANDETRO\WebMonitor").GetValue("ScanningDirectory") as string;
            Directory.CreateDirectory(folder);
            string inside = Path.Combine(folder, "served.bin");
            // Places a file beside the folder, in its parent. For a folder "/x/scan/", the
            // trailing slash is trimmed and the file lands at "/x/kept.bin".
            string outside = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(folder).TrimEnd('/')), "kept.bin");
            File.WriteAllText(inside, "x");
            File.WriteAllText(outside, "x");

            new DownloadCacheMaintainerService().DeleteCachedFile("served.bin");
            // This relative name climbs out of the folder, so the file it points to must survive.
            new DownloadCacheMaintainerService().DeleteCachedFile("../kept.bin");

            Assert.False(File.Exists(inside));
            Assert.True(File.Exists(outside));
            File.Delete(outside);
        }

        [Fact]
        public void OptionsAreStoredAndAnonymizationKeepsItsPasswords()
        {
            var service = new GeneralSettingsService();
            // The first save sets both passwords. The second save offers only a new first
            // password.
            service.SetSettingsOptions(new SettingsOptions { AnonymizationEnabled = true, Password1 = "first", Password2 = "second", TemporaryWhitelistHours = 4 });
            service.SetSettingsOptions(new SettingsOptions { AnonymizationEnabled = true, Password1 = "changed", TemporaryWhitelistHours = 5 });

            Assert.Equal(5, service.GetSettingsOptions().TemporaryWhitelistHours);
            // The options read back must carry no password.
            Assert.Null(service.GetSettingsOptions().Password1);
            // true checks against the first password and false against the second. The first must
            // still be "first", although the second save offered another.
            Assert.True(service.ValidateAnonimizationPassword(true, "first"));
            Assert.True(service.ValidateAnonimizationPassword(false, "second"));
            Assert.False(service.ValidateAnonimizationPassword(true, "changed"));
        }
    }
}
