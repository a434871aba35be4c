using LANDETRO.WebMonitor.UI.Models;

namespace LANDETRO.WebMonitor.UI.Areas.Insights.Models
{
    /// <summary>
    /// Series of data needed in the insights support service
    /// </summary>
    public class InsightData
    {

        /// <summary>
        /// Gets or sets the time scale.
        /// </summary>
        /// <value>
        /// The time scale.
        /// </value>
        public InsightTimeScale TimeScale { get; set; }
    }
}
