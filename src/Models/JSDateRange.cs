/*
 * A date range carried as strings, next to StartDateValue and EndDateValue held as DateTime.
 */
using System;
using LANDETRO.WebMonitor.UI.Helpers;

namespace LANDETRO.WebMonitor.UI.Models
{
    public class JSDateRange
    {
        public string DateRangeType { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }

        public DateTime StartDateValue { get; set; }
        public DateTime EndDateValue { get; set; }
    }
}
