/*
 * Agents page state: the shared PageData fields, search text, and optional agent version and
 * last-request values.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Models
{
    using LANDETRO.WebMonitor.UI.Models;
    using System;

    [Serializable]
    public class AgentsData : PageData
    {
        public string SearchText { get; set; }

        public int? AgentVersion { get; set; }

        public DateTime? LastRequest { get; set; }
    }
}
