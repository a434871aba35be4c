/*
 * Base for home-page overview models, sharing one visibility flag; OverviewStatus holds license
 * visibility.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Home.Models
{
    public abstract class Overview
    {
        public bool IsVisible { get; set; }
    }

    public class OverviewStatus
    {
        public bool IsLicenseVisible { get; set; }
    }
}
