/*
 * Serves the custom file type modal and its save and delete calls. Save maps the posted UI model
 * to the service model with AutoMapper, stores it through FileTypeSettingsService, then returns
 * the refreshed list, which both the modal and save build through GetCustomFileTypes.
 */
using AutoMapper;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Infrastructure;
using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;
using LANDETRO.WebMonitor.UI.Areas.Manage.Models;

namespace LANDETRO.WebMonitor.UI.Areas.Manage.Controllers
{
    public class ManageCustomContentTypeController : LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase
    {
        [OutputCache(CacheProfile = "None")]
        public ActionResult ManageCustomFileTypesModal()
        {
            var model = new CustomFileTypeModal { Types = GetCustomFileTypes() };
            return PartialView(model);
        }

        [HttpPost]
        public JsonResult Save(CustomFileType type)
        {
            // Invalid input stores nothing and answers with content false and no modelState field,
            // so clients must read content here.
            if (!ModelState.IsValid) return Json(new { content = ModelState.IsValid });

            FileTypeSettingsService.AddOrUpdateCustomFileType(Mapper.Map<LANDETRO.WebMonitor.UI.Services.Models.CustomFileType>(type));
            return Json(new { modelState = ModelState.IsValid, content = GetCustomFileTypes() });
        }

        [Infrastructure.AjaxOnly]
        [HttpPost]
        public void Delete(string id)
        {
            int customFileTypeId;
            // An id that is not a whole number is ignored without deleting anything or reporting
            // an error.
            if (int.TryParse(id, out customFileTypeId))
            {
                FileTypeSettingsService.DeleteCustomFileType(customFileTypeId);
            }
        }

        /// <summary>
        ///   Helper method that provides a mimic behavior for the custom file types: on every edit.
        /// </summary>
        /// <returns>Returns the list of custom file types, with a default text for empty descriptions.</returns>
        private IEnumerable<CustomFileType> GetCustomFileTypes()
        {
            var customFileTypes = FileTypeSettingsService.GetCustomFileTypes().ToList();
            foreach (var t in customFileTypes)
            {
                // Only exactly empty descriptions get the resource text; null or whitespace-only
                // descriptions pass through unchanged.
                t.Description = t.Description == string.Empty ? Resources.Resources.NoDescriptionAvailable : t.Description;
            }
            // Select is deferred, so mapping runs when the result is enumerated.
            return customFileTypes.Select(cft => Mapper.Map<CustomFileType>(cft));
        }
    }
}
