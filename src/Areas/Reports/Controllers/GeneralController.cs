/*
 * Serves the reports area's ajax and grid endpoints: flagging a report as favourite or removing
 * it, sending a stored report file as a download, filling the report grid by category, and
 * returning lookup lists as JSON. Each action hands its work to ReportSettingsService or
 * PolicySettingsService from the base controller and wraps the result in JSON, a file result or a
 * grid partial view. No state is kept between calls. The class-level ViewReportsAuthorize
 * attribute covers every action, and the two actions that change data also need
 * EditReportsAuthorize.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Areas.Reports.Models;
using LANDETRO.WebMonitor.UI.Common.Extensions;
using LANDETRO.WebMonitor.UI.Infrastructure;
using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;
using LANDETRO.WebMonitor.UI.Services;
using Telerik.Web.Mvc;
using ReportBase = LANDETRO.WebMonitor.UI.Services.Models.ReportBase;
using ServiceReportType = LANDETRO.WebMonitor.UI.Services.Models.ReportType;

namespace LANDETRO.WebMonitor.UI.Areas.Reports.Controllers
{
    [ViewReportsAuthorize]
    public class GeneralController : Infrastructure.ControllerBase
    {
        [AjaxOnly]
        [EditReportsAuthorize]
        public ActionResult SetReportFavourite(string reportId, bool favourite)
        {
            var result = ReportSettingsService.SetFavorite(reportId, favourite);
            // The service's boolean is returned as Success so the ajax caller can tell whether the
            // change took effect.
            return Json(new { Success = result });
        }

        [AjaxOnly]
        [EditReportsAuthorize]
        public ActionResult RemoveReport(string reportId)
        {
            var result = ReportSettingsService.RemoveReport(reportId);
            return Json(new { Success = result });
        }

        /// <summary>
        /// The path is a full server path and must match a report history entry exactly; exportType
        /// only picks the MIME type, and the file's bytes are sent unchanged.
        /// </summary>
        public ActionResult LoadFromDisk(string path, ExportType exportType)
        {
            // Only a file that the report scheduler generated, as the history lists it, is sent.
            if (!string.IsNullOrEmpty(path) && System.IO.File.Exists(path) && ReportSettingsService.GetReportHistory().Any(h => h.Path == path))
            {
                string contentType = string.Empty;
                switch (exportType)
                {
                    case ExportType.PDF:
                        contentType = "application/pdf";
                        break;
                    case ExportType.XLS:
                        contentType = "application/vnd.ms-excel";
                        break;
                    case ExportType.DOC:
                        contentType = "application/msword";
                        break;

                    default:
                        break;
                }

                // Both separator kinds are split on so that either path style yields the bare
                // name, for example "C:\reports\weekly.pdf" gives "weekly.pdf".
                var pathChunks = path.Split('\\', '/');
                var fileName = pathChunks[pathChunks.Length - 1];

                // An attachment disposition makes the browser save the file under that name
                // instead of opening it inline.
                Response.AddHeader("content-disposition",
                                   string.Format("attachment; filename=\"{0}\"",fileName));
                return File(path, contentType);
            }
            // An empty path, a missing file and a path absent from the history all give the same
            // 404, so the caller cannot tell them apart.
            throw new HttpException(404, "File not found");        
        }

        [GridAction]
        public ActionResult GetReports(GridCommand command, Models.ReportType reportType)
        {
            IEnumerable<Models.ReportBase> result = null;
            switch (reportType)
            {
                case Models.ReportType.Starred:
                    // Each case maps the UI enum to the service enum of the same name; the Select
                    // projection is lazy and runs when the grid enumerates Data.
                    result = ReportSettingsService.GetReportEntries(ServiceReportType.Starred).Select(r => Conversion.ConvertReportBase(r));
                    break;
                case Models.ReportType.Bandwidth:
                    result = ReportSettingsService.GetReportEntries(ServiceReportType.Bandwidth).Select(r => Conversion.ConvertReportBase(r));
                    break;
                case Models.ReportType.Activity:
                    result = ReportSettingsService.GetReportEntries(ServiceReportType.Activity).Select(r => Conversion.ConvertReportBase(r));
                    break;
                case Models.ReportType.Security:
                    result = ReportSettingsService.GetReportEntries(ServiceReportType.Security).Select(r => Conversion.ConvertReportBase(r));
                    break;
                default:
                    break;
            }

            return PartialView(
                new GridModel
                    {
                        Data = result,
                    });
        }

        public ActionResult GetWebsiteCategories()
        {
            return Json(ReportSettingsService.GetWebsiteCategories().AddOne("WebMonitor Updates"));
        }

        public ActionResult GetPolicyNames()
        {
            return Json(PolicySettingsService.GetOtherPolicyNames(System.Guid.Empty));
        }


        public ActionResult GetSearchEngines()
        {
            // This list is fixed here and is not read from any service.
            var engines = new []{"Yahoo", "Google", "Bing", "Lycos"};

            return Json(engines);            
        }
    }
}
