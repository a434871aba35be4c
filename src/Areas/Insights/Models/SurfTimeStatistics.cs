namespace LANDETRO.WebMonitor.UI.Areas.Insights.Models
{
    /// <summary>
    /// Model for Surf Time in Productivity Insights Page
    /// </summary>
    public class SurfTimeStatistics : InsightItem
    {
        /// <summary>
        /// Gets or sets the average Surf time.
        /// </summary>
        /// <value>
        /// The average.
        /// </value>
        public double Average { get; set; }

        /// <summary>
        /// Gets or sets the surf time spent in browsing.
        /// </summary>
        /// <value>
        /// The website.
        /// </value>
        public double Website { get; set; }

        /// <summary>
        /// Gets or sets the surf time spent in applications.
        /// </summary>
        /// <value>
        /// The application.
        /// </value>
        public double Application { get; set; }
    }
}
