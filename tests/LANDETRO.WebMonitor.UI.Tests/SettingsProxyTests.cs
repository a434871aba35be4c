/*
 * Drives the Settings area's controllers, services and parsers directly and asserts on the JSON,
 * views and stored settings they produce. xUnit builds a new SettingsProxyTests for each test, so
 * each test starts from TestHost.Reset and a freshly built AutoMapper configuration. FileContext
 * supplies session, uploads, response headers and path mapping, so a certificate created by one
 * call can be saved by a later call only when both use the same context. ErrorViewEngine renders
 * any view as its model-state errors, and Data and Error read them back; a loopback listener gives
 * a port that answers until stopped, and OpenSsl checks exported certificates.
 * ProxySettingsPageTests instead sends real GET and POST requests through PageHost, using
 * antiforgery tokens scraped from the served pages.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using LANDETRO.WebMonitor.UI.Areas.Settings.Controllers;
using LANDETRO.WebMonitor.UI.Areas.Settings.Models;
using LANDETRO.WebMonitor.UI.Helpers;
using LANDETRO.WebMonitor.UI.Models;
using LANDETRO.WebMonitor.UI.Services;
using LANDETRO.WebMonitor.UI.Services.PolicySettings;
using Xunit;
using ServiceModels = LANDETRO.WebMonitor.UI.Services.Models;

namespace LANDETRO.WebMonitor.UI.Tests
{
    /// <summary>
    /// Settings behind the licence gate: proxy, cache, HTTPS scanning and its CA, transparent
    /// proxy, relay, gateway and its filter rules, directory look-ups, agent downloads.
    /// </summary>
    public class SettingsProxyTests : IDisposable
    {
        /// <summary>
        /// Shared by every action in a test; it is put first in the global engine list in the
        /// constructor and taken out again in Dispose.
        /// </summary>
        private readonly ErrorViewEngine views = new ErrorViewEngine();
        /// <summary>
        /// Port 0 lets the system pick a free loopback port, so parallel runs do not collide; while
        /// started, connections to openPort succeed, and once it is stopped they are refused.
        /// </summary>
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        /// <summary>
        /// Read once after Start, because the chosen port is only known after binding; tests use it
        /// as the relay, chained-proxy and transparent-proxy port.
        /// </summary>
        private readonly int openPort;

        public SettingsProxyTests()
        {
            // Runs before each test, because xUnit creates a new instance per test, so settings
            // saved by one test do not leak into the next.
            TestHost.Reset();
            // The program's maps, as Application_Start makes them (once per process there).
            AutoMapper.Mapper.Reset();
            // InitMapper is a non-public instance method, so it is reached by reflection on a
            // throwaway MvcApplication; the maps must exist before any controller action maps
            // models to service models.
            typeof(MvcApplication).GetMethod("InitMapper", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new MvcApplication(), null);
            // Index 0 makes this engine answer before any other registered engine, so every View
            // or PartialView result renders as its error text.
            ViewEngines.Engines.Insert(0, views);
            listener.Start();
            openPort = ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        /// <summary>
        /// ViewEngines.Engines is process-wide, so the engine must be removed here or later tests
        /// would keep rendering through it.
        /// </summary>
        public void Dispose()
        {
            ViewEngines.Engines.Remove(views);
            // Some tests have already stopped the listener themselves; stopping it again here
            // still releases the port.
            listener.Stop();
        }

        [Fact]
        public void ProxySettingsFrameAnswersItsPage()
        {
            // The frame action only has to return a full view, not a partial or JSON result.
            Assert.IsType<ViewResult>(Proxy("Index").Index());
        }

        [Fact]
        public void GeneralProxySettingsAreSavedAndReadBack()
        {
            // Posts gateway mode together with ListenOnAll set, the case whose read-back differs
            // from what was sent.
            var saved = Proxy("SaveGeneral").SaveGeneral(new ProxySettings
            {
                NetworkConfiguration = NetworkConfiguration.GatewayMode, Server = "192.0.2.7", Port = 3128, ListenOnAll = true,
                ProxyAuthenticationEnabled = true, ExcludedIps = new[] { "10.0.0.1-10.0.0.9", "10.1.0.0/16" },
                ChainedProxyEnabled = true, ProxyServer = "198.51.100.1", ProxyPort = 8080, ProxyUsername = "u", ProxyPassword = "p"
            });

            // A separate controller reads the settings back, so the model comes from the stored
            // settings, not from the posted object.
            var model = (ProxySettings)((PartialViewResult)Proxy("General").General()).Model;
            // A successful save answers JSON without a success property, which Data reports as
            // null.
            Assert.Null(Data(saved, "success"));
            Assert.Equal(NetworkConfiguration.GatewayMode, model.NetworkConfiguration);
            // The saved value was true; the test expects gateway mode to store ListenOnAll as
            // false.
            Assert.False(model.ListenOnAll);
            Assert.Equal("192.0.2.7", model.Server);
            Assert.Equal(3128, model.Port);
            Assert.Equal(new[] { "10.0.0.1-10.0.0.9", "10.1.0.0/16" }, model.ExcludedIps);
            // Joined into one string so address, port and user name are checked in a single
            // assertion.
            Assert.Equal("198.51.100.1:8080 u", model.ProxyServer + ":" + model.ProxyPort + " " + model.ProxyUsername);
        }

        [Fact]
        public void GeneralProxySettingsRefuseABadPortAddressOrLocalChainedProxy()
        {
            // Takes an address the machine really listens on, so the chained proxy below points
            // back at this host.
            var localIp = new ProxySettingsService().GetAvailableProxyIps().First();
            // Post runs the model's validation attributes first, as binding would, so 70000
            // reaches the action already marked as out of range.
            var badPort = Post(Proxy("SaveGeneral"), new ProxySettings { Port = 70000 }, (c, m) => c.SaveGeneral(m));
            // The last octet 300 is out of range, so the excluded list fails its address check.
            var badIp = Post(Proxy("SaveGeneral"), new ProxySettings { Port = 3128, ProxyAuthenticationEnabled = true, ExcludedIps = new[] { "10.0.0.300" } }, (c, m) => c.SaveGeneral(m));
            var local = Post(Proxy("SaveGeneral"), new ProxySettings { Port = 3128, ListenOnAll = true, ChainedProxyEnabled = true, ProxyServer = localIp, ProxyPort = 3128 }, (c, m) => c.SaveGeneral(m));

            Assert.Contains(Text("PortValidationMessage"), (string)Data(badPort, "view"));
            Assert.Contains(Text("ValidationInvalidIP"), (string)Data(badIp, "view"));
            Assert.Contains(Text("ChainedProxyLocalAddress"), (string)Data(local, "view"));
            // The expected stored port is 8080; since none of the three refused saves wrote 3128,
            // a refusal must leave the stored settings alone.
            Assert.Equal(8080, new ProxySettingsService().GetProxySettings().Port);
        }

        [Fact]
        public void ChainedProxyTestConnectsToTheAddressGiven()
        {
            // Runs while the listener accepts connections on openPort.
            var open = Proxy("TestChainedProxy").TestChainedProxy(new ChainedProxyData { Enabled = true, Name = "127.0.0.1", Port = openPort });
            // Stopping the listener turns the same address and port into a refused connection for
            // the second call.
            listener.Stop();
            var closed = Proxy("TestChainedProxy").TestChainedProxy(new ChainedProxyData { Enabled = true, Name = "127.0.0.1", Port = openPort });

            Assert.Equal(true, Data(open, "success"));
            Assert.Equal(false, Data(closed, "success"));
        }

        [Fact]
        public void ProxyCacheIsSavedInMegabytesAndNeedsAnExistingFolder()
        {
            // A unique folder per run, so the existing-folder check passes and runs do not share a
            // path.
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "webmon-cache-" + Guid.NewGuid())).FullName;
            Proxy("SaveCaching").SaveCaching(new Caching { Enabled = true, Path = folder, Size = 3 });
            // The folder name with a suffix does not exist, so this save is refused and answers
            // false.
            var missing = Proxy("SaveCaching").SaveCaching(new Caching { Enabled = true, Path = folder + "-missing", Size = 5 });

            var model = (Caching)((PartialViewResult)Proxy("Caching").Caching()).Model;
            Assert.Equal(false, missing.Data);
            // The page takes megabytes and the service stores kilobytes: Size 3 becomes 3 * 1024 =
            // 3072.
            Assert.Equal(3 * 1024, new ProxySettingsService().GetProxyCacheSettings().MaxSizeKb);
            Assert.True(model.Enabled);
            Assert.Equal(folder, model.Path);
            Assert.Equal(3, model.Size);
            Directory.Delete(folder);
        }

        [Fact]
        public void HttpsScanningTakesTheCreatedCertificateAndNeedsOne()
        {
            // One context is shared by the four calls because the created certificate waits in
            // this context's session until SaveHttps uses it.
            var context = new FileContext();
            // No certificate has been created yet, so enabling scanning is refused.
            var refused = Proxy("SaveHttps", context).SaveHttps(Https(true));
            // The expiry is given in milliseconds; the assertion below expects the returned text
            // to show the expiry as 2100-01-01 00:00 UTC in local time, in MM/dd/yyyy HH:mm form.
            var text = ((ContentResult)Proxy("CreateCertificate", context).CreateCertificate("Proxy CA", 4102444800000)).Content;
            // The same request as the refused one succeeds now that the session holds a
            // certificate.
            Proxy("SaveHttps", context).SaveHttps(Https(true));

            // A new context with no session reads the stored settings, so the certificate name
            // must come from the saved settings.
            var model = (HTTPSScanning)((PartialViewResult)Proxy("Https").Https()).Model;
            Assert.Equal(false, refused.Data);
            Assert.Equal(string.Format(Text("CertifcateExpires"), "Proxy CA", new DateTime(2100, 1, 1, 0, 0, 0, DateTimeKind.Utc).ToLocalTime().ToString("MM/dd/yyyy HH:mm")), text);
            Assert.True(model.Enabled);
            Assert.Equal("Proxy CA", model.CertificateName);
            // Saving consumes the pending certificate, so its session entry is cleared.
            Assert.Null(context.Session["RawCertificate"]);
        }

        [Fact]
        public void CreatedCertificateExportsAsFilesOpensslReads()
        {
            var context = new FileContext();
            Proxy("CreateCertificate", context).CreateCertificate("Export CA", 4102444800000);
            // Saving with scanning off still installs the pending certificate, which the export
            // calls below read without a session.
            Proxy("SaveHttps", context).SaveHttps(Https(false));

            // Format 0 is the DER certificate and needs no password; format 1 is the PKCS#12
            // bundle that also carries the key.
            var cer = (FileContentResult)Proxy("ExportCertificate").ExportCertificate(0, null);
            var pfx = (FileContentResult)Proxy("ExportCertificate").ExportCertificate(1, "ca");

            Assert.Equal("WebMonitor.cer", cer.FileDownloadName);
            // openssl must show both the subject name and a CA:TRUE basic constraint, so the
            // certificate can sign site certificates.
            Assert.Contains("CN = Export CA", OpenSsl("x509 -inform der -noout -subject -ext basicConstraints", cer.FileContents));
            Assert.Contains("CA:TRUE", OpenSsl("x509 -inform der -noout -subject -ext basicConstraints", cer.FileContents));
            Assert.Equal("application/x-pkcs12", pfx.ContentType);
            // Printing the bundle with -nodes writes the private key unencrypted, so its PEM
            // header shows the key is included.
            Assert.Contains("BEGIN PRIVATE KEY", OpenSsl("pkcs12 -passin pass: -nodes", pfx.FileContents));
        }

        [Fact]
        public void TransparentProxyIsSavedStartsTheShieldAndIsTestedOnItsPort()
        {
            // Gateway mode with ListenOnAll is stored first, the setting under which the
            // transparent page is editable in this test.
            new ProxySettingsService().SetProxySettings(new ServiceModels.ProxySettings { NetworkConfiguration = ServiceModels.NetworkConfiguration.GatewayMode, ListenOnAll = true, Port = 3128 });
            var context = new FileContext();
            // The transparent port is openPort, so the later test call reaches the running
            // listener.
            Proxy("SaveTransparentProxy", context).SaveTransparentProxy(new TransparentProxy { Enabled = true, TransparentProxyPort = openPort, AuthenticationEnabled = true, ExcludedIps = new[] { "10.0.0.1" } });

            var page = (PartialViewResult)Proxy("TransparentProxy", context).TransparentProxy();
            // A null argument makes the test call use the stored transparent settings.
            var test = Proxy("TestTransparentProxy", context).TestTransparentProxy(null);
            // The test expects saving an enabled transparent proxy to leave the shield service
            // active.
            Assert.True(new ShieldControllerService().IsActive());
            Assert.True((bool)page.ViewBag.IsEditable);
            Assert.Equal(openPort, ((TransparentProxy)page.Model).TransparentProxyPort);
            Assert.Equal(new[] { "10.0.0.1" }, ((TransparentProxy)page.Model).ExcludedIps);
            Assert.Equal(true, Data(test, "success"));
        }

        [Fact]
        public void TransparentProxyIsRefusedWithAChainedProxyAndKeepsItsSettings()
        {
            // A stored chained proxy is the condition under which the save below must be refused.
            new ProxySettingsService().SetProxySettings(new ServiceModels.ProxySettings { NetworkConfiguration = ServiceModels.NetworkConfiguration.GatewayMode, ChainedProxyEnabled = true });

            var result = Proxy("SaveTransparentProxy", new FileContext()).SaveTransparentProxy(new TransparentProxy { Enabled = true, TransparentProxyPort = 9999 });

            // The refusal renders as a view, which ErrorViewEngine turns into the message text.
            Assert.Contains(Text("TransparentProxyChainedProxy"), (string)Data(result, "view"));
            // Still disabled: the refused save wrote nothing.
            Assert.False(new ProxySettingsService().GetTransparentProxySettings().Enabled);
        }

        [Fact]
        public void RelaySettingsAreSavedAndTheRelayIsContacted()
        {
            // The posted model saves the relay settings; the result is not used.
            TestHost.Controller<RelaySettingsController>("Settings", "RelaySettings", "Index").Index(new RelaySettingsModel { RelayName = "127.0.0.1", RelayPort = openPort, isEnabled = true });

            // A fresh controller reads the settings back, and the same model is then sent to the
            // connection check twice.
            var model = (RelaySettingsModel)((ViewResult)TestHost.Controller<RelaySettingsController>("Settings", "RelaySettings", "Index").Index()).Model;
            var valid = TestHost.Controller<RelaySettingsController>("Settings", "RelaySettings", "CheckRelayConnection").CheckRelayConnection(model);
            listener.Stop();
            var invalid = TestHost.Controller<RelaySettingsController>("Settings", "RelaySettings", "CheckRelayConnection").CheckRelayConnection(model);
            Assert.True(model.isEnabled);
            Assert.Equal(openPort, model.RelayPort);
            // Status 1 means the relay port answered; -1 after the listener stops means the
            // connection failed.
            Assert.Equal(1, Data(valid, "status"));
            Assert.Equal(-1, Data(invalid, "status"));
            // A refused port is shown with its message, not dropped.
            Assert.Contains("field-validation-error", PageScript.Submit("/Settings/RelaySettings/Index", "RelaySettings", null, "RelayPort", "70000"));
        }

        [Fact]
        public void RelayStatusShowsDisabledOrTheEnabledRelaysState()
        {
            // Read before any relay is configured, giving status 0 and the Disabled text.
            var disabled = TestHost.Controller<RelaySettingsController>("Settings", "RelaySettings", "GetRelayStatus").GetRelayStatus();
            // The settings are written straight through the service, so the status action only
            // reads them.
            new Services.RelaySettings.RelaySettingsService().SetRelaySettings(new ServiceModels.RelaySettings { RelayName = "127.0.0.1", RelayPort = openPort, RelayIsEnabled = true });
            var enabled = TestHost.Controller<RelaySettingsController>("Settings", "RelaySettings", "GetRelayStatus").GetRelayStatus();

            Assert.Equal(0, Data(disabled, "status"));
            Assert.Equal(Text("Disabled"), Data(disabled, "message"));
            Assert.Equal(1, Data(enabled, "status"));
            // The status JSON also reports the encryption key as 1 in this case.
            Assert.Equal(1, Data(enabled, "encryptionKey"));
        }

        [Fact]
        public void DirectoryLookUpsListUsersGroupsAndEmails()
        {
            // One controller serves every look-up below; the action name only fills the route
            // data.
            var controller = TestHost.Controller<ADEntitiesController>("Settings", "ADEntities", "GetADUsers");

            // Users come back as domain\name strings, in this order.
            Assert.Equal(new[] { "LANDETRO\\administrator", "LANDETRO\\auditor" }, (IEnumerable<string>)((JsonResult)controller.GetADUsers()).Data);
            Assert.Equal(new[] { "LANDETRO\\Auditors" }, (IEnumerable<string>)((JsonResult)controller.GetADGroups()).Data);
            Assert.Equal(new[] { "administrator@landetro.example", "auditor@landetro.example" }, (IEnumerable<string>)((JsonResult)controller.GetADEmails()).Data);
            // Only the count of users and groups together is checked here.
            Assert.Equal(3, ((IEnumerable<string>)((JsonResult)controller.GetADUsersGroups()).Data).Count());
            // The select list's first entry is the group.
            Assert.Equal("LANDETRO\\Auditors", ((SelectList)((JsonResult)controller.GetActiveDirectoryEntries()).Data).First().Text);
        }

        [Fact]
        public void AgentInstallerIsServedFromTheInstallationFolder()
        {
            // A fresh folder per run holds only the x86 installer, so the x64 download has nothing
            // to serve.
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "webmon-install-" + Guid.NewGuid())).FullName;
            Directory.CreateDirectory(Path.Combine(folder, "Agent"));
            File.WriteAllText(Path.Combine(folder, "Agent", "LANDETROWebMonitorAgent_x86.msi"), "msi");
            // The controllers find the installation folder through this registry value under HKLM;
            // writing it needs rights to that key.
            var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\LANDETRO\WebMonitor");
            // Kept so the finally block can put back the value that was there before the test.
            var installPath = key.GetValue("Path");
            key.SetValue("Path", folder);
            try
            {
                var context = new FileContext();
                var page = (ViewResult)TestHost.Controller<AgentDownloadsController>("Settings", "AgentDownloads", "Index").Index();
                var x86 = (FilePathResult)TestHost.Controller<AgentDownloadsController>("Settings", "AgentDownloads", "Getx86Agent", context).Getx86Agent();
                // With no x64 file, the action throws an HttpException rather than returning a
                // result.
                var x64 = Assert.Throws<HttpException>(() => TestHost.Controller<AgentDownloadsController>("Settings", "AgentDownloads", "Getx64Agent", context).Getx64Agent());

                // The test expects the page to show the evaluation state under the reset licence.
                Assert.True((bool)page.ViewBag.IsEvaluation);
                Assert.Equal(Path.Combine(folder, "Agent", "LANDETROWebMonitorAgent_x86.msi"), x86.FileName);
                // The download name reaches the client through a header, which HeaderResponse
                // records.
                Assert.Equal("attachment; filename=\"LANDETROWebMonitorAgent_x86.msi\"", context.Headers["content-disposition"]);
                Assert.Equal(404, x64.GetHttpCode());
            }
            finally
            {
                // The prior value is restored if one existed; otherwise the test's value is
                // deleted, so the machine keeps no trace.
                if (installPath != null)
                {
                    key.SetValue("Path", installPath);
                }
                else
                {
                    key.DeleteValue("Path");
                }
                // Recursive, because the folder holds the Agent subfolder and its file.
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void GatewaySettingsStoreTheChosenAdapterByName()
        {
            // A real adapter of this machine, so the name lookup can succeed.
            var device = new NetworkService().GetNetworkDevices().First();
            // The adapter is posted by its description, and the stored interface is expected to be
            // its device name.
            Gateway("Index", device.DeviceDescription).Index(new GatewaySettings { IsActive = true, SelectedDevice = device.DeviceDescription });
            var unknown = Gateway("Index", "no such adapter");
            // An adapter that is not on this machine makes the action add a model error instead of
            // saving.
            unknown.Index(new GatewaySettings { IsActive = true, SelectedDevice = "no such adapter" });

            var model = (GatewaySettings)((ViewResult)Gateway("Index").Index()).Model;
            // The stored field holds DeviceName, while the page model shows DeviceDescription
            // again.
            Assert.Equal(device.DeviceName, new GatewaySettingsService().GetGatewaySettings().IncomingInterface);
            Assert.True(model.IsActive);
            Assert.Equal(device.DeviceDescription, model.SelectedDevice);
            Assert.False(unknown.ModelState.IsValid);
        }

        [Fact]
        public void GatewayRuleWithRangesAndPortsIsAddedFirstAndReadsBack()
        {
            // The two adds use short forms: "-20" ends the source range within the same address,
            // and "fe80::a-ff" does the same for an IPv6 address.
            Gateway("SubmitPolicy").SubmitPolicy(Rule("first", "10.0.0.1", "", "80"));
            Gateway("SubmitPolicy").SubmitPolicy(Rule("second", "192.168.1.10-20", "fe80::a-ff", "1024-2048"));

            // The page lists rules newest first, so rules[0] is "second".
            var rules = ((IEnumerable<InterceptorFilterPolicy>)((ViewResult)Gateway("Index").Index()).ViewBag.InterceptorFilteringPolicies).ToList();
            // The edit reuses the stored range texts, so it must read back and parse unchanged.
            var edited = Rule("second, edited", rules[0].SourceAddressRange, rules[0].DestinationAddressRange, rules[0].DestinationPortRange);
            // A set Id makes SubmitPolicy replace that rule instead of adding a new one.
            edited.Id = rules[0].Id;
            Gateway("SubmitPolicy").SubmitPolicy(edited);
            // The test expects this call to leave the rule "first" inactive.
            Gateway("UpdateFilteringPolicy").UpdateFilteringPolicy(rules[1].Id);

            var stored = new PolicySettingsService().GetGatewayPolicies().List;
            Assert.Equal(new[] { "second", "first" }, rules.Select(r => r.PolicyName));
            Assert.Equal("192.168.1.10-20", rules[0].SourceAddressRange);
            Assert.Equal("fe80::a-ff", rules[0].DestinationAddressRange);
            Assert.Equal("1024-2048", rules[0].DestinationPortRange);
            // An empty destination is described with the Any text, and the other values fill the
            // description's format in order.
            Assert.Equal(string.Format(Text("GatewayPolicyDescriptionFormat"), Text("Block"), Text("GatewayTcp"), "10.0.0.1", Text("GatewayAny"), "80"), rules[1].PolicyDescription);
            Assert.Equal(new[] { "second, edited", "first" }, stored.Select(r => r.Name));
            // The stored end address is expanded in full: "fe80::a-ff" ends at fe80::ff.
            Assert.Equal("fe80::ff", stored[0].To.End);
            Assert.Equal(2048, stored[0].DestinationPort.End);
            Assert.False(stored[1].IsActive);
        }

        [Fact]
        public void GatewayRuleParseErrorsAreReportedPerField()
        {
            // The same controller is kept so its model state can be read after the call.
            var controller = Gateway("SubmitPolicy");

            // Each of the three fields holds a different fault, and each is expected under its own
            // key.
            var result = (ViewResult)controller.SubmitPolicy(Rule("bad", "10.0.0.20-10", "10.0.0", "443-80"));

            Assert.Equal("InterceptorFilteringPolicy", result.ViewName);
            Assert.Equal(string.Format(Text("GatewayStartAddressGreaterThanEndAddressFormat"), "10.0.0.20", "10.0.0.10"), Error(controller, "SourceAddressRange"));
            Assert.Equal(string.Format(Text("GatewayIpAddressWrongFormat"), "10.0.0"), Error(controller, "DestinationAddressRange"));
            Assert.Equal(string.Format(Text("GatewayStartPortGreaterThanEndPort"), "443", "80"), Error(controller, "DestinationPortRange"));
            // A rule with any parse error is not stored.
            Assert.Empty(new PolicySettingsService().GetGatewayPolicies().List);
        }

        [Fact]
        public void AddressRangeParserRules()
        {
            var parser = new IpAddressRangeParser();

            // Both an empty text and the localized Any text mean no range, which the parser
            // returns as null.
            Assert.Null(parser.Parse(""));
            Assert.Null(parser.Parse(Text("GatewayAny")));
            Assert.Equal("10.0.0.5|10.0.0.5", Range(parser.Parse("10.0.0.5")));
            Assert.Equal("10.0.0.5|10.0.0.200", Range(parser.Parse("10.0.0.5-200")));
            Assert.Equal("fe80::1|fe80::100", Range(parser.Parse("fe80::1-100")));
            // IPv6 ends are hexadecimal, so ff (255) is below 100 (256) and the range is refused.
            Assert.Equal(string.Format(Text("GatewayStartAddressGreaterThanEndAddressFormat"), "fe80::100", "fe80::ff"), Refusal(() => parser.Parse("fe80::100-ff")));
            // 300 cannot be an octet, so it is reported as overflowing the end of the range.
            Assert.Equal(string.Format(Text("GatewayOverflowEndAddressRange"), "300"), Refusal(() => parser.Parse("10.0.0.5-300")));
            // Only one dash is allowed; the message repeats the whole text.
            Assert.Equal(string.Format(Text("GatewayTooManyAddressesFormat"), "10.0.0.5-6-7"), Refusal(() => parser.Parse("10.0.0.5-6-7")));
            Assert.Equal(string.Format(Text("GatewayIpAddressWrongFormat"), "10.1"), Refusal(() => parser.Parse("10.1")));
        }

        [Fact]
        public void PortRangeParserRules()
        {
            // An empty port text is allowed and stored empty.
            Assert.Equal("", Ports(""));
            Assert.Equal("8080", Ports("8080"));
            Assert.Equal("1-65535", Ports("1-65535"));
            // The overflow message names the allowed bounds, 0 and 65535, not the value given.
            Assert.Equal(string.Format(Text("GatewayOverflowPortFormat"), 0, 65535), Ports("70000"));
            Assert.Equal(string.Format(Text("GatewayUnableToParsePortFormat"), "http"), Ports("http"));
            Assert.Equal(string.Format(Text("GatewayTooManyPortsFormat"), "1-2-3"), Ports("1-2-3"));
        }

        [Fact]
        public void AddressValidationTakesAddressesRangesAndSubnets()
        {
            var network = new NetworkService();

            // Plain addresses, ascending ranges and CIDR subnets are accepted.
            Assert.True(network.ValidateIpv4MultiFormat("192.168.0.1"));
            Assert.True(network.ValidateIpv4MultiFormat("192.168.0.1-192.168.0.20"));
            Assert.True(network.ValidateIpv4MultiFormat("192.168.0.0/24"));
            // A range whose start is above its end, a prefix above 32 and a three-part address are
            // refused.
            Assert.False(network.ValidateIpv4MultiFormat("192.168.0.20-192.168.0.1"));
            Assert.False(network.ValidateIpv4MultiFormat("192.168.0.0/33"));
            Assert.False(network.ValidateIpv4MultiFormat("192.168.0"));
            // With the second argument true, an IPv6 address, a host name and a domain account are
            // classed as shown.
            Assert.Equal(ServiceModels.PolicyUserType.Ip6, network.GetPolicyUserType("fd00::1", true));
            Assert.Equal(ServiceModels.PolicyUserType.Invalid, network.GetPolicyUserType("proxy.example", true));
            Assert.Equal(ServiceModels.PolicyUserType.KnownUser, network.GetPolicyUserType("LANDETRO\\auditor", true));
        }

        [Fact]
        public void OlderGeneralPageSavesAndListsWhereWpadIsPublished()
        {
            var controller = TestHost.Controller<GeneralController>("Settings", "General", "Index");
            // Posting with UseWpad and PublishIpInWpad set makes the returned view carry the WPAD
            // alert and the DNS servers the address is published to.
            var result = (ViewResult)controller.Index(new ProxySettings { Server = "192.0.2.7", Port = 3128, UseWpad = true, PublishIpInWpad = true });

            var model = (ProxySettings)((ViewResult)TestHost.Controller<GeneralController>("Settings", "General", "Index").Index()).Model;
            Assert.True((bool)result.ViewBag.ShowWpadAlert);
            // The expected list is the service's WPAD addresses of DNS type, by name, in the same
            // order.
            Assert.Equal(new ProxySettingsService().GetWpadAddresses().Where(a => a.WPADIPAddressType == ServiceModels.WPADIPAddressType.Dns).Select(a => a.Name), ((ProxySettings)result.Model).WpadDnsServers);
            Assert.Equal("192.0.2.7:3128", model.Server + ":" + model.Port);
            Assert.True(model.PublishIpInWpad);
            // The available addresses include loopback, among others.
            Assert.Contains("127.0.0.1", model.AvailableIps);
        }

        [Fact]
        public void OlderGeneralPageRefusesAnInvalidOrLocalChainedProxy()
        {
            // A separate controller per case keeps each model state on its own.
            var invalid = TestHost.Controller<GeneralController>("Settings", "General", "Index");
            invalid.Index(new ProxySettings { Port = 3128, ChainedProxyEnabled = true, ProxyServer = "not an address", ProxyPort = 80, ProxyUseCurrentCredentials = true });
            var local = TestHost.Controller<GeneralController>("Settings", "General", "Index");
            local.Index(new ProxySettings { Port = 3128, ChainedProxyEnabled = true, ProxyServer = "127.0.0.1", ProxyPort = 80, ProxyUseCurrentCredentials = true });

            // An address that does not parse and the local loopback address give different
            // messages on the same field.
            Assert.Equal(Text("ValidationInvalidIP"), Error(invalid, "ProxyServer"));
            Assert.Equal(Text("ChainedProxyLocalAddress"), Error(local, "ProxyServer"));
            // Neither refused save stored the chained proxy.
            Assert.False(new ProxySettingsService().GetProxySettings().ChainedProxyEnabled);
        }

        [Fact]
        public void OlderHttpsPageImportsAPasswordProtectedCertificate()
        {
            var context = new FileContext();
            var pfx = Path.Combine(Path.GetTempPath(), "webmon-" + Guid.NewGuid() + ".pfx");
            // A fresh CA valid for 30 days is exported as PKCS#12 without a password.
            File.WriteAllBytes(pfx, new ProxySettingsService().ExportCustomCACertificate(ServiceModels.SslCertificateType.Pfx, new ProxySettingsService().CreateCACertificate("Imported CA", DateTime.UtcNow, DateTime.UtcNow.AddDays(30)).RawCACertificate));
            // Converts the bundle to PEM with an empty import password, so it can be packed again.
            OpenSsl("pkcs12 -in " + pfx + " -passin pass: -nodes -out " + pfx + ".pem", null);
            // Repacks the PEM under the password "secret"; -legacy writes the older PKCS#12
            // encryption.
            OpenSsl("pkcs12 -export -legacy -in " + pfx + ".pem -out " + pfx + " -passout pass:secret", null);
            // The upload and the import share one context, because the upload is kept for the
            // import call that follows.
            TestHost.Controller<HttpsController>("Settings", "Https", "SaveCertificate", context).SaveCertificate(new UploadedFile(pfx));

            // The import answers with the certificate name followed by " (" and more text, so only
            // the start is checked.
            var text = ((ContentResult)TestHost.Controller<HttpsController>("Settings", "Https", "ImportCertificate", context).ImportCertificate("secret")).Content;
            // Posting with scanning enabled and the imported certificate pending saves and
            // redirects.
            var result = TestHost.Controller<HttpsController>("Settings", "Https", "Index", context).Index(new HTTPSScanning { Enabled = true, AcceptExpired = 3 });

            // Read through a new controller without the context, so the values come from the
            // stored settings.
            var model = (HTTPSScanning)((ViewResult)TestHost.Controller<HttpsController>("Settings", "Https", "Index").Index()).Model;
            Assert.StartsWith("Imported CA (", text);
            Assert.IsType<RedirectToRouteResult>(result);
            Assert.Equal("Imported CA", model.CertificateName);
            Assert.Equal(3, model.AcceptExpired);
            File.Delete(pfx);
            File.Delete(pfx + ".pem");
        }

        [Fact]
        public void HttpsWizardStartsWithItsDefaultsAndEnablesScanning()
        {
            var context = new FileContext();
            // The wizard's first page model carries its defaults: five pages, the default
            // certificate name and 15 for AcceptExpired.
            var wizard = (WizardData)((PartialViewResult)TestHost.Controller<HttpsController>("Settings", "Https", "Wizard").Wizard()).Model;
            // This overload takes the expiry as a DateTime instead of milliseconds.
            TestHost.Controller<HttpsController>("Settings", "Https", "CreateCertificate", context).CreateCertificate("Wizard CA", DateTime.Now.AddYears(1));

            // Completing the wizard with the pending certificate turns scanning on and redirects.
            var result = TestHost.Controller<HttpsController>("Settings", "Https", "Wizard", context).Wizard(new HTTPSScanning { NewCertificateName = "Wizard CA", AcceptExpired = 15 });

            Assert.Equal(5, wizard.Pages.Count());
            Assert.Equal("LANDETRO_WebMon_Cert", wizard.WizardModel.NewCertificateName);
            Assert.Equal(15, wizard.WizardModel.AcceptExpired);
            Assert.IsType<RedirectToRouteResult>(result);
            Assert.True(new ProxySettingsService().GetHttpsScanningSettings().Enabled);
            Assert.Equal("Wizard CA", new ProxySettingsService().GetHttpsScanningSettings().CertificateName);
        }

        [Fact]
        public void OlderHttpsPageExportsTheInstalledOrThePendingCertificate()
        {
            var context = new FileContext();
            // With no pending certificate in the session, the export answers not found.
            var none = TestHost.Controller<HttpsController>("Settings", "Https", "ExportCustomCertificate", context).ExportCustomCertificate(ServiceModels.SslCertificateType.Cer);
            TestHost.Controller<HttpsController>("Settings", "Https", "CreateCertificate", context).CreateCertificate("Pending CA", DateTime.Now.AddYears(1));

            // The pending certificate is exported under its own name plus the .cer extension.
            var pending = (FileContentResult)TestHost.Controller<HttpsController>("Settings", "Https", "ExportCustomCertificate", context).ExportCustomCertificate(ServiceModels.SslCertificateType.Cer);
            // Saving installs the pending certificate even with scanning left off.
            TestHost.Controller<HttpsController>("Settings", "Https", "Index", context).Index(new HTTPSScanning { AcceptExpired = 1 });
            // Called without the context, so the export must come from the installed certificate.
            var installed = (FileContentResult)TestHost.Controller<HttpsController>("Settings", "Https", "ExportCertificate").ExportCertificate(0, null);

            Assert.IsType<HttpNotFoundResult>(none);
            Assert.Equal("Pending CA.cer", pending.FileDownloadName);
            Assert.Contains("CN = Pending CA", OpenSsl("x509 -inform der -noout -subject", installed.FileContents));
        }

        private static ProxySettingsController Proxy(string action, FakeHttpContext context = null)
        {
            // Without a context the action gets a fresh FileContext, so a session value survives
            // only where a caller passes the same context again.
            var controller = TestHost.Controller<ProxySettingsController>("Settings", "ProxySettings", action, context ?? new FileContext());
            // An empty route table, so actions that build URLs have a helper to call.
            controller.Url = new UrlHelper(controller.ControllerContext.RequestContext, new RouteCollection());
            return controller;
        }

        /// <summary>The gateway controller; a posted adapter is also its form's value, which the action binds again.</summary>
        private static GatewayController Gateway(string action, string postedDevice = null)
        {
            var controller = TestHost.Controller<GatewayController>("Settings", "Gateway", action);
            // The action binds the form again from this provider, so the posted adapter must be
            // here as well as in the model; a null device posts no adapter.
            controller.ValueProvider = new NameValueCollectionValueProvider(
                new System.Collections.Specialized.NameValueCollection { { "IsActive", "true" }, { "SelectedDevice", postedDevice } },
                System.Globalization.CultureInfo.InvariantCulture);
            return controller;
        }

        private static HTTPSScanning Https(bool enabled)
        {
            // AcceptExpired, the name and the date are filled in because the save validates them;
            // only Enabled differs between the calls.
            return new HTTPSScanning { Enabled = enabled, DisplayWarning = true, AcceptExpired = 15, NewCertificateName = "n", ExpirationDate = DateTime.Now };
        }

        private static InterceptorFilterPolicy Rule(string name, string from, string to, string ports)
        {
            // Every rule built here is an enabled TCP block rule; only the name and the three
            // range texts vary.
            return new InterceptorFilterPolicy { PolicyName = name, PolicyEnabled = true, Action = GatewayPolicyActionType.Block, Protocol = GatewayPolicyProtocolType.Tcp, SourceAddressRange = from, DestinationAddressRange = to, DestinationPortRange = ports };
        }

        /// <summary>Validates the model as MVC's binder does, then calls the action.</summary>
        private static TResult Post<TController, TModel, TResult>(TController controller, TModel model, Func<TController, TModel, TResult> action) where TController : Controller
        {
            // The accessor yields the given model, so its attributes are checked as binding would
            // check them.
            var metadata = ModelMetadataProviders.Current.GetMetadataForType(() => model, typeof(TModel));
            // A null container validates the model itself; every failure goes into the
            // controller's model state under its member name, which a direct action call would
            // otherwise skip.
            foreach (var result in ModelValidator.GetModelValidator(metadata, controller.ControllerContext).Validate(null))
            {
                controller.ModelState.AddModelError(result.MemberName, result.Message);
            }
            return action(controller, model);
        }

        private static object Data(ActionResult result, string name)
        {
            // Fails with a cast error when the action did not answer with JSON.
            var data = ((JsonResult)result).Data;
            // Read by reflection because the actions answer with anonymous objects; a missing
            // property gives null rather than an exception.
            var property = data.GetType().GetProperty(name);
            return property == null ? null : property.GetValue(data, null);
        }

        private static string Error(Controller controller, string key)
        {
            // Single fails the test when the field has no error or more than one.
            return controller.ModelState[key].Errors.Single().ErrorMessage;
        }

        private static string Text(string key)
        {
            // The texts come from the web project's global resources, so messages compare equal to
            // the strings the code itself formats.
            return new System.Resources.ResourceManager("Resources.Resources", Assembly.Load("App_GlobalResources")).GetString(key);
        }

        private static string Range(IpAddressRange range)
        {
            return range.Start + "|" + range.End;
        }

        /// <summary>The port text as the gateway rule store reads it back, or the parse error.</summary>
        private static string Ports(string text)
        {
            // A fresh model state and store per call, so each text is parsed on its own.
            var state = new ModelStateDictionary();
            var store = new InterceptorPoliciesStore(new PolicySettingsService());
            store.SubmitPolicy(Rule("p", "", "", text), state);
            // Reads the first listed rule, which with newest-first order is the one just added; on
            // refusal it returns the port field's single message.
            return state.IsValid ? store.GetPoliciesList().First().DestinationPortRange : state["DestinationPortRange"].Errors.Single().ErrorMessage;
        }

        /// <summary>The message of the parser's ConversionException (an internal type).</summary>
        private static string Refusal(Func<object> parse)
        {
            // Record.Exception catches the throw so its type can be checked by name.
            var exception = Record.Exception(parse);
            Assert.Equal("ConversionException", exception.GetType().Name);
            return exception.Message;
        }

        private static string OpenSsl(string arguments, byte[] input)
        {
            // A temp file is made on every call and deleted at the end, even when there is no
            // input to write.
            var file = Path.GetTempFileName();
            if (input != null)
            {
                File.WriteAllBytes(file, input);
                // Input, when given, is passed through a file rather than standard input.
                arguments += " -in " + file;
            }
            // Needs openssl on the PATH; both output streams are redirected so messages are
            // captured.
            var process = Process.Start(new ProcessStartInfo("openssl", arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            // Standard output is read to its end before standard error, and the two are returned
            // joined.
            var output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
            process.WaitForExit();
            File.Delete(file);
            return output;
        }

        /// <summary>A request that can take uploads and headers and knows no referrer.</summary>
        private class FileContext : FakeHttpContext
        {
            private readonly HeaderResponse response = new HeaderResponse();
            private readonly ReferrerRequest request = new ReferrerRequest();

            public System.Collections.Specialized.NameValueCollection Headers
            {
                // The headers the action added, as recorded by the response.
                get { return response.Added; }
            }

            public override HttpResponseBase Response { get { return response; } }
            public override HttpRequestBase Request { get { return request; } }
            /// <summary>
            /// A new server per access; it maps virtual paths under the test run's folder.
            /// </summary>
            public override HttpServerUtilityBase Server { get { return new AppDataServer(); } }
        }

        private class ReferrerRequest : FakeHttpRequest
        {
            /// <summary>
            /// A null referrer, so actions that would go back to the previous page have none.
            /// </summary>
            public override Uri UrlReferrer { get { return null; } }
        }

        private class HeaderResponse : FakeHttpResponse
        {
            public readonly System.Collections.Specialized.NameValueCollection Added = new System.Collections.Specialized.NameValueCollection();
            /// <summary>
            /// Setting by name keeps only the last value for each header.
            /// </summary>
            public override void AddHeader(string name, string value) { Added[name] = value; }
        }

        private class AppDataServer : HttpServerUtilityBase
        {
            public override string MapPath(string path)
            {
                // "~/App_Data/x" becomes App_Data/x under the base directory, after the leading
                // "~" and "/" are trimmed.
                return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path.TrimStart('~', '/'));
            }
        }

        private class UploadedFile : HttpPostedFileBase
        {
            private readonly string path;

            public UploadedFile(string path)
            {
                this.path = path;
            }

            /// <summary>
            /// The full temp path doubles as the posted file name.
            /// </summary>
            public override string FileName { get { return path; } }
            /// <summary>
            /// Saving copies the real file, overwriting the target, as an upload would be written
            /// to disk.
            /// </summary>
            public override void SaveAs(string filename) { File.Copy(path, filename, true); }
        }

        /// <summary>Renders a view as the model state's error messages.</summary>
        private class ErrorViewEngine : IViewEngine, IView
        {
            public ViewEngineResult FindPartialView(ControllerContext controllerContext, string partialViewName, bool useCache)
            {
                // Every view name resolves to this engine, so no view file is needed.
                return new ViewEngineResult(this, this);
            }

            public ViewEngineResult FindView(ControllerContext controllerContext, string viewName, string masterName, bool useCache)
            {
                return new ViewEngineResult(this, this);
            }

            public void ReleaseView(ControllerContext controllerContext, IView view)
            {
            }

            public void Render(ViewContext viewContext, TextWriter writer)
            {
                // Each error goes on its own line; a model state without errors renders an empty
                // page.
                foreach (var error in viewContext.ViewData.ModelState.Values.SelectMany(v => v.Errors))
                {
                    writer.WriteLine(error.ErrorMessage);
                }
            }
        }
    }
}

namespace LANDETRO.WebMonitor.UI.Tests
{
    /// <summary>Proxy and cache settings pages as the host renders them, and their forms sent back.</summary>
    public class ProxySettingsPageTests
    {
        [Fact]
        public void CachePageSavesAnExistingFolderAndItsSizeAndRefusesAMissingOne()
        {
            // A fixed folder name, so a folder left over from an earlier run is reused.
            string folder = Path.Combine(Path.GetTempPath(), "webmonitor-cache");
            Directory.CreateDirectory(folder);
            // A new session, so the token and form belong to this test alone.
            PageHost.Pages.NewSession();
            // The form ends with "Path=" so each post only appends its folder; the token comes
            // from the first token field on the page.
            string form = "__RequestVerificationToken=" + Uri.EscapeDataString(Tokens(PageHost.Pages.Send("GET", "/Settings/Caching"))[0]) + "&Enabled=true&Size=2048&Path=";

            PageHost.Pages.Send("POST", "/Settings/Caching", form + Uri.EscapeDataString(folder));
            string saved = PageHost.Pages.Send("GET", "/Settings/Caching");
            // The same token is posted again with a folder that does not exist.
            string refused = PageHost.Pages.Send("POST", "/Settings/Caching", form + Uri.EscapeDataString(folder + "-missing"));

            Assert.Contains("value=\"" + folder + "\"", saved);
            Assert.Contains("value=\"2048\"", saved);
            Assert.Contains("The cache path does not exist.", refused);
            // The Settings home page still renders within the same session.
            Assert.Contains("<h2>Settings</h2>", PageHost.Pages.Send("GET", "/Settings"));
        }

        [Fact]
        public void EveryFormOfAFirstVisitIsAcceptedWithItsToken()
        {
            // One first visit is expected to carry seven forms, each with its own token.
            var tokens = FirstVisitTokens();
            Assert.Equal(7, tokens.Count);
            foreach (var token in tokens)
            {
                // Each token is posted to the same save action; the response must hold a redirect
                // address, which shows the token was accepted.
                Assert.Contains("redirectUrl", PageHost.Pages.Send("POST", "/Settings/ProxySettings/SaveCaching",
                    "__RequestVerificationToken=" + Uri.EscapeDataString(token) + "&Enabled=false&Size=100&Path=" + Uri.EscapeDataString(TestHost.WebRoot)));
            }
        }

        private static List<string> FirstVisitTokens()
        {
            PageHost.Pages.NewSession();
            // The tokens come from the page served on a first visit in a new session.
            return Tokens(PageHost.Pages.Send("GET", "/Settings/ProxySettings/Index"));
        }

        private static List<string> Tokens(string page)
        {
            // The pattern needs the attributes in exactly this order, name then type then value,
            // and captures each value.
            return System.Text.RegularExpressions.Regex.Matches(page, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"")
                .Cast<System.Text.RegularExpressions.Match>().Select(m => m.Groups[1].Value).ToList();
        }
    }
}
