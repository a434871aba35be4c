/*
 * Tests the Settings frame and its general pages. Each controller is built through TestHost,
 * posted forms are bound with MVC's own binder, and saved values are read back through a fresh
 * controller or the settings services directly. The constructor clears the stored database choice
 * from the registry, resets the host, and writes a directory file of two users and two groups that
 * the user and credential checks rely on. It also sets up the mapper and puts a view engine first
 * that names views instead of rendering them. Dispose undoes the registry and view-engine steps.
 * Mail tests run a small SMTP server on a loopback port in a background task, and database tests
 * use temporary files removed in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Areas.Settings.Controllers;
using LANDETRO.WebMonitor.UI.Infrastructure;
using LANDETRO.WebMonitor.UI.Services;
using LANDETRO.WebMonitor.UI.Services.Dal;
using Stubs.Servers;
using Xunit;
using SettingsModels = LANDETRO.WebMonitor.UI.Areas.Settings.Models;
using ServiceModels = LANDETRO.WebMonitor.UI.Services.Models;

namespace LANDETRO.WebMonitor.UI.Tests
{
    /// <summary>
    /// The Settings frame and its general pages: licensing, options, activity logging,
    /// notifications, database and the post-install wizard, called through the program's own
    /// container behind the licence gate, as MVC calls them after its filters.
    /// </summary>
    public class SettingsFrameTests : IDisposable
    {
        /// <summary>
        /// One instance per test. Dispose removes this same instance from the global list.
        /// </summary>
        private readonly RenderingViewEngine viewEngine = new RenderingViewEngine();

        public SettingsFrameTests()
        {
            // Cleared both here and in Dispose, because a registry value outlives the test process
            // and would point later runs at another database.
            ForgetDatabaseSettings();
            TestHost.Reset();
            // The SIDs come from TestHost, so stored rules and accounts can be compared with them.
            // Only the administrator is in the Domain Admins group; the auditor is only in
            // Auditors, which is what the admin-credentials test tells apart.
            File.WriteAllText(DirectoryServer.FilePath,
                "<directory>" +
                "<user name='LANDETRO\\administrator' sid='" + TestHost.AdminSid + "' email='administrator@landetro.example' password='secret' />" +
                "<user name='LANDETRO\\auditor' sid='" + TestHost.AuditorSid + "' email='auditor@landetro.example' password='audit' />" +
                "<group name='LANDETRO\\Domain Admins' sid='S-1-5-21-1-2-3-512'><member>LANDETRO\\administrator</member></group>" +
                "<group name='LANDETRO\\Auditors' sid='" + TestHost.AuditorsGroupSid + "'><member>LANDETRO\\auditor</member></group>" +
                "</directory>");
            InitMapper();
            // ViewEngines.Engines is global to the process. Inserting at index 0 makes this engine
            // answer every lookup first, so Dispose must remove it.
            ViewEngines.Engines.Insert(0, viewEngine);
        }

        public void Dispose()
        {
            ViewEngines.Engines.Remove(viewEngine);
            ForgetDatabaseSettings();
        }

        [Fact]
        public void TheGateKeepsEverySettingsPageButLicensingBehindTheRestrictedPage()
        {
            // Every page in the list must be replaced with the Restricted view by the filter. The
            // controller object is always an OptionsController and only the route's controller
            // name changes, so the filter decides by that name.
            foreach (var name in new[] { "Settings", "Options", "GeneralOptions", "Notifications", "Logging", "ActiviyLogging", "Database", "AdminCredentials", "PostInstall" })
            {
                var context = Executing(name);
                new RestrictedAttribute().OnActionExecuting(context);
                Assert.Equal("Restricted", ((ViewResult)context.Result).ViewName);
            }
            var licensing = Executing("Licensing");
            new RestrictedAttribute().OnActionExecuting(licensing);
            // A null Result means the filter lets the Licensing action run.
            Assert.Null(licensing.Result);
        }

        [Fact]
        public void LicensingShowsTheEvaluation()
        {
            var model = (SettingsModels.LicenseInformation)((ViewResult)Get<LicensingController>("Licensing").Index()).Model;

            // No key is stored, so the page shows an empty key and the Evaluation status, with no
            // remaining time.
            Assert.Equal(string.Empty, model.LicenseKey);
            Assert.Equal("Evaluation", model.LicenseStatus);
            Assert.False(model.ShowRemaining);
            Assert.False(model.IsOemLicense);
        }

        [Fact]
        public void AnEnteredLicenceKeyIsRefused()
        {
            var controller = Get<LicensingController>("Licensing");

            // A padded key and an empty one both get an empty string back. The service still
            // reports Evaluation afterwards, so neither changed the licence.
            Assert.Equal(string.Empty, controller.UpdateLicense("  ABCD-EFGH-IJKL  ").Data);
            Assert.Equal(string.Empty, controller.UpdateLicense(string.Empty).Data);
            Assert.Equal(ServiceModels.LicensingStatus.Evaluation, new LicensingService().GetLicenseInformation().Status);
        }

        [Fact]
        public void ActivityLoggingOptionsAreSavedAndReadBack()
        {
            // Seeds one category so "News" can pass as a known category in the posted options.
            Database.Execute("INSERT INTO CategoryGroups (Id, Name) VALUES (1, 'General')");
            Database.Execute("INSERT INTO Categories (Id, Name, GroupId) VALUES (1, 'News', 1)");
            // ServerContext supplies HTML decoding to this save.
            var controller = Get<LoggingController>("Logging", new ServerContext());
            // Fields bind under the "loggingOptions" parameter name. Bind falls back to the empty
            // prefix, so the bare names used here bind too.
            var posted = Bind<SettingsModels.LoggingOptions>(controller, "loggingOptions",
                "Status", "Custom", "ExcludedEntities", "LANDETRO\\Auditors", "ExcludedCategories", "News", "ExcludedDomains", "example.com",
                "FullUrlCategories", "WebMonitor Updates", "RetentionDays", "30", "DetailedRetentionDays", "10");

            Assert.IsType<RedirectToRouteResult>(controller.Index(posted));
            // A fresh controller without ServerContext reads the saved options back.
            var model = (SettingsModels.LoggingOptions)((ViewResult)Get<LoggingController>("Logging").Index()).Model;

            Assert.Equal(SettingsModels.LoggingStatus.Custom, model.Status);
            Assert.Equal(new[] { "LANDETRO\\Auditors" }, model.ExcludedEntities);
            Assert.Equal(new[] { "News" }, model.ExcludedCategories);
            Assert.Equal(new[] { "example.com" }, model.ExcludedDomains);
            Assert.Equal(new[] { "WebMonitor Updates" }, model.FullUrlCategories);
            Assert.Equal(30, model.RetentionDays);
            Assert.Equal(10, model.DetailedRetentionDays);

            // A viewer without the settings right is refused, as on the sibling settings pages.
            FrameTests.StoreRule(new ServiceModels.AuthorizationAccess { ViewReports = true }, TestHost.AdminSid);
            // The filter is taken from the controller's attribute, and the kernel injects its
            // dependencies into that existing instance.
            var gate = (ViewSettingsAuthorizeAttribute)typeof(LoggingController).GetCustomAttributes(typeof(ViewSettingsAuthorizeAttribute), true).Single();
            TestHost.CreateKernel().Inject(gate);
            // A fresh controller supplies the request the filter checks after the rule is stored.
            var refused = Get<LoggingController>("Logging");
            var authorization = new AuthorizationContext(refused.ControllerContext, new ReflectedControllerDescriptor(typeof(LoggingController)).FindAction(refused.ControllerContext, "Index"));
            gate.OnAuthorization(authorization);
            Assert.Equal("NotAuthorized", ((ViewResult)authorization.Result).ViewName);
        }

        [Fact]
        public void ActivityLoggingRefusesUnknownEntriesUsersWithoutProxyAuthenticationAndAShortRetention()
        {
            var controller = Get<LoggingController>("Logging", new ServerContext());
            // Each entry breaks a different rule: an unknown user, a user for full-URL logging
            // while proxy authentication is off, an unknown category, a domain both excluded and
            // fully logged, and detailed retention (10) longer than retention (5).
            var posted = Bind<SettingsModels.LoggingOptions>(controller, "loggingOptions",
                "Status", "Custom", "ExcludedEntities", "LANDETRO\\nobody", "FullUrlEntities", "LANDETRO\\auditor",
                "ExcludedCategories", "Nothing", "ExcludedDomains", "example.com", "FullUrlDomains", "example.com",
                "RetentionDays", "5", "DetailedRetentionDays", "10");

            // A refused post answers with the form again as a ViewResult carrying the errors.
            var result = (ViewResult)controller.Index(posted);

            // Each error is read under the key of the field the user was adding to, such as
            // ExcludedEntityToAdd, not under the list itself.
            Assert.Equal(string.Format(Resource("ValidationNOTValidUserIP"), "LANDETRO\\nobody"), Errors(result, "ExcludedEntityToAdd").Single());
            Assert.Equal(Resource("ActivityLoggingEnforceAuthentication"), Errors(result, "FullUrlEntityToAdd").Single());
            Assert.Equal(string.Format(Resource("ValidationNOTValidCategory"), "Nothing"), Errors(result, "ExcludedCategoryToAdd").Single());
            Assert.Equal(string.Format(Resource("ActivityLoggingEntityExcluded"), "example.com"), Errors(result, "FullUrlDomainToAdd").Single());
            Assert.Equal(Resource("OptionsDetailedRetentionValue"), Errors(result, "DetailedRetentionDays").Single());
            // Nothing was saved: the stored retention stays at its initial value of 1, not the 5
            // posted.
            Assert.Equal(1, new LoggingSettingsService().GetLoggingSettings().RetentionDays);
        }

        [Fact]
        public void GeneralActivityLoggingTurnsAnonymizationOnAndKeepsTheLoggingLists()
        {
            // The lists are set through the service first. The general page posts only retention
            // and anonymization, so the excluded domain must survive its save.
            new LoggingSettingsService().UpdateLoggingSettings(new ServiceModels.LoggingOptions { ExcludedDomains = new[] { "example.com" }, RetentionDays = 90, DetailedRetentionDays = 30 });
            var controller = Get<ActiviyLoggingController>("ActiviyLogging");
            // Turning anonymization on needs both passwords, each with a matching confirmation.
            var posted = Bind<SettingsModels.ActivityLogging>(controller, "settings",
                "LoggingSettings.RetentionDays", "60", "LoggingSettings.DetailedRetentionDays", "20", "AnonimizationSettings.IsEnabled", "true",
                "AnonimizationSettings.Password1", "one", "AnonimizationSettings.Confirm1", "one",
                "AnonimizationSettings.Password2", "two", "AnonimizationSettings.Confirm2", "two");

            // This page answers JSON; a saved form gives a Success object with IsSuccess true.
            Assert.True(((ServiceModels.Success<string>)((JsonResult)controller.Index(posted)).Data).IsSuccess);
            var model = (SettingsModels.ActivityLogging)((PartialViewResult)Get<ActiviyLoggingController>("ActiviyLogging").Index()).Model;

            Assert.True(model.AnonimizationSettings.IsEnabled);
            Assert.Equal(60, model.LoggingSettings.RetentionDays);
            Assert.Equal(20, model.LoggingSettings.DetailedRetentionDays);
            Assert.Equal(new[] { "example.com" }, new LoggingSettingsService().GetLoggingSettings().ExcludedDomains);
            // The bool picks which password is checked: true for the first, false for the second.
            // "one" and "two" match the posted pair.
            Assert.True(new GeneralSettingsService().ValidateAnonimizationPassword(true, "one"));
            Assert.True(new GeneralSettingsService().ValidateAnonimizationPassword(false, "two"));
        }

        [Fact]
        public void GeneralActivityLoggingAnswersTheFormAgainForWrongPasswordsAndMismatchedConfirms()
        {
            // Anonymization starts switched on with both passwords set, so switching it off must
            // give them.
            new GeneralSettingsService().SetSettingsOptions(new ServiceModels.SettingsOptions { AnonymizationEnabled = true, Password1 = "one", Password2 = "two" });
            var turnOff = Get<ActiviyLoggingController>("ActiviyLogging");
            // Turning it off posts the right first password and a wrong second one.
            var off = Bind<SettingsModels.ActivityLogging>(turnOff, "settings", "LoggingSettings.RetentionDays", "60", "LoggingSettings.DetailedRetentionDays", "20",
                "AnonimizationSettings.IsEnabled", "false", "AnonimizationSettings.Password1", "one", "AnonimizationSettings.Password2", "wrong");
            // A refused post answers a Fail object whose Data is the action name "Index".
            var offAnswer = (ServiceModels.Fail<string>)((JsonResult)turnOff.Index(off)).Data;
            // Stored options are cleared so the second post starts with anonymization off.
            new GeneralSettingsService().SetSettingsOptions(new ServiceModels.SettingsOptions());
            var turnOn = Get<ActiviyLoggingController>("ActiviyLogging");
            // Turning it on posts a first confirmation that differs from its password.
            var on = Bind<SettingsModels.ActivityLogging>(turnOn, "settings", "LoggingSettings.RetentionDays", "60", "LoggingSettings.DetailedRetentionDays", "20",
                "AnonimizationSettings.IsEnabled", "true", "AnonimizationSettings.Password1", "one", "AnonimizationSettings.Confirm1", "other",
                "AnonimizationSettings.Password2", "two", "AnonimizationSettings.Confirm2", "two");
            var onAnswer = (ServiceModels.Fail<string>)((JsonResult)turnOn.Index(on)).Data;

            Assert.Equal("Index", offAnswer.Data);
            // Only the wrong password gets an error; the correct first one has an entry with no
            // errors.
            Assert.Empty(turnOff.ModelState["AnonimizationSettings.Password1"].Errors);
            Assert.Equal(Resource("OptionsAnonymizationInvalidPassword"), turnOff.ModelState["AnonimizationSettings.Password2"].Errors.Single().ErrorMessage);
            Assert.Equal(Resource("OptionsConfirmNotMatchPassword"), turnOn.ModelState["AnonimizationSettings.Confirm1"].Errors.Single().ErrorMessage);
            // Neither refused post changed the stored state, so anonymization stays off after the
            // reset.
            Assert.False(new GeneralSettingsService().GetSettingsOptions().AnonymizationEnabled);
        }

        [Fact]
        public void MailSettingsAreSavedWithTheirPasswordKeptFromThePage()
        {
            var controller = Get<NotificationsController>("Notifications");
            // Fields bind under the "notificationsSettings" parameter name. The password "pw" is
            // posted with authentication and SSL on.
            var posted = Bind<SettingsModels.NotificationsSettings>(controller, "notificationsSettings",
                "FromEmailAddress", "webmonitor@landetro.example", "AdministrativeEmails", "administrator@landetro.example",
                "SMTPServer", "mail.landetro.example", "SMTPPort", "587", "RequiresAuthentication", "true", "Username", "mailer", "Password", "pw", "EnableSSL", "true");

            Assert.IsType<RedirectToRouteResult>(controller.Index(posted));
            var model = (SettingsModels.NotificationsSettings)((ViewResult)Get<NotificationsController>("Notifications").Index()).Model;

            Assert.Equal("mail.landetro.example", model.SMTPServer);
            Assert.Equal(587, model.SMTPPort);
            Assert.Equal(new[] { "administrator@landetro.example" }, model.AdministrativeEmails);
            Assert.True(model.RequiresAuthentication && model.EnableSSL);
            // The page model never carries the stored password back to the browser, yet the
            // service still returns it.
            Assert.Null(model.Password);
            Assert.Equal("pw", new GeneralSettingsService().GetNotificationsServerPassword());
        }

        [Fact]
        public void MailSettingsRefuseBadAddressesAndAMissingLogin()
        {
            var controller = Get<NotificationsController>("Notifications");
            // AdministrativeEmails is posted twice and binds as a two-item array. Only the invalid
            // item is named in its error.
            var posted = Bind<SettingsModels.NotificationsSettings>(controller, "notificationsSettings",
                "FromEmailAddress", "not an address", "AdministrativeEmails", "administrator@landetro.example", "AdministrativeEmails", "nobody@",
                "SMTPServer", "mail.landetro.example", "SMTPPort", "25", "RequiresAuthentication", "true");

            var result = (ViewResult)controller.Index(posted);

            Assert.Equal(string.Format(Resource("ValidationEmailAddressInvalid"), "not an address"), Errors(result, "FromEmailAddress").Single());
            Assert.Equal(string.Format(Resource("ValidationEmailAddressInvalid"), "nobody@"), Errors(result, "AdministrativeEmails").Single());
            // Authentication is asked for without Username or Password, so both get an error.
            Assert.NotEmpty(Errors(result, "Username"));
            Assert.NotEmpty(Errors(result, "Password"));
            // The SMTP server is still unset, so nothing from the refused form was saved.
            Assert.Null(new GeneralSettingsService().GetNotificationsSettings().SMTPServer);
        }

        [Fact]
        public void TheTestMailGoesThroughTheServerWithTheStoredPassword()
        {
            new GeneralSettingsService().UpdateNotificationsSettings(new ServiceModels.NotificationsSettings { SMTPServer = "127.0.0.1", Password = "stored" });
            // Port 0 lets the system pick a free port, which is then read back from LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // Started before the verify call so the client can connect at once. This listener
            // serves only that one session.
            var session = ServeOneMail(listener);
            var settings = new SettingsModels.NotificationsSettings
            {
                FromEmailAddress = "webmonitor@landetro.example",
                AdministrativeEmails = new[] { "administrator@landetro.example" },
                SMTPServer = "127.0.0.1",
                SMTPPort = port
            };

            // The form names the stored server, so the controller fills in the stored password, as
            // the later check of settings.Password shows.
            var sent = ((JsonResult)Get<NotificationsController>("Notifications").VerifyMailSettings(settings)).Data;
            // Result blocks until the session ends or ServeOneMail gives up.
            string received = session.Result;
            // Another server named in the form does not get the stored password.
            var otherServer = new SettingsModels.NotificationsSettings { FromEmailAddress = settings.FromEmailAddress, AdministrativeEmails = settings.AdministrativeEmails, SMTPServer = "localhost", SMTPPort = port };
            var refused = ((JsonResult)Get<NotificationsController>("Notifications").VerifyMailSettings(otherServer)).Data;
            // SSL asked for without authentication: this server offers no TLS, so no mail goes in the clear.
            var plainListener = new TcpListener(IPAddress.Loopback, 0);
            plainListener.Start();
            var plainSession = ServeOneMail(plainListener);
            // The same settings object, which now holds the stored password, is reused with SSL on
            // and the new port.
            settings.EnableSSL = true;
            settings.SMTPPort = ((IPEndPoint)plainListener.LocalEndpoint).Port;
            var ssl = ((JsonResult)Get<NotificationsController>("Notifications").VerifyMailSettings(settings)).Data;

            Assert.Equal(false, Value(ssl, "Success"));
            // The client asked for STARTTLS, the stub refused with 454, and no recipient was sent
            // after that.
            Assert.Contains("STARTTLS", plainSession.Result);
            Assert.DoesNotContain("RCPT TO", plainSession.Result);
            Assert.Equal(true, Value(sent, "Success"));
            // The controller wrote the stored password into the posted model itself.
            Assert.Equal("stored", settings.Password);
            Assert.Null(otherServer.Password);
            Assert.Contains("RCPT TO:<administrator@landetro.example>", received);
            // The transcript includes the message body, so the subject header taken from the
            // resources can be found in it.
            Assert.Contains("Subject: " + Resource("NotificationsVerifyMailSettingsMailSubject"), received);
            Assert.Equal(false, Value(refused, "Success"));
            Assert.Equal(Resource("NotificationsVerifyMailSettingsFailure"), Value(refused, "Message"));
        }

        [Fact]
        public void GeneralOptionsAreSavedAndAnonymizationTakesItsPasswords()
        {
            var controller = Get<OptionsController>("Options");
            var posted = Bind<SettingsModels.SettingsOptions>(controller, "options",
                "DownloadedFilesRetention", "48", "Language", "German", "TemporaryWhitelistHours", "3", "ProxyArrayIpAddress", " 10.0.0.1 ;; 10.0.0.2 ;",
                "AnonymizationEnabled", "true", "Password1", "one", "Confirm1", "one", "Password2", "two", "Confirm2", "two");

            Assert.IsType<RedirectToRouteResult>(controller.Index(posted));
            var model = (SettingsModels.SettingsOptions)((ViewResult)Get<OptionsController>("Options").Index()).Model;

            Assert.Equal(48, model.DownloadedFilesRetention);
            Assert.Equal(LANDETRO.WebMonitor.UI.Models.Language.German, model.Language);
            Assert.Equal(3, model.TemporaryWhitelistHours);
            Assert.Equal("10.0.0.1;10.0.0.2", model.ProxyArrayIpAddress);
            Assert.True(model.AnonymizationEnabled);
            // false checks the second password, which the form set to "two".
            Assert.True(new GeneralSettingsService().ValidateAnonimizationPassword(false, "two"));
        }

        [Fact]
        public void GeneralOptionsRefuseARetentionBelowOneAndWrongOrMismatchedPasswords()
        {
            var turnOn = Get<OptionsController>("Options");
            // A retention of 0 is below the minimum of one, and Confirm1 does not match Password1.
            var on = Bind<SettingsModels.SettingsOptions>(turnOn, "options", "DownloadedFilesRetention", "0", "TemporaryWhitelistHours", "3",
                "AnonymizationEnabled", "true", "Password1", "one", "Confirm1", "other", "Password2", "two", "Confirm2", "two");
            var onResult = (ViewResult)turnOn.Index(on);
            // Stored state before the second post: anonymization on, passwords "one" and "two",
            // retention 5.
            new GeneralSettingsService().SetSettingsOptions(new ServiceModels.SettingsOptions { AnonymizationEnabled = true, Password1 = "one", Password2 = "two", DownloadedFilesRetention = 5 });
            var turnOff = Get<OptionsController>("Options");
            // Turning it off posts a wrong first password and the right second one.
            var off = Bind<SettingsModels.SettingsOptions>(turnOff, "options", "DownloadedFilesRetention", "24", "TemporaryWhitelistHours", "3",
                "AnonymizationEnabled", "false", "Password1", "wrong", "Password2", "two");
            var offResult = (ViewResult)turnOff.Index(off);

            Assert.NotEmpty(Errors(onResult, "DownloadedFilesRetention"));
            Assert.Equal(Resource("OptionsConfirmNotMatchPassword"), Errors(onResult, "Confirm1").Single());
            Assert.Equal(Resource("OptionsAnonymizationInvalidPassword"), Errors(offResult, "Password1").Single());
            // Only Password1 gets an error; the correct second password passes.
            Assert.Empty(Errors(offResult, "Password2"));
            Assert.True(new GeneralSettingsService().GetSettingsOptions().AnonymizationEnabled);
            // Retention stays 5, not the 24 posted, so a refused post saves no field at all.
            Assert.Equal(5, new GeneralSettingsService().GetSettingsOptions().DownloadedFilesRetention);
        }

        [Fact]
        public void TheLanguageIsSavedAndTheOtherOptionsStay()
        {
            // Anonymization, passwords and a retention of 12 are stored first, so the language
            // save can be seen to leave them alone.
            new GeneralSettingsService().SetSettingsOptions(new ServiceModels.SettingsOptions { AnonymizationEnabled = true, Password1 = "one", Password2 = "two", DownloadedFilesRetention = 12 });

            // Saving the language alone answers Success. The Language partial then shows French.
            var answer = ((JsonResult)Get<GeneralOptionsController>("GeneralOptions").Language(LANDETRO.WebMonitor.UI.Models.Language.French)).Data;
            var shown = ((PartialViewResult)Get<GeneralOptionsController>("GeneralOptions").Language()).Model;

            Assert.True(((ServiceModels.Success<string>)answer).IsSuccess);
            Assert.Equal(LANDETRO.WebMonitor.UI.Models.Language.French, shown);
            Assert.Equal(12, new GeneralSettingsService().GetSettingsOptions().DownloadedFilesRetention);
            Assert.True(new GeneralSettingsService().ValidateAnonimizationPassword(true, "one"));
        }

        [Fact]
        public void SearchEngineOptionsAreSavedWithTheirExclusions()
        {
            var controller = Get<GeneralOptionsController>("GeneralOptions");
            // ExcludedEntities binds by index, and each entry's type string binds to the
            // UserEntityType enum. A user, a group and an address range are posted.
            var posted = Bind<SettingsModels.SearchEngineSettings>(controller, "settings",
                "IsSafeSearchEnabled", "true", "IsGoogleHttpsRedirectEnabled", "true",
                "ExcludedEntities[0].Name", "LANDETRO\\auditor", "ExcludedEntities[0].EntityType", "User",
                "ExcludedEntities[1].Name", "LANDETRO\\Auditors", "ExcludedEntities[1].EntityType", "Group",
                "ExcludedEntities[2].Name", "10.0.0.0/24", "ExcludedEntities[2].EntityType", "IpOrIpRange");

            Assert.True(((ServiceModels.Success<string>)controller.SearchEngines(posted).Data).IsSuccess);
            var model = (SettingsModels.SearchEngineSettings)((PartialViewResult)Get<GeneralOptionsController>("GeneralOptions").SearchEngines()).Model;

            // IsSearchMonitorEnabled was not posted and reads false.
            Assert.True(model.IsSafeSearchEnabled && model.IsGoogleHttpsRedirectEnabled && !model.IsSearchMonitorEnabled);
            Assert.Equal(new[] { "LANDETRO\\auditor", "LANDETRO\\Auditors", "10.0.0.0/24" }, model.ExcludedEntities.Select(e => e.Name));
            Assert.Equal(new[] { SettingsModels.UserEntityType.User, SettingsModels.UserEntityType.Group, SettingsModels.UserEntityType.IpOrIpRange }, model.ExcludedEntities.Select(e => e.EntityType).ToArray());
        }

        [Fact]
        public void SearchEngineOptionsRefuseUnknownUsersAndTheRedirectWhileHttpsIsScannedAndDropItWithBothSearchOptionsOff()
        {
            var unknown = Get<GeneralOptionsController>("GeneralOptions");
            // "nobody" exists in no directory entry.
            var withUnknown = Bind<SettingsModels.SearchEngineSettings>(unknown, "settings", "IsSafeSearchEnabled", "true",
                "ExcludedEntities[0].Name", "LANDETRO\\nobody", "ExcludedEntities[0].EntityType", "User");
            // A Fail answer carrying the action name "SearchEngines" as its Data.
            var unknownAnswer = (ServiceModels.Fail<string>)unknown.SearchEngines(withUnknown).Data;
            var bothOff = Get<GeneralOptionsController>("GeneralOptions");
            // Only the redirect is posted, with safe search and search monitoring both off. The
            // save stores the redirect as false.
            bothOff.SearchEngines(Bind<SettingsModels.SearchEngineSettings>(bothOff, "settings", "IsGoogleHttpsRedirectEnabled", "true"));
            var dropped = new GeneralSettingsService().GetSearchEnginesSettings().IsGoogleHttpsRedirectEnabled;
            // HTTPS scanning is switched on in the settings store before the third post.
            SettingsStore.Set("HttpsScanningSettings", new ServiceModels.HttpsScanningSettings { Enabled = true });
            var scanned = Get<GeneralOptionsController>("GeneralOptions");
            // The redirect is refused while scanning is on, under the HttpsAlreadyEnabled key, and
            // the safe-search flag posted with it is not saved either.
            var scannedAnswer = scanned.SearchEngines(Bind<SettingsModels.SearchEngineSettings>(scanned, "settings", "IsSafeSearchEnabled", "true", "IsGoogleHttpsRedirectEnabled", "true")).Data;

            Assert.Equal("SearchEngines", unknownAnswer.Data);
            Assert.Equal(string.Format(Resource("ValidationNOTValidUser"), "LANDETRO\\nobody"), unknown.ModelState["InvalidUsers"].Errors.Single().ErrorMessage);
            Assert.False(dropped);
            Assert.IsType<ServiceModels.Fail<string>>(scannedAnswer);
            Assert.Equal(Resource("HttpsGoogleRedirectErrorMessage"), scanned.ModelState["HttpsAlreadyEnabled"].Errors.Single().ErrorMessage);
            Assert.False(new GeneralSettingsService().GetSearchEnginesSettings().IsSafeSearchEnabled);
        }

        [Fact]
        public void TheDatabaseMovesToANewEmbeddedFileWhichGetsTheSchema()
        {
            // A unique folder under the temp path, deleted in finally whatever the asserts do.
            string folder = Path.Combine(Path.GetTempPath(), "webmon-db-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, "Moved.db");
            try
            {
                // Read before the move: the embedded database at Database.DefaultPath.
                var current = (SettingsModels.DatabaseSettings)((ViewResult)Get<DatabaseController>("Database").Index()).Model;
                var controller = Get<DatabaseController>("Database");
                // No file exists at path yet; the save creates it and gives it the program's
                // schema.
                var posted = Bind<SettingsModels.DatabaseSettings>(controller, "databaseSettings", "DatabaseType", "EmbeddedDatabase", "EmbededDatabasePath", path);

                Assert.IsType<RedirectToRouteResult>(controller.Index(posted));
                // Written after the move, so it can only reach the new file if later access goes
                // there.
                SettingsStore.Set("Moved", 1);

                Assert.Equal(SettingsModels.DatabaseType.EmbeddedDatabase, current.DatabaseType);
                Assert.Equal(Database.DefaultPath, current.EmbededDatabasePath);
                Assert.Equal(path, new GeneralSettingsService().GetDatabaseSettings().EmbededDatabasePath);
                Assert.Equal(ServiceModels.DatabaseType.Firebird, new GeneralSettingsService().GetDatabaseSettings().DatabaseType);
                // Opens the moved file directly with SQLite and counts the Settings row written
                // after the move. The Query extension closes the connection, so the folder can be
                // deleted.
                Assert.Equal(1, new Mono.Data.Sqlite.SqliteConnection("Data Source=" + path).Query("SELECT COUNT(*) FROM Settings WHERE Name = 'Moved'"));
            }
            finally
            {
                // The moved path is forgotten before the folder is deleted, so nothing is left
                // pointing at a removed file.
                ForgetDatabaseSettings();
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void TheDatabasePageRefusesAMissingFolderAForeignFileAndAnUnreachableSqlServer()
        {
            // A real SQLite file with only an unrelated table, which the page must reject as not
            // the program's database.
            string foreign = Path.Combine(Path.GetTempPath(), "webmon-foreign-" + Guid.NewGuid().ToString("N") + ".db");
            using (var connection = new Mono.Data.Sqlite.SqliteConnection("Data Source=" + foreign))
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "CREATE TABLE Other (Id INTEGER)";
                    command.ExecuteNonQuery();
                }
            }
            // A port just freed by ClosedPort, so connecting to it is refused.
            var closedPort = ClosedPort();
            try
            {
                var missing = Get<DatabaseController>("Database");
                // The folder in this path does not exist.
                var missingResult = (ViewResult)missing.Index(Bind<SettingsModels.DatabaseSettings>(missing, "databaseSettings", "DatabaseType", "EmbeddedDatabase", "EmbededDatabasePath", "/nonexistent-folder/WebMonitor.db"));
                var other = Get<DatabaseController>("Database");
                var otherResult = (ViewResult)other.Index(Bind<SettingsModels.DatabaseSettings>(other, "databaseSettings", "DatabaseType", "EmbeddedDatabase", "EmbededDatabasePath", foreign));
                var sql = Get<DatabaseController>("Database");
                // A SQLServer login on a port with no listener. The failure is reported as a login
                // failure under SQLServerAddress.
                var sqlResult = (ViewResult)sql.Index(Bind<SettingsModels.DatabaseSettings>(sql, "databaseSettings", "DatabaseType", "SQLServer",
                    "SQLServerAddress", "127.0.0.1," + closedPort, "DatabaseName", "WebMonitor", "AuthentificationType", "SQLServerAuthentification", "UserName", "sa", "Password", "pw"));
                var empty = Get<DatabaseController>("Database");
                // Neither an address nor a database name is posted, so both fields get errors.
                var emptyResult = (ViewResult)empty.Index(Bind<SettingsModels.DatabaseSettings>(empty, "databaseSettings", "DatabaseType", "SQLServer", "AuthentificationType", "WindowsAuthentification"));

                Assert.Equal(Resource("DatabaseInvalidPath"), Errors(missingResult, "EmbededDatabasePath").Single());
                Assert.Equal(Resource("DatabaseInvalid"), Errors(otherResult, "EmbededDatabasePath").Single());
                Assert.Equal(Resource("DatabaseLoginFailed"), Errors(sqlResult, "SQLServerAddress").Single());
                Assert.NotEmpty(Errors(emptyResult, "SQLServerAddress"));
                Assert.NotEmpty(Errors(emptyResult, "DatabaseName"));
                // The stored path is still the default after all four refused posts.
                Assert.Equal(Database.DefaultPath, new GeneralSettingsService().GetDatabaseSettings().EmbededDatabasePath);
            }
            finally
            {
                File.Delete(foreign);
            }
        }

        [Fact]
        public void TheSettingsFrameAndItsSidebarShowTheStandaloneEdition()
        {
            var frame = (SettingsModels.SettingsModel)((ViewResult)Get<SettingsController>("Settings").Index()).Model;
            // Sidebar takes the selected item's link and answers the "Sidebar" partial with it in
            // its model.
            var sidebar = (PartialViewResult)Get<SettingsController>("Settings").Sidebar("Options");
            var model = (SettingsModels.SidebarModel)sidebar.Model;

            Assert.False(frame.IsForPostInstall);
            Assert.True(frame.IsStandaloneVersion);
            Assert.Equal("Sidebar", sidebar.ViewName);
            Assert.Equal("Options", model.SelectItemLink);
            Assert.True(model.IsStandaloneVersion && !model.IsForPostInstall);
        }

        [Fact]
        public void TheWizardTitleBarCountsSevenStepsAndOffersTheExitOnceFinished()
        {
            // Step 1 of 7 before the wizard is marked complete, so no exit is offered.
            var before = (SettingsModels.PostInstallTitleBar)((PartialViewResult)Get<SettingsController>("Settings").PostInstallTitleBar("Welcome", 1)).Model;
            // After completion is marked, the title bar offers the exit.
            new GeneralSettingsService().SetWebMonPostInstallComplete();
            var after = (SettingsModels.PostInstallTitleBar)((PartialViewResult)Get<SettingsController>("Settings").PostInstallTitleBar("Finish", 7)).Model;

            // The description formats the step name, its number and the total of seven, here
            // "Welcome", 1 and 7.
            Assert.Equal(string.Format(Resource("PostInstallStepDescription"), "Welcome", 1, 7), before.Description);
            Assert.False(before.ShowExit);
            Assert.True(after.ShowExit);
        }

        [Fact]
        public void TheWizardShowsItsStepsAndItsFirstStepMakesTheDefaultCertificateOnce()
        {
            var wizard = (SettingsModels.SettingsModel)((ViewResult)Get<PostInstallController>("PostInstall").Index()).Model;
            var sidebar = (SettingsModels.SidebarModel)((PartialViewResult)Get<PostInstallController>("PostInstall").Sidebar()).Model;
            // The first Step1 creates the default CA certificate and stores it under
            // "CACertificate".
            Get<PostInstallController>("PostInstall").Step1();
            var first = SettingsStore.Get<ServiceModels.CACertificateInformation>("CACertificate");
            // The second Step1 must keep the certificate already stored.
            Get<PostInstallController>("PostInstall").Step1();
            var step6 = Get<PostInstallController>("PostInstall").Step6();
            var diagram = (SettingsModels.ProxyConnectionDiagramModel)Get<PostInstallController>("PostInstall").PostInstallConnectionDiagram().Model;

            Assert.True(wizard.IsForPostInstall && wizard.IsStandaloneVersion);
            Assert.True(sidebar.IsForPostInstall);
            Assert.Equal("LANDETRO_WebMon_Beta_Cert", first.IssuerName);
            // The same raw certificate after the second Step1 shows it was not generated again.
            Assert.Equal(first.RawCACertificate, SettingsStore.Get<ServiceModels.CACertificateInformation>("CACertificate").RawCACertificate);
            // The HTTPS scanning settings name the same certificate.
            Assert.Equal("LANDETRO_WebMon_Beta_Cert", new ProxySettingsService().GetHttpsScanningSettings().CertificateName);
            // Step3's model is a bool that reads true here.
            Assert.True((bool)Get<PostInstallController>("PostInstall").Step3().Model);
            Assert.Equal(6, (int)step6.ViewBag.StepNumber);
            // IsFBirdInUse reads true for the default embedded database, and the network setup is
            // the simple proxy mode.
            Assert.True(diagram.IsFBirdInUse);
            Assert.Equal(SettingsModels.NetworkConfiguration.SimpleProxyMode, diagram.NetworkConfiguration);
        }

        [Fact]
        public void TheServiceAccountIsCheckedAndSaved()
        {
            Assert.IsType<PartialViewResult>(Get<AdminCredentialsController>("AdminCredentials").Index());
            var controller = Get<PostInstallController>("PostInstall");

            // Each answer is an anonymous object whose Data is a "true" or "false" string and
            // whose Message is the text to show; dynamic reads both.
            dynamic valid = controller.ValidateAdminCredentials("LANDETRO\\administrator", "secret").Data;
            dynamic unknown = controller.ValidateAdminCredentials("LANDETRO\\nobody", "x").Data;
            dynamic wrong = controller.ValidateAdminCredentials("LANDETRO\\administrator", "guess").Data;
            // The auditor exists and the password is right, but only the administrator belongs to
            // Domain Admins, so the not-administrator message comes back.
            dynamic notAdmin = controller.ValidateAdminCredentials("LANDETRO\\auditor", "audit").Data;
            // A successful save stores the account in ServiceControl both as the service account
            // and under LogonAsServiceAccount.
            dynamic saved = controller.SaveAdminCredentials("LANDETRO\\administrator", "secret").Data;
            // The unknown account is refused with its own message, and the stored account stays
            // the administrator.
            dynamic refused = controller.SaveAdminCredentials("LANDETRO\\nobody", "x").Data;

            Assert.Equal("true", valid.Data);
            Assert.Equal(Resource("AdminCredentialsValid"), valid.Message);
            Assert.Equal(string.Format(Resource("UnknownUserErrorMessageFormat"), "LANDETRO\\nobody"), unknown.Message);
            Assert.Equal(string.Format(Resource("WrongPasswordErrorFormat"), "LANDETRO\\administrator"), wrong.Message);
            Assert.Equal(string.Format(Resource("UserIsNotAnAdministratorErrorFormat"), "LANDETRO\\auditor"), notAdmin.Message);
            Assert.Equal("false", notAdmin.Data);
            Assert.Equal("true", saved.Data);
            Assert.Equal(string.Format(Resource("AdminCredentialsErrorFormat"), "LANDETRO\\nobody"), refused.Message);
            Assert.Equal("LANDETRO\\administrator", ServiceControl.ServiceAccount);
            Assert.Equal("LANDETRO\\administrator", ServiceControl.LogonAsServiceAccount);
        }

        [Fact]
        public void TheWizardCollectsTheSystemAndRestartsTheServices()
        {
            // The count is read first, so the test holds however many restarts earlier tests made.
            int restarts = ServiceControl.Restarts;
            var controller = Get<PostInstallController>("PostInstall");

            // An anonymous JSON payload compared with the local OS version and the controller's
            // own network service.
            var info = controller.CollectSystemInfo().Data;
            controller.RestartServices();

            Assert.Equal(Environment.OSVersion.VersionString, Value(info, "OsVersion"));
            Assert.Equal(controller.NetworkService.GetNetworkDevices().Count(), Value(info, "NetworkAdaptersCount"));
            Assert.Equal(true, Value(info, "IsStandaloneVersion"));
            // One RestartServices call adds exactly one restart.
            Assert.Equal(restarts + 1, ServiceControl.Restarts);
        }

        [Fact]
        public void FinishingTheWizardSchedulesTheWebServicesReportsOnce()
        {
            // Both reports are stored as XML rows with an empty schedule and distribution, for
            // finishing the wizard to fill in.
            foreach (var id in new[] { "WebServicesAccessWebsites", "WebServicesAccessApplications" })
            {
                var report = new ServiceModels.Report { ID = id, Name = id, Schedule = new ServiceModels.ReportSchedule(), Distribution = new ServiceModels.ReportDistribution() };
                Database.Execute("INSERT INTO Reports (Id, Name, Data) VALUES (@p0, @p1, @p2)", id, id, SettingsStore.ToXml(report));
            }
            // The administrative address becomes the recipient of the scheduled PDF.
            new GeneralSettingsService().UpdateNotificationsSettings(new ServiceModels.NotificationsSettings { AdministrativeEmails = new[] { "administrator@landetro.example" } });

            // The first finish schedules the reports and stamps LocalPoliciesTimeStamp.
            Get<PostInstallController>("PostInstall").SetFinishState();
            var scheduled = new ReportSettingsService().GetReportData("WebServicesAccessApplications");
            var stamp = SettingsStore.Get<DateTime>("LocalPoliciesTimeStamp");
            // A second finish must leave the stamp unchanged, as the last assertion checks.
            Get<PostInstallController>("PostInstall").SetFinishState();

            Assert.True(new GeneralSettingsService().IsWebMonPostInstallFinished());
            Assert.True(scheduled.Schedule.ScheduleEnabled && scheduled.Distribution.DistributePDF);
            Assert.Equal(ServiceModels.ReportScheduleType.RunOnceOnSetDate, scheduled.Schedule.ScheduleType);
            // Run once, two days from today, compared by date only.
            Assert.Equal(DateTime.Now.AddDays(2).Date, scheduled.Schedule.RunOnceDateTime.Date);
            Assert.Equal(new[] { "administrator@landetro.example" }, scheduled.Distribution.EmailRecipientsPDF);
            Assert.NotEqual(default(DateTime), stamp);
            Assert.Equal(stamp, SettingsStore.Get<DateTime>("LocalPoliciesTimeStamp"));
        }

        [Fact]
        public void TheProxyGuideIsForTheStandaloneProxyWithoutTransparentMode()
        {
            // Without transparent mode the guide view is shown. With it enabled, the action
            // redirects to the Home area.
            var guide = Get<PostInstallController>("PostInstall").BrowseProxyConfigGuide();
            SettingsStore.Set("TransparentProxySettings", new ServiceModels.TransparentProxySettingsData { Enabled = true });
            var redirect = (RedirectToRouteResult)Get<PostInstallController>("PostInstall").BrowseProxyConfigGuide();

            Assert.IsType<ViewResult>(guide);
            Assert.Equal("Home", redirect.RouteValues["area"]);
        }

        private static void ForgetDatabaseSettings()
        {
            // CreateSubKey opens the key, creating it if needed. false means a missing value
            // raises no exception.
            using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\LANDETRO\WebMonitor"))
            {
                key.DeleteValue("DatabaseSettings", false);
            }
        }

        private static void InitMapper()
        {
            try
            {
                // Reading Mapper.Configuration throws InvalidOperationException before the static
                // mapper is set up. Only then is the application's private InitMapper invoked by
                // reflection, so the setup runs once per process.
                AutoMapper.Mapper.Configuration.ToString();
            }
            catch (InvalidOperationException)
            {
                typeof(MvcApplication).GetMethod("InitMapper", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(new MvcApplication(), null);
            }
        }

        private static T Get<T>(string controller, FakeHttpContext context = null) where T : Controller
        {
            // Every page is built with action "Index", whatever action the test then calls.
            var instance = TestHost.Controller<T>("Settings", controller, "Index", context);
            // The UrlHelper uses the same request context, so actions that build links have one.
            instance.Url = new UrlHelper(instance.ControllerContext.RequestContext);
            return instance;
        }

        private static ActionExecutingContext Executing(string controller)
        {
            // Always an OptionsController; only the route's controller name varies, and that name
            // is what the gate reads.
            var instance = Get<OptionsController>(controller);
            // Empty action parameters, as for an action without arguments.
            return new ActionExecutingContext { Controller = instance, HttpContext = instance.HttpContext, RouteData = instance.RouteData, ActionParameters = new Dictionary<string, object>() };
        }

        /// <summary>
        /// Binds the action's parameter from posted form fields (name, value, ...) as MVC does,
        /// validation and model state included.
        /// </summary>
        private static T Bind<T>(Controller controller, string parameter, params string[] fields)
        {
            var form = new NameValueCollection();
            // Fields come in name, value pairs, so their count must be even.
            for (int i = 0; i < fields.Length; i += 2)
            {
                // Add keeps repeated names, so a field given twice binds as an array.
                form.Add(fields[i], fields[i + 1]);
            }
            var context = new ModelBindingContext
            {
                ModelMetadata = ModelMetadataProviders.Current.GetMetadataForType(null, typeof(T)),
                ModelName = parameter,
                FallbackToEmptyPrefix = true,
                ModelState = controller.ModelState,
                ValueProvider = new NameValueCollectionValueProvider(form, CultureInfo.InvariantCulture)
            };
            // Whichever binder MVC has registered for T does the binding.
            return (T)ModelBinders.Binders.GetBinder(typeof(T)).BindModel(controller.ControllerContext, context);
        }

        private static IEnumerable<string> Errors(ViewResult result, string key)
        {
            ModelState state;
            // A key with no entry yields an empty list instead of throwing, so tests can assert
            // that no error exists.
            return result.ViewData.ModelState.TryGetValue(key, out state) ? state.Errors.Select(e => e.ErrorMessage) : Enumerable.Empty<string>();
        }

        private static object Value(object answer, string property)
        {
            // Reads a property of an anonymous JSON payload by reflection. A wrong name makes
            // GetProperty return null, and the call throws.
            return answer.GetType().GetProperty(property).GetValue(answer);
        }

        private static string Resource(string key)
        {
            // Reads the expected text by key from the web project's global resources for the
            // current UI culture.
            return new System.Resources.ResourceManager("Resources.Resources", System.Reflection.Assembly.Load("App_GlobalResources")).GetString(key);
        }

        private static int ClosedPort()
        {
            // Binds port 0 to get a free port, then releases it at once, so a connection to it is
            // refused while nothing else takes it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// A one-message SMTP server without TLS on the listener: answers one session and returns
        /// what the client sent; it gives up after ten seconds and closes the listener.
        /// </summary>
        private static Task<string> ServeOneMail(TcpListener listener)
        {
            // Runs on the thread pool, so the test can call the controller while this serves.
            return Task.Run(() =>
            {
                var received = new StringBuilder();
                try
                {
                    var accept = listener.AcceptTcpClientAsync();
                    // An empty transcript comes back if no client connects in time.
                    if (!accept.Wait(TimeSpan.FromSeconds(10)))
                    {
                        return received.ToString();
                    }
                    using (var client = accept.Result)
                    {
                        // Reads time out after ten seconds, so a silent client cannot hang the
                        // test.
                        client.ReceiveTimeout = 10000;
                        var reader = new StreamReader(client.GetStream(), Encoding.ASCII);
                        // ASCII with CRLF line ends, as SMTP uses. AutoFlush sends each reply at
                        // once.
                        var writer = new StreamWriter(client.GetStream(), Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" };
                        // The greeting goes first; the client waits for it before sending
                        // anything.
                        writer.WriteLine("220 localhost");
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            received.AppendLine(line);
                            // After DATA, the message lines up to the lone "." are recorded too,
                            // but the "." itself is not.
                            if (line.StartsWith("DATA"))
                            {
                                writer.WriteLine("354 send");
                                while ((line = reader.ReadLine()) != null && line != ".")
                                {
                                    received.AppendLine(line);
                                }
                            }
                            // One reply per command: 221 to QUIT, 454 refusing STARTTLS, 250 to
                            // anything else, including the "." ending DATA. A typical session is
                            // EHLO 250, MAIL 250, RCPT 250, DATA 354, "." 250, QUIT 221.
                            writer.WriteLine(line != null && line.StartsWith("QUIT") ? "221 bye" : line != null && line.StartsWith("STARTTLS") ? "454 no TLS" : "250 ok");
                            // Ends on QUIT or when the client closes the connection, including a
                            // close in the middle of DATA.
                            if (line == null || line.StartsWith("QUIT"))
                            {
                                break;
                            }
                        }
                    }
                }
                finally
                {
                    // Stopping the listener after one session means any later connection to its
                    // port is refused, which the other-server case relies on.
                    listener.Stop();
                }
                return received.ToString();
            });
        }

        /// <summary>A request context whose server decodes HTML as ASP.NET does.</summary>
        private class ServerContext : FakeHttpContext
        {
            /// <summary>
            /// A new decoder on each access; it holds no state.
            /// </summary>
            public override HttpServerUtilityBase Server { get { return new DecodingServer(); } }
        }

        private class DecodingServer : HttpServerUtilityBase
        {
            public override string HtmlDecode(string s)
            {
                // Same decoding as HttpUtility, so encoded form values arrive as the seeded names.
                return HttpUtility.HtmlDecode(s);
            }
        }

        /// <summary>Renders any view as its name, for the forms answered as JSON.</summary>
        private class RenderingViewEngine : IViewEngine, IView
        {
            public ViewEngineResult FindPartialView(ControllerContext controllerContext, string partialViewName, bool useCache)
            {
                // Every partial lookup succeeds with a view that writes the requested name; no
                // view file is searched for.
                return new ViewEngineResult(new NamedView(partialViewName), this);
            }

            public ViewEngineResult FindView(ControllerContext controllerContext, string viewName, string masterName, bool useCache)
            {
                // The master name is ignored; the view found just writes the view name.
                return new ViewEngineResult(new NamedView(viewName), this);
            }

            public void ReleaseView(ControllerContext controllerContext, IView view)
            {
            }

            public void Render(ViewContext viewContext, TextWriter writer)
            {
            }
        }

        private class NamedView : IView
        {
            private readonly string name;

            public NamedView(string name)
            {
                this.name = name;
            }

            public void Render(ViewContext viewContext, TextWriter writer)
            {
                // The output is just the view name, so rendered text shows which view was chosen.
                writer.Write(name);
            }
        }
    }

    internal static class SqliteQueries
    {
        /// <summary>
        /// Runs one scalar query on a connection opened here and returns the result as a long.
        /// </summary>
        public static long Query(this Mono.Data.Sqlite.SqliteConnection connection, string sql)
        {
            // The using disposes the connection passed in, so each connection serves one query
            // only.
            using (connection)
            using (var command = connection.CreateCommand())
            {
                connection.Open();
                command.CommandText = sql;
                // ExecuteScalar returns the provider's boxed integer type; converting to long lets
                // the assertion compare it with 1.
                return Convert.ToInt64(command.ExecuteScalar());
            }
        }
    }
}
