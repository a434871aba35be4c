using System;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// A remote filtering agent as it last reported itself.
    /// </summary>
    public class AgentInfo
    {
        public string ID { get; set; }
        public string IP { get; set; }
        public int Build { get; set; }
        public DateTime? LastRequest { get; set; }
        public int Version { get; set; }
        public bool Outdated { get; set; }
    }
}
