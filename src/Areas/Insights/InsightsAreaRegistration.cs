/*
 * Registers the Insights area route, so a URL such as Insights/Foo resolves to FooController's
 * Index action with the id segment optional.
 */
using System.Web.Mvc;

namespace LANDETRO.WebMonitor.UI.Areas.Insights
{
    /// <summary>
    /// Insights area registration for routes
    /// </summary>
    public class InsightsAreaRegistration : AreaRegistration
    {
        public override string AreaName
        {
            get
            {
                // This name ties the controllers in this area to the route registered below.
                return "Insights";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context)
        {
            context.MapRoute(
                "Insights_default",
                "Insights/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
