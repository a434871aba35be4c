namespace LANDETRO.WebMonitor.UI.Areas.Insights.Models
{
    /// <summary>
    /// Model for BW Box items
    /// </summary>
    public abstract class InsightItem
    {
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public long Value { get; set; }

        /// <summary>
        /// Determines whether this instance has no data.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance has no data; otherwise, <c>false</c>.
        /// </returns>
        public bool IsEmpty()
        {
            // Only Value is tested. The Website, Application, Average and other fields of
            // subclasses do not affect emptiness.
            return Value == 0;
        }
    }

    /// <summary>
    /// Model for Bandwith box - Total view
    /// </summary>
    public class TotalBandwidth : InsightItem
    {
    }

    /// <summary>
    /// Model for Bandwith box - Average view
    /// </summary>
    public class Average : InsightItem
    {
    }

    /// <summary>
    /// Model for Bandwith box - Download view
    /// </summary>
    public class Download : InsightItem
    {
        /// <summary>
        /// Gets or sets the website.
        /// </summary>
        /// <value>
        /// The website.
        /// </value>
        public long Website { get; set; }

        /// <summary>
        /// Gets or sets the application.
        /// </summary>
        /// <value>
        /// The application.
        /// </value>
        public long Application { get; set; }
    }

    /// <summary>
    /// Model for Bandwith box - Upload view
    /// </summary>
    public class Upload : InsightItem
    {
        /// <summary>
        /// Gets or sets the website.
        /// </summary>
        /// <value>
        /// The website.
        /// </value>
        public long Website { get; set; }

        /// <summary>
        /// Gets or sets the application.
        /// </summary>
        /// <value>
        /// The application.
        /// </value>
        public long Application { get; set; }
    }
}
