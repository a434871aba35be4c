/*
 * View model holding the current, total and peak web session counts and the time the peak
 * occurred.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Home.Models
{
    using System;
    public class MonitorStatus
    {
        public long CurrentWebSessions { get; set; }
        public long TotalWebSessions { get; set; }
        public long PeakWebSessions { get; set; }
        public DateTime PeakWebSessionsTimeStamp { get; set; }
    }
}
