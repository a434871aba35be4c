/*
 * Serves the reports area of the web monitor UI: an index page listing general report entries, a
 * partial view of report history, two AJAX actions that change report settings, and a download
 * action for stored files. Every action reads or writes through ReportSettingsService, inherited
 * from the base controller. Service models become view models on the way out, through Conversion
 * for entries and AutoMapper for history. Viewing needs the class-level authorization, and
 * changing settings also needs edit rights.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Reports.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Web.Mvc;
    using AutoMapper;
    using LANDETRO.WebMonitor.UI.Areas.Reports.Models;
    using LANDETRO.WebMonitor.UI.Helpers;
    using LANDETRO.WebMonitor.UI.Infrastructure;
    using Converters = LANDETRO.WebMonitor.UI.Areas.Reports.Models.Conversion;
    using HttpException = System.Web.HttpException;
    using ReportBase = LANDETRO.WebMonitor.UI.Areas.Reports.Models.ReportBase;
    using ReportHistory = LANDETRO.WebMonitor.UI.Areas.Reports.Models.ReportHistory;

    /// <summary>
    /// This applies to every action below, and the two settings actions add their own edit check on
    /// top of it.
    /// </summary>
    [LANDETRO.WebMonitor.UI.Infrastructure.ViewReportsAuthorize]
    public class ReportsController : ReportsControllerBase
    {
        public ActionResult Index()
        {
            IEnumerable<ReportBase> reportsEntries = this.GetReportsSummary();

            // The view uses this flag only to decide whether to show edit controls, while the edit
            // actions still enforce EditReportsAuthorize themselves.
            ViewBag.IsAuthorized = AuthorizationHelper.CanEditReports(HttpContext, AuthorizationService);

            return this.View(reportsEntries);
        }

        public ActionResult History()
        {
            IEnumerable<LANDETRO.WebMonitor.UI.Areas.Reports.Models.ReportHistory> reportsHistoryEntries = this.GetReportsHistory();

            return this.PartialView(reportsHistoryEntries);
        }

        [AjaxOnly]
        [EditReportsAuthorize]
        public ActionResult SetReportFavourite(string reportId, bool favourite)
        {
            // The JSON passes on the service's bool unchanged, so the client sees false whenever
            // the service reports failure.
            bool result = this.ReportSettingsService.SetFavorite(reportId, favourite);

            return Json(new { success = result });
        }
        
        [EditReportsAuthorize]
        [AjaxOnly]
        public ActionResult RemoveReport(string reportId)
        {
            bool result = this.ReportSettingsService.RemoveReport(reportId);

            return Json(new { success = result });
        }

        public ActionResult LoadFromDisk(string path, ExportType exportType)
        {
            // Only a file that the report scheduler generated, as the history lists it, is sent.
            if (!string.IsNullOrEmpty(path) && System.IO.File.Exists(path) && this.ReportSettingsService.GetReportHistory().Any(h => h.Path == path))
            {
                // An export type not matched below leaves the content type empty.
                string contentType = string.Empty;

                switch (exportType)
                {
                    case ExportType.PDF:
                        {
                            contentType = "application/pdf";
                            break;
                        }
                    case ExportType.XLS:
                        {
                            contentType = "application/vnd.ms-excel";
                            break;
                        }
                    case ExportType.DOC:
                        {
                            contentType = "application/msword";
                            break;
                        }
                }

                // Splitting on both separators and taking the last segment turns "C:\out/r1.pdf"
                // into "r1.pdf".
                var pathChunks = path.Split('\\', '/');
                var fileName = pathChunks[pathChunks.Length - 1];

                // The attachment disposition makes the browser save the file under that name
                // rather than open it.
                Response.AddHeader("content-disposition", string.Format("attachment; filename=\"{0}\"", fileName));

                return this.File(path, contentType);
            }
            else
            {
                // An empty, missing or unlisted path all get the same 404.
                throw new HttpException(404, "File not found");
            }
        }

        private IEnumerable<ReportBase> GetReportsSummary()
        {
            // Select is deferred, so the conversion runs only when the view enumerates the
            // entries.
            return this.ReportSettingsService.GetReportEntries(LANDETRO.WebMonitor.UI.Services.Models.ReportType.General).Select(r => Converters.ConvertReportBase(r));
        }

        private IEnumerable<ReportHistory> GetReportsHistory()
        {             
            // AutoMapper needs a configured map from the service history type, and this mapping
            // also runs lazily during enumeration.
            return this.ReportSettingsService.GetReportHistory().Select(h => AutoMapper.Mapper.Map<LANDETRO.WebMonitor.UI.Areas.Reports.Models.ReportHistory>(h));
        }
    }
}
