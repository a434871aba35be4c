/*
 * Handles two general settings panels, language and search engines. Each has a GET action that
 * loads stored settings into a view model and a POST that validates, saves and answers with JSON:
 * Success with the URL of the GET action, or Fail with the re-rendered partial view. Saving the
 * language rebuilds the full SettingsOptions from stored values and replaces only Language. Saving
 * search-engine settings checks the excluded user names and a conflict with HTTPS scanning, then
 * converts the view model with ConvertToServiceModel.
 */
using AutoMapper;
using LANDETRO.WebMonitor.UI.Areas.Settings.Models;
using LANDETRO.WebMonitor.UI.Infrastructure;
using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;
using LANDETRO.WebMonitor.UI.Models;
using LANDETRO.WebMonitor.UI.Services.Models;
using SettingsOptions = LANDETRO.WebMonitor.UI.Services.Models.SettingsOptions;
using System;
using System.Linq;
using System.Web.Mvc;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Controllers
{
    [ViewSettingsAuthorize]
    public class GeneralOptionsController : ControllerBase
    {
        public ActionResult Language()
        {
            SettingsOptions options = GeneralSettingsService.GetSettingsOptions();
            // The stored language value is converted to the view's Language type through
            // AutoMapper.
            var language = Mapper.Map<Language>(options.Language);

            return PartialView(language);
        }

        [HttpPost]
        public ActionResult Language(Language language)
        {
            // The stored options are the source for every field except Language. A field of
            // SettingsOptions not copied below would be saved with its default value.
            var oldOptions = GeneralSettingsService.GetSettingsOptions();

            if (ModelState.IsValid)
            {
                var options = new SettingsOptions();
                options.DownloadedFilesRetention = oldOptions.DownloadedFilesRetention;
                options.Language = language;
                options.AnonymizationEnabled = oldOptions.AnonymizationEnabled;
                options.Password1 = oldOptions.Password1;
                options.Password2 = oldOptions.Password2;
                options.TemporaryWhitelistHours = oldOptions.TemporaryWhitelistHours;
                options.ProxyArrayIpAddress = oldOptions.ProxyArrayIpAddress;

                try
                {
                    GeneralSettingsService.SetSettingsOptions(options);
                }
                catch (Exception ex)
                {
                    HandleSettingsException(ex);
                    return Json(new Fail<string>(RenderRazorViewToString("Language", language)));
                }

                return Json(new Success<string>(Url.Action("Language", "GeneralOptions")));
            }

            return Json(new Fail<string>(RenderRazorViewToString("Language", language)));
        }

        [HttpGet]
        public ActionResult SearchEngines()
        {
            var searchEnginesSettingsModel = GeneralSettingsService.GetSearchEnginesSettings();
            var httpsSettings = ProxySettingsService.GetHttpsScanningSettings();

            // ExcludedEntities is built with a deferred Select, so the mapping of each entity runs
            // when the view enumerates it.
            var settings = new SearchEngineSettings
            {
                IsSafeSearchEnabled = searchEnginesSettingsModel.IsSafeSearchEnabled,
                IsSearchMonitorEnabled = searchEnginesSettingsModel.IsSearchMonitorEnabled,
                IsGoogleHttpsRedirectEnabled = searchEnginesSettingsModel.IsGoogleHttpsRedirectEnabled,
                ExcludedEntities = searchEnginesSettingsModel.ExcludedEntities.Select(
                item => new UserEntity()
                {
                    Name = item.Value,
                    EntityType = Mapper.Map<UserEntityType>(item.EntityType)

                })
            };

            // The HTTPS scanning flag reaches the view through ViewBag, separately from the model.
            ViewBag.IsHttpsEnabled = httpsSettings.Enabled;
            return PartialView(settings);
        }

        [HttpPost]
        public JsonResult SearchEngines(SearchEngineSettings settings)
        {
            HttpsScanningSettings httpsSettings = ProxySettingsService.GetHttpsScanningSettings();

            // Only entities of type User are checked by ValidateUsers, and problems are recorded
            // under the "InvalidUsers" key. A null list skips the check.
            if (settings.ExcludedEntities != null)
            {
                this.ValidateUsers(settings.ExcludedEntities.Where(ent => ent.EntityType == UserEntityType.User).Select(item => item.Name), ModelState, "InvalidUsers");
            }

            // The Google HTTPS redirect cannot be requested while HTTPS scanning is enabled. This
            // check uses the submitted redirect value before the clearing step below.
            if (httpsSettings.Enabled && settings.IsGoogleHttpsRedirectEnabled)
            {
                ModelState.AddModelError("HttpsAlreadyEnabled", Resources.Resources.HttpsGoogleRedirectErrorMessage);
            }

            if (ModelState.IsValid)
            {
                // With both safe search and search monitor off, the redirect flag is forced off
                // before saving. For example, submitting false, false, true saves false, false,
                // false.
                if (!settings.IsSafeSearchEnabled && !settings.IsSearchMonitorEnabled)
                {
                    settings.IsGoogleHttpsRedirectEnabled = false;
                }

                try
                {
                    GeneralSettingsService.SetSearchEnginesSettings(ConvertToServiceModel(settings));
                }
                catch (Exception ex)
                {
                    HandleSettingsException(ex);
                    return Json(new Fail<string>(RenderRazorViewToString("SearchEngines", settings)));
                }
            }
            else return Json(new Fail<string>(RenderRazorViewToString("SearchEngines", settings)));

            // Reached only when the model was valid and the save did not throw.
            return Json(new Success<string>(Url.Action("SearchEngines", "GeneralOptions")));
        }

        /// <summary>
        /// Maps Name to Value and the entity type to UserType with AutoMapper, and turns a null
        /// ExcludedEntities into an empty sequence. The Select is deferred, so the mapping runs
        /// when the service enumerates the result.
        /// </summary>
        private Services.Models.SearchEnginesSettingsModel ConvertToServiceModel(SearchEngineSettings settings)
        {
            return new Services.Models.SearchEnginesSettingsModel()
            {
                IsSafeSearchEnabled = settings.IsSafeSearchEnabled,
                IsSearchMonitorEnabled = settings.IsSearchMonitorEnabled,
                IsGoogleHttpsRedirectEnabled = settings.IsGoogleHttpsRedirectEnabled,

                ExcludedEntities = settings.ExcludedEntities == null ? Enumerable.Empty<SettingsUserEntity>() :
                                                                       settings.ExcludedEntities.Select(item =>
                                                                       new SettingsUserEntity
                                                                       {
                                                                           Value = item.Name,
                                                                           EntityType = Mapper.Map<UserType>(item.EntityType)
                                                                       })
            };
        }
    }
}
