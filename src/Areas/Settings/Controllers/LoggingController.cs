/*
 * Serves the activity-logging settings page: the GET action loads the stored settings and maps
 * them to the view model, and the POST action checks the posted form and saves it. On POST, every
 * posted list is HTML-decoded first, then its entries and categories are checked, then excluded
 * and full-URL lists are checked for shared values, and last the two retention values are
 * compared. Any model error causes the form to be shown again with the posted values. The website
 * category list is loaded lazily, at most once per controller instance, and shared by validation
 * and the JSON endpoint.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Settings.Controllers
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Web.Mvc;
    using AutoMapper;
    using Resources;
    using Services.Models;
    using UI.Infrastructure;
    using UI.Services;
    using Common.Extensions;

    [ViewSettingsAuthorize]
    public class LoggingController : Infrastructure.ControllerBase
    {
        /// <summary>
        /// Cache behind Categories; it stays null until the first read.
        /// </summary>
        private IEnumerable<string> categories;

        protected IEnumerable<string> Categories
        {
            get
            {
                // The first read stores the result of
                // GetWebsiteCategories().AddOne(UpdateCategory), and later reads reuse it instead
                // of calling the service again.
                return this.categories ?? (this.categories = ReportSettingsService.GetWebsiteCategories().AddOne(UpdateCategory));
            }
        }

        /// <summary>
        /// Passed to AddOne when the category cache is first filled.
        /// </summary>
        private const string UpdateCategory = "WebMonitor Updates";

        [HttpGet]
        public ActionResult Index()
        {
            var loggingOptions = LoggingSettingsService.GetLoggingSettings();
            var modelLoggingOprions = Mapper.Map<Models.LoggingOptions>(loggingOptions);
            return View(modelLoggingOprions);
        }

        [HttpPost]
        public ActionResult Index(Models.LoggingOptions loggingOptions)
        {
            // Decoding must come first, because the later checks compare decoded text; it also
            // turns null lists into empty ones, so the foreach loops and the overlap check never
            // enumerate null.
            DecodeLoggingOptions(loggingOptions);
            ValidateLoggingOptions(loggingOptions);
            ValidateDuplicateEntities(loggingOptions);

            // The order check is skipped when the field already has an error, so it never adds a
            // second message to a bad value; for example, RetentionDays 30 with
            // DetailedRetentionDays 60 adds OptionsDetailedRetentionValue.
            if (!ModelState["DetailedRetentionDays"].Errors.Any() && loggingOptions.RetentionDays < loggingOptions.DetailedRetentionDays)
            {
                ModelState.AddModelError("DetailedRetentionDays", Resources.OptionsDetailedRetentionValue);
            }

            if (ModelState.IsValid)
            {
                try
                {
                    // The form model is mapped back to the service model only after every check
                    // has passed.
                    var loggingOptionsMap = Mapper.Map<LoggingOptions>(loggingOptions);
                    LoggingSettingsService.UpdateLoggingSettings(loggingOptionsMap);
                }
                catch (System.Exception e)
                {
                    // If saving fails, HandleSettingsException records the failure, and the form
                    // is shown again with the posted values instead of redirecting.
                    HandleSettingsException(e);

                    return View(loggingOptions);
                }

                // Redirects after a successful save, so a browser refresh loads the GET page
                // instead of posting again.
                return RedirectToAction("Index");
            }

            return this.View(loggingOptions);
        }

        /// <summary>
        /// Json is called with its default request behavior, which MVC rejects for GET requests, so
        /// callers must use POST.
        /// </summary>
        public ActionResult GetWebsiteCategories()
        {
            return Json(this.Categories);
        }

        private void DecodeLoggingOptions(Models.LoggingOptions loggingOptions)
        {
            // Select is lazy, so HtmlDecode runs again each time the sequence is enumerated by the
            // later checks.
            loggingOptions.ExcludedEntities = (loggingOptions.ExcludedEntities ?? Enumerable.Empty<string>()).Select(u => this.Server.HtmlDecode(u));
            loggingOptions.ExcludedCategories = (loggingOptions.ExcludedCategories ?? Enumerable.Empty<string>()).Select(u => this.Server.HtmlDecode(u));
            loggingOptions.ExcludedDomains = (loggingOptions.ExcludedDomains ?? Enumerable.Empty<string>()).Select(u => this.Server.HtmlDecode(u));

            loggingOptions.FullUrlEntities = (loggingOptions.FullUrlEntities ?? Enumerable.Empty<string>()).Select(u => this.Server.HtmlDecode(u));
            loggingOptions.FullUrlCategories = (loggingOptions.FullUrlCategories ?? Enumerable.Empty<string>()).Select(u => this.Server.HtmlDecode(u));
            loggingOptions.FullUrlDomains = (loggingOptions.FullUrlDomains ?? Enumerable.Empty<string>()).Select(u => this.Server.HtmlDecode(u));
        }

        private void ValidateLoggingOptions(Models.LoggingOptions loggingOptions)
        {
            // Only Custom and Default statuses keep exclusions; they get entity and category
            // checks, and any other status clears all three exclusion lists in the else branch.
            if (loggingOptions.Status == Models.LoggingStatus.Custom || loggingOptions.Status == Models.LoggingStatus.Default)
            {
                foreach (string userOrIP in loggingOptions.ExcludedEntities)
                {
                    // An entry passes this check only if its type is neither Unknown nor
                    // IPAddress; each failing entry adds its own error.
                    var type = NetworkService.GetPolicyUserType(userOrIP, false);
                    if (type == PolicyUserType.Unknown ||
                        type == PolicyUserType.IPAddress)
                    {
                        ModelState.AddModelError(
                            "ExcludedEntityToAdd",
                            string.Format(Resources.ValidationNOTValidUserIP, userOrIP));
                    }

                    // A standalone license with proxy authentication turned off cannot resolve
                    // user entries, so a User entry adds the enforce-authentication error.
                    if (LicensingService.GetLicenseInformation().IsStandaloneVersion
                        && !ProxySettingsService.GetProxySettings().ProxyAuthenticationEnabled
                        && type == PolicyUserType.User)
                    {
                        ModelState.AddModelError(
                            "ExcludedEntityToAdd",
                            Resources.ActivityLoggingEnforceAuthentication);
                    }
                }

                foreach (string category in loggingOptions.ExcludedCategories)
                {
                    // A category must appear in the cached list; the first Contains call here
                    // loads that list if nothing has read it yet.
                    if (!this.Categories.Contains(category))
                    {
                        ModelState.AddModelError(
                            "ExcludedCategoryToAdd",
                            string.Format(Resources.ValidationNOTValidCategory, category));
                    }
                }
            }
            else
            {
                loggingOptions.ExcludedEntities = Enumerable.Empty<string>();
                loggingOptions.ExcludedCategories = Enumerable.Empty<string>();
                loggingOptions.ExcludedDomains = Enumerable.Empty<string>();
            }

            // Repeats the same checks for the full-URL lists, with errors keyed to the FullUrl
            // fields so they appear next to those inputs.
            if (loggingOptions.Status == Models.LoggingStatus.Custom || loggingOptions.Status == Models.LoggingStatus.Default)
            {
                foreach (string userOrIP in loggingOptions.FullUrlEntities)
                {
                    var type = NetworkService.GetPolicyUserType(userOrIP, false);
                    if (type == PolicyUserType.Unknown ||
                        type == PolicyUserType.IPAddress)
                    {
                        ModelState.AddModelError(
                            "FullUrlEntityToAdd",
                            string.Format(Resources.ValidationNOTValidUserIP, userOrIP));
                    }

                    if (LicensingService.GetLicenseInformation().IsStandaloneVersion
                        && !ProxySettingsService.GetProxySettings().ProxyAuthenticationEnabled
                        && type == PolicyUserType.User)
                    {
                        ModelState.AddModelError(
                            "FullUrlEntityToAdd",
                            Resources.ActivityLoggingEnforceAuthentication);
                    }
                }

                foreach (string category in loggingOptions.FullUrlCategories)
                {
                    if (!this.Categories.Contains(category))
                    {
                        ModelState.AddModelError(
                            "FullUrlCategoryToAdd",
                            string.Format(Resources.ValidationNOTValidCategory, category));
                    }
                }
            }
            else
            {
                loggingOptions.FullUrlEntities = Enumerable.Empty<string>();
                loggingOptions.FullUrlCategories = Enumerable.Empty<string>();
                loggingOptions.FullUrlDomains = Enumerable.Empty<string>();
            }
        }

        /// <summary>
        /// Each pair is checked on its own, and any error is placed on the full-URL field of that
        /// pair.
        /// </summary>
        private void ValidateDuplicateEntities(Models.LoggingOptions options)
        {
            ValidateDuplicateEntities(options.ExcludedEntities, options.FullUrlEntities, "FullUrlEntityToAdd");
            ValidateDuplicateEntities(options.ExcludedCategories, options.FullUrlCategories, "FullUrlCategoryToAdd");
            ValidateDuplicateEntities(options.ExcludedDomains, options.FullUrlDomains, "FullUrlDomainToAdd");
        }

        private void ValidateDuplicateEntities(IEnumerable<string> excluded, IEnumerable<string> fullUrl, string modelStateKey)
        {
            // Uses default string equality, so matching is case-sensitive, and only the first
            // shared value is reported; for example, excluded {a, b} and full-URL {b, c} give one
            // error that names b.
            if (excluded.Any(e => fullUrl.Contains(e)))
            {
                ModelState.AddModelError(
                    modelStateKey,
                    string.Format(
                        Resources.ActivityLoggingEntityExcluded,
                        excluded.First(e => fullUrl.Contains(e))));
            }
        }
    }
}
