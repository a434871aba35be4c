using System;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// Service-side counterpart of Areas.Dashboard.Models.SecurityNuggets, mapped by AutoMapper (see MvcApplication.InitMapper).
    /// </summary>
    public class OverviewSecurityNuggets
    {
        public Int64 MaliciousWebsitesBlocked { get; set; }
        public Int64 PhishingWebsitesBlocked { get; set; }
        public Int64 InfectedFilesDetected { get; set; }
        public bool IsWebSecurityActive { get; set; }
    }
}
