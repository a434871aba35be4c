/*
 * A UI date range that converts to the services layer's DateRange; the conversion copies only
 * StartDate and EndDate and drops DateRangeType.
 */
using System;
using LANDETRO.WebMonitor.UI.Helpers;

namespace LANDETRO.WebMonitor.UI.Models
{
    public class DateRange
    {
        public DateRangeType DateRangeType { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }

        public Services.Models.DateRange ToServicesDateRange()
        {
            var result = new Services.Models.DateRange()
            {
                StartDate = StartDate,
                EndDate = EndDate
            };

            return result;
        }
    }
}
