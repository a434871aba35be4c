/*
 * Real-time traffic page state: PageData fields plus a SearchText string.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Models
{
    using LANDETRO.WebMonitor.UI.Models;
    using System;

    [Serializable]
    public class RealTimeTrafficData : PageData
    {
        public string SearchText { get; set; }
    }
}
