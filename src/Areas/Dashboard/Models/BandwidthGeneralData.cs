/*
 * Pairs bandwidth page state with an untyped Data payload of any shape.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Models
{
    public class BandwidthGeneralData
    {
        public BandwidthData BandwidthData { get; set; }

        public object Data { get; set; }
    }
}
