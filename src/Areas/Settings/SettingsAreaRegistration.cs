using System.Web.Mvc;
using Resources;

namespace LANDETRO.WebMonitor.UI.Areas.Settings
{
    public class SettingsAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "Settings";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            // Every settings URL maps here; a bare "Settings/" goes to the settings main page,
            // Settings/Index, and the route name must stay unique among all registered routes.
            context.MapRoute(
                    "Settings_default",
                    "Settings/{controller}/{action}/{id}",
                    new { controller = "Settings", action = "Index", id = UrlParameter.Optional }
                );
        }
    }
}
