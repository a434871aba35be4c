using System;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// Service-side counterpart of Areas.Dashboard.Models.AlertLog, mapped by AutoMapper (see MvcApplication.InitMapper).
    /// </summary>
    public class AlertLog
    {
        public string Name { get; set; }
        public string User { get; set; }
        public string Message { get; set; }
        public DateTime Time { get; set; }
        public bool IsSecurity { get; set; }
        public bool IsMonitoring { get; set; }
    }
}
