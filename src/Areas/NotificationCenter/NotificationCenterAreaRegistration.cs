/*
 * Registers the "NotificationCenter" MVC area with a route of the form
 * NotificationCenter/{controller}/{action}/{id}. The action defaults to Index and the id is
 * optional. No default controller is set, so the URL must name one.
 */
namespace LANDETRO.WebMonitor.UI.Areas.NotificationCenter
{
    using System.Web.Mvc;

    public class NotificationCenterAreaRegistration : AreaRegistration
    {
        public override string AreaName
        {
            get
            {
                return "NotificationCenter";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context)
        {
            context.MapRoute(
                "NotificationCenter_default",
                "NotificationCenter/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
