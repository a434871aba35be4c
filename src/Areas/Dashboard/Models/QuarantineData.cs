/*
 * Quarantine page state: the shared PageData fields plus one SearchText string.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Models
{
    using LANDETRO.WebMonitor.UI.Areas.Dashboard.Models;
    using LANDETRO.WebMonitor.UI.Models;
    using System;

    [Serializable]
    public class QuarantineData : PageData
    {
        public string SearchText { get; set; }
    }
}
