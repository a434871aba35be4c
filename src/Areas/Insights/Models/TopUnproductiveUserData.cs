using System;
using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Areas.Insights.Models
{
    /// <summary>
    /// Model for most unproductive users - top users by category
    /// </summary>
    public class TopUnproductiveUserData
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
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public long Value { get; set; }

        /// <summary>
        /// Gets or sets the categorie ids, names and values.
        /// </summary>
        /// <value>
        /// The categories.
        /// </value>
        public IEnumerable<Tuple<long, string, long>> Categories { get; set; }
    }
}
