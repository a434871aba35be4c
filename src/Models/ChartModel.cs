/*
 * Settings for one chart: title, data as one string, size and an on/off flag.
 */
namespace LANDETRO.WebMonitor.UI.Models
{
    public class ChartModel
    {
        public string Title { get; set; }
        public string Data { get; set; }
        public int Size { get; set; }
        public bool Enabled { get; set; }
    }
}
