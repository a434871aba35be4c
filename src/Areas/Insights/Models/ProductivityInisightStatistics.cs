using LANDETRO.WebMonitor.UI.Models;

namespace LANDETRO.WebMonitor.UI.Areas.Insights.Models
{

    /// <summary>
    /// Global model for productivity Insights Page
    /// </summary>
    public class ProductivityInisightStatistics
    {
        /// <summary>
        /// Gets or sets the selected time period.
        /// </summary>
        /// <value>
        /// The time period.
        /// </value>
        public InsightTimeScale TimePeriod { get; set; }

        /// <summary>
        /// Gets or sets the hits statistics. 
        /// </summary>
        /// <value>
        /// Popup calculates it as  (Declared  - Website)/Days + Website
        /// </value>
        public HitsStatistics HitsStatistics { get; set; }

        /// <summary>
        /// Gets or sets the surf time statistics.
        /// </summary>
        /// <value>
        /// Popup calculates it as  (Declared - Website)/Days + Website
        /// </value>
        public SurfTimeStatistics SurfTimeStatistics { get; set; }
    }
}
