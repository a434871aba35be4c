/*
 * Security page types. They comprise page state with search text, and an event log line with the
 * request in full and without its query string. There is also a grid request carrying page state,
 * a column name and an optional top-ID list, and a grid row with breach and per-threat counts.
 */
using LANDETRO.WebMonitor.UI.Models;
using System;
using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Models
{
    [Serializable]
    public class SecurityData : PageData
    {
        public string SearchText { get; set; }
    }

    public class SecurityEventLogViewModel
    {
        public Int32 Index { get; set; }

        public string WebRequest { get; set; }

        /// <summary>
        /// This is set separately from WebRequest, and nothing here derives one from the other.
        /// </summary>
        public string WebRequestWithoutQueryString { get; set; }

        public string Time { get; set; }

        public string User { get; set; }

        public string IP { get; set; }

        public int ReputationIndex { get; set; }

        public string BasicType { get; set; }
    }

    public class SecurityGridData 
    {
        public SecurityData SecurityData { get; set; }

        public string ColumnName { get; set; }

        /// <summary>
        /// List that is used when user has done 2 searchee, viruses and then file types
        /// </summary> 
        public IEnumerable<Int64> TopIDList { get; set; }
    }

    public class SecurityGridViewModel
    {
        public Int64 Index { get; set; }

        public string Name { get; set; }

        public Int64 ID { get; set; }

        /// <summary>
        /// Breached is Int64, while the per-threat counts below are Int32.
        /// </summary>
        public Int64 Breached { get; set; }

        /// <summary>
        /// The percentage is held as text, so any rounding or formatting happens before the row is
        /// built.
        /// </summary>
        public string BreachedPercentage { get; set; }

        public Int32 Infected { get; set; }

        public Int32 Malicious { get; set; }

        public Int32 Phishing { get; set; }

        public Int32 Users { get; set; }
    }
}
