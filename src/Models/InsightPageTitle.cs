/*
 * Holds a page title together with the insight type and time scale it belongs to.
 */
namespace LANDETRO.WebMonitor.UI.Models
{
    public class InsightPageTitle
    {
        public string Title { get; set; }

        public InsightType InsighType { get; set; }
        public InsightTimeScale TimeScale { get; set; }
    }
}
