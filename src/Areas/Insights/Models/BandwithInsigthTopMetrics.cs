using LANDETRO.WebMonitor.UI.Models;

namespace LANDETRO.WebMonitor.UI.Areas.Insights.Models
{
    /// <summary>
    /// Global Model  for bandwidth insights Page
    /// </summary>
    public class BandwithInsigthTopMetrics
    {
        /// <summary>
        /// Gets or sets the selected time period.
        /// </summary>
        /// <value>
        /// The time period.
        /// </value>
        public string TimePeriod { get; set; }

        /// <summary>
        /// Gets or sets the measure unit.
        /// </summary>
        /// <value>
        /// The measure unit.
        /// </value>
        public BandwidthMeasureUnit MeasureUnit { get; set; }

        /// <summary>
        /// Gets or sets the average.
        /// </summary>
        /// <value>
        /// The average.
        /// </value>
        public Average Average { get; set; }

        /// <summary>
        /// Gets or sets the total bandwidth.
        /// </summary>
        /// <value>
        /// The total is the sum of Upload and Download
        /// </value>
        public TotalBandwidth TotalBandwidth { get; set; }

        /// <summary>
        /// Gets or sets the download.
        /// </summary>
        /// <value>
        /// The download is the sumom of Website, Applications and Other levels on databse layer
        /// So we need to asign the properties as needed to pop up the information to the UI.
        /// In the account name formatting of that names would be followed
        /// </value>
        public Download Download { get; set; }

        /// <summary>
        /// Gets or sets the upload.
        /// </summary>
        /// <value>
        /// The upload is the sumom of Website, Applications and Other levels on databse layer
        /// </value>
        /// So we need to asign the properties as needed to pop up the information to the UI.
        public Upload Upload { get; set; }

        /// <summary>
        /// Determines whether this instance has no data.
        /// Our intention here is to check if the insightsPage have some data
        /// based on the total bandwidth propery, null checks will be performed in the view
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance has no data; otherwise, <c>false</c>.
        /// </returns>
        public bool IsEmpty()
        {
            // Only the total is checked, so a page with download or upload values but a zero total
            // still counts as empty. TotalBandwidth must be set before calling, or this throws
            // NullReferenceException.
            return TotalBandwidth.Value == 0;
        }
    }
}
