/*
 * One agent row; LastRequest may be null, and Outdated is a stored flag that is not computed here
 * from Version or Build.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Models
{
    using System;

    public class AgentsGridLine
    {
        public string ID { get; set; }

        public int Build { get; set; }

        public string IP { get; set; }

        public DateTime? LastRequest { get; set; }

        public int Version { get; set; }

        public bool Outdated { get; set; }
    }
}
