namespace LANDETRO.WebMonitor.UI.Areas.Insights.Models
{
    /// <summary>
    /// Model for the hits popup
    /// </summary>
    public class HitsStatistics : InsightItem
    {
        /// <summary>
        /// Gets or sets the average hits per day.
        /// </summary>
        /// <value>
        /// The average.
        /// </value>
        public double Average { get; set; }

        /// <summary>
        /// Gets or sets the browser activity hits.
        /// </summary>
        /// <value>
        /// The website.
        /// </value>
        public double Website { get; set; }

        /// <summary>
        /// Gets or sets the application activity hits.
        /// </summary>
        /// <value>
        /// The application.
        /// </value>
        public double Application { get; set; }
    }
}
