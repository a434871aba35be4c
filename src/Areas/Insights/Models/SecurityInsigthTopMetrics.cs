namespace LANDETRO.WebMonitor.UI.Areas.Insights.Models
{
    /// <summary>
    /// Model for Security Page 
    /// </summary>
    public class SecurityInsigthTopMetrics
    {
        /// <summary>
        /// Gets or sets the time period.
        /// Used in in boxes as (Selected time period - week) and avg as well
        /// </summary>
        /// <value>
        /// The time period.
        /// </value>
        public string TimePeriod { get; set; }

        /// <summary>
        /// Gets or sets the security statistics.
        /// </summary>
        /// <value>
        /// The security statistics.
        /// </value>
        public SecurityStatistics SecurityStatistics { get; set; }

        /// <summary>
        /// Gets or sets the blocked statistics.
        /// </summary>
        /// <value>
        /// The blocked statistics.
        /// </value>
        public BlockedStatistics BlockedStatistics { get; set; }
    }

    /// <summary>
    /// Model for Securiy box
    /// </summary>
    public class SecurityStatistics : InsightItem
    {
        /// <summary>
        /// Gets or sets the average.
        /// </summary>
        /// <value>
        /// The average.
        /// </value>
        public double Average { get; set; }

        /// <summary>
        /// Gets or sets the malicious count.
        /// </summary>
        /// <value>
        /// The malicious count.
        /// </value>
        public double Malicious { get; set; }

        /// <summary>
        /// Gets or sets the infected count.
        /// </summary>
        /// <value>
        /// The infected count.
        /// </value>
        public double Infected { get; set; }
    }

    /// <summary>
    /// Model for Blocked Box
    /// </summary>
    public class BlockedStatistics : InsightItem
    {
        /// <summary>
        /// Gets or sets the average.
        /// </summary>
        /// <value>
        /// The average.
        /// </value>
        public double Average { get; set; }

        /// <summary>
        /// Gets or sets the website.
        /// </summary>
        /// <value>
        /// The website.
        /// </value>
        public double Website { get; set; }

        /// <summary>
        /// Gets or sets the application.
        /// </summary>
        /// <value>
        /// The application.
        /// </value>
        public double Application { get; set; }
    }
}
