using System;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// Service-side counterpart of Areas.Dashboard.Models.MonitorNuggets, mapped by AutoMapper (see MvcApplication.InitMapper).
    /// </summary>
    public class OverviewMonitorNuggets
    {
        public Int64 WebrequestsMonitored { get; set; }
        public Int64 WebsitesVisited { get; set; }
        public Int64 UsersMonitored { get; set; }
        public int SurfTime { get; set; }
    }
}
