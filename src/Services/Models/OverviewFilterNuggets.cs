using System;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// Service-side counterpart of Areas.Dashboard.Models.FilterNuggets, mapped by AutoMapper (see MvcApplication.InitMapper).
    /// </summary>
    public class OverviewFilterNuggets
    {
        public Int64 BlocksCount { get; set; }
        public Int64 WarningsCount { get; set; }
        public Int64 QuarantinedCount { get; set; }
        public bool IsWebFilteringActive { get; set; }
    }
}
