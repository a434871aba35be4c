/*
 * Registers the Reports area's two routes, adding a short form that omits the action when the last
 * segment is a number.
 */
using System.Web.Mvc;

namespace LANDETRO.WebMonitor.UI.Areas.Reports {
    public class ReportsAreaRegistration : AreaRegistration {
        public override string AreaName {
            get {
                return "Reports";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) {
            // Registered first so it is tried first: Reports/Security/42 maps to
            // SecurityController.Index with id 42, while the default route alone would read "42"
            // as the action.
            context.MapRoute(
                "Reports_With_ID",
                "Reports/{controller}/{id}",
                new {action = "Index" },
                new { id = @"[0-9]+" });

            // No controller default is given, so the bare URL Reports matches neither route.
            context.MapRoute(
                "Reports_default",
                "Reports/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
