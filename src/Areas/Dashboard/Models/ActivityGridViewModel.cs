/*
 * One row of an activity summary grid. Counts and IDs stay numeric, while surf time, percentage
 * and averages are held as preformatted strings, so any arithmetic on them must happen before the
 * row is filled.
 */
using System;

namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Models
{
    public class ActivityGridViewModel
    {
        public Int64 Index { get; set; }

        public String Name { get; set; }

        public Int64 ID { get; set; }

        public string SurfTime { get; set; }

        public Int64 WebRequests { get; set; }

        public Int32 Filtered { get; set; }

        public string FilteredPercentage { get; set; }

        public int EntityCount { get; set; }
       
        public String AverageTime { get; set; }

        public string WebRequestsAverage { get; set; }
    }
}
