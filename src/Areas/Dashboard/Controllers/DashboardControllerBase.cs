/*
 * Supplies a shared ReportViewer action: it reads the page data kept for the current HttpContext,
 * builds report info from it through GetReportInfo, and renders the view with that info as its
 * model.
 */
using System.Web;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Helpers;
using LANDETRO.WebMonitor.UI.Infrastructure;
using LANDETRO.WebMonitor.UI.Models;
using Microsoft.Reporting.WebForms;
using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;

namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Controllers
{
	public class DashboardControllerBase : ControllerBase
	{
		public ActionResult ReportViewer()
		{
			PageData pageData = PageDataHelper.GetPageData(HttpContext);
			ReportInfo reportInfo = GetReportInfo(pageData);

			return View(reportInfo);
		}
	}
}
