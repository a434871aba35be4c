using System;

namespace LANDETRO.WebMonitor.UI.Areas.Insights.Models
{
    /// <summary>
    /// View model for most productive users in the productivity insights page
    /// </summary>
    public class TopUserData
    {

        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        /// <value>
        /// The ID.
        /// </value>
        public long ID { get; set; }

        /// <summary>
        /// Gets or sets the name of the user.
        /// </summary>
        /// <value>
        /// The name of the user.
        /// </value>
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets the activity bandwith and surftime.
        /// </summary>
        /// <value>
        /// The values.
        /// </value>
        public Tuple<long, long, long> Values { get; set; }
    }
}
