using System;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// A period of time, from StartDate to EndDate.
    /// </summary>
    public class DateRange
    {
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }

        /// <summary>
        /// The length of the period.
        /// </summary>
        public TimeSpan TimeSpan
        {
            get { return EndDate - StartDate; }
        }
    }
}
