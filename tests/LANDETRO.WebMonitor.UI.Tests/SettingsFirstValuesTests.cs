/*
 * Round-trips each Settings page on a fresh database. Shown takes the model a GET action renders,
 * Form flattens it into fields by reflection, and Saved binds those fields as MVC would, calls the
 * page's POST action and returns the model-state errors. An empty result means the page saves its
 * first values unchanged. The quarantine part then approves an item until the date the grid offers
 * and checks the stored expiry against the options page's temporary allowance.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Areas.Dashboard.Controllers;
using LANDETRO.WebMonitor.UI.Areas.Dashboard.Models;
using LANDETRO.WebMonitor.UI.Areas.Settings.Controllers;
using LANDETRO.WebMonitor.UI.Areas.Settings.Models;
using LANDETRO.WebMonitor.UI.Models;
using LANDETRO.WebMonitor.UI.Services.Dal;
using Xunit;

namespace LANDETRO.WebMonitor.UI.Tests
{
    /// <summary>
    /// A fresh database's settings, as the Settings pages show them: each page whose fields the
    /// user needn't fill saves them unchanged, and the quarantine's offered approval lasts the
    /// temporary allowance.
    /// </summary>
    public class SettingsFirstValuesTests
    {
        public SettingsFirstValuesTests()
        {
            TestHost.Reset();
            TestHost.InitMapper();
        }

        [Fact]
        public void OnAFreshDatabaseThePagesSaveUnchangedAndAnApprovalLastsTheTemporaryAllowance()
        {
            // Keeps the options model because its TemporaryWhitelistHours sets the expected expiry
            // at the end.
            var options = (SettingsOptions)Shown<OptionsController>(c => c.Index());

            Assert.Empty(Saved<OptionsController, SettingsOptions>(options, (c, m) => c.Index(m)));
            Assert.Empty(Saved<LoggingController, LoggingOptions>(Shown<LoggingController>(c => c.Index()), (c, m) => c.Index(m)));
            Assert.Empty(Saved<ActiviyLoggingController, ActivityLogging>(Shown<ActiviyLoggingController>(c => c.Index()), (c, m) => c.Index(m)));
            Assert.Empty(Saved<GeneralController, ProxySettings>(Shown<GeneralController>(c => c.Index()), (c, m) => c.Index(m)));
            // The proxy settings page's General and Caching actions show and save the same models
            // as the General and Caching pages, and both versions are checked.
            Assert.Empty(Saved<ProxySettingsController, ProxySettings>(Shown<ProxySettingsController>(c => c.General()), (c, m) => c.SaveGeneral(m)));
            Assert.Empty(Saved<ProxySettingsController, Caching>(Shown<ProxySettingsController>(c => c.Caching()), (c, m) => c.SaveCaching(m)));
            // The older cache page's action also wants its folder, which the installer makes.
            System.IO.Directory.CreateDirectory(new Services.ProxySettingsService().GetDefaultCachePath());
            Assert.Empty(Saved<CachingController, Caching>(Shown<CachingController>(c => c.Index()), (c, m) => c.Index(m)));
            // With no action given, the model is only bound and validated.
            Assert.Empty(Saved<SecurityEnginesController, WebGradeEngineModel>(Shown<SecurityEnginesController>(c => c.WebGradeEngine()), null));
            // Shows and saves each of the eight engines' detail pages.
            foreach (var engine in new[] { AutoUpdateEntity.BitDefender, AutoUpdateEntity.Vipre, AutoUpdateEntity.Kaspersky, AutoUpdateEntity.AntiPhishing,
                                           AutoUpdateEntity.ThreatTrack, AutoUpdateEntity.WebGrade, AutoUpdateEntity.IMBlocking, AutoUpdateEntity.StreamingBlocking })
            {
                Assert.Empty(Saved<AutoUpdateController, EngineDetails>(Shown<AutoUpdateController>(c => c.EngineDetails(engine)), (c, m) => c.EngineDetails(m)));
            }
            // Checks the check-interval form of four engines.
            foreach (var engine in new[] { AutoUpdateEntity.ScriptDefenses, AutoUpdateEntity.Kaspersky, AutoUpdateEntity.ThreatTrack, AutoUpdateEntity.AntiPhishing })
            {
                Assert.Empty(Saved<SecurityEnginesController, SecurityEnginesModel>(Shown<SecurityEnginesController>(c => c.Engine(engine)), (c, m) => c.SetCheckInterval(m)));
            }

            // Adds one quarantined download for ProcessAllQuarantineItems to approve.
            Database.Execute("INSERT INTO Quarantine (Time, Url) VALUES (@p0, 'http://downloads.example/setup.exe')", DateTime.Now);
            var quarantine = TestHost.Controller<QuarantineController>("Dashboard", "Quarantine", "QuarantineItemsGrid", new CachingHttpContext());
            // Rendering the grid sets ViewBag.ValidFor, which the approval date below is built
            // from.
            quarantine.QuarantineItemsGrid(new QuarantineData(), null);
            var now = DateTime.Now;
            // Approved until the date the grid's view offers: ViewBag.ValidFor hours from now, to the minute.
            quarantine.ProcessAllQuarantineItems(false, now.AddHours((int)quarantine.ViewBag.ValidFor).ToString("MM/dd/yyyy/HH/mm", CultureInfo.InvariantCulture));
            var validUntil = Database.Query("SELECT ValidUntil FROM Quarantine", r => r.GetDateTime(0)).Single();

            // The minute of slack covers those dropped seconds: 14:15:00 lies between 14:14:42 and
            // 14:15:42.
            Assert.InRange(validUntil, now.AddHours(options.TemporaryWhitelistHours).AddMinutes(-1), now.AddHours(options.TemporaryWhitelistHours));
            // A zero allowance would put the expiry just before now, which this check rules out.
            Assert.True(validUntil > DateTime.Now);
        }

        private static TController Controller<TController>() where TController : Controller
        {
            // Names the route after the type without "Controller", so OptionsController gives
            // "Options", in the Settings area with action Index.
            var controller = TestHost.Controller<TController>("Settings", typeof(TController).Name.Replace("Controller", string.Empty), "Index");
            // Gives actions that build URLs a helper on the same request.
            controller.Url = new UrlHelper(controller.ControllerContext.RequestContext);
            return controller;
        }

        private static object Shown<TController>(Func<TController, ActionResult> get) where TController : Controller
        {
            // ViewResultBase covers both full and partial views. A redirect result fails the cast.
            return ((ViewResultBase)get(Controller<TController>())).Model;
        }

        /// <summary>
        /// The errors of the page's form posted with the shown values, bound and validated as MVC
        /// does and then saved by its action (if any).
        /// </summary>
        private static string[] Saved<TController, TModel>(object shown, Func<TController, TModel, ActionResult> post) where TController : Controller
        {
            var controller = Controller<TController>();
            // Form starts with no prefix and an empty collection.
            var model = TestHost.Bind<TModel>(controller, "model", Form(shown, string.Empty, new NameValueCollection()));
            // With no post action, only the binding's validation counts.
            post?.Invoke(controller, model);
            // Produces one "key: first error message" entry per field whose state has errors.
            return controller.ModelState.Where(s => s.Value.Errors.Any()).Select(s => s.Key + ": " + s.Value.Errors[0].ErrorMessage).ToArray();
        }

        /// <summary>The form fields of the shown model's values and those of its own models.</summary>
        private static NameValueCollection Form(object shown, string prefix, NameValueCollection form)
        {
            foreach (var property in shown.GetType().GetProperties())
            {
                var value = property.GetValue(shown);
                // A null value is neither a value type nor a string, so a null string posts no
                // field.
                if (value is ValueType || value is string)
                {
                    form.Add(prefix + property.Name, value.ToString());
                }
                else if (value != null && property.PropertyType.Namespace == shown.GetType().Namespace)
                {
                    Form(value, prefix + property.Name + ".", form);
                }
            }
            return form;
        }
    }
}
