/*
 * Registers the Dashboard area's one route, so a URL like Dashboard/Alerts/Show/5 reaches
 * AlertsController.Show with id 5.
 */
using System.Web.Mvc;

namespace LANDETRO.WebMonitor.UI.Areas.Dashboard
{
    public class DashboardAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "Dashboard";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            // With all segments defaulted, a bare Dashboard URL goes to OverviewController.Index.
            context.MapRoute(
                "Dashboard_default",
                "Dashboard/{controller}/{action}/{id}",
                new { controller = "Overview", action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
