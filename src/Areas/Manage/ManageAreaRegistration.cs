/*
 * Registers the Manage area route: URLs of the form Manage/{controller}/{action}/{id}, with action
 * defaulting to Index and id optional, so Manage/Tools reaches ToolsController.Index; the
 * controller segment has no default.
 */
using System.Web.Mvc;

namespace LANDETRO.WebMonitor.UI.Areas.Manage
{
    public class ManageAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "Manage";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            context.MapRoute(
                "Manage_default",
                "Manage/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
