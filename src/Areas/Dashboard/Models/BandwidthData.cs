/*
 * Bandwidth page state: the shared PageData fields plus a SearchText string.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Models
{
    using LANDETRO.WebMonitor.UI.Models;
    using System;

    [Serializable]
    public class BandwidthData : PageData
    {
        public string SearchText { get; set; }
    }
}
