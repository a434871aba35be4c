/*
 * Registers the Home area with a single route, Home/{controller}/{action}/{id}. It defaults to
 * HomeController.Index with an optional id, so plain "Home/" reaches Index.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Home
{
    using System.Web.Mvc;

    public class HomeAreaRegistration : AreaRegistration
    {
        public override string AreaName => "Home";

        public override void RegisterArea(AreaRegistrationContext context)
        {
            context.MapRoute(
                "Home_default",
                "Home/{controller}/{action}/{id}",
                new { controller = "Home", action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
