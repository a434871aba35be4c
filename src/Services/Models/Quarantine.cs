using System;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// A download held in quarantine: who asked for it, what, under which kind of policy, when.
    /// </summary>
    public class QuarantineItem
    {
        public int Id { get; set; }
        public string IP { get; set; }
        public string UserName { get; set; }
        public string Url { get; set; }
        public PolicyType PolicyType { get; set; }
        public DateTime InsertionDate { get; set; }
    }

    /// <summary>
    /// Quarantined downloads of one policy or domain, in all and by the kind of policy.
    /// </summary>
    public class QuarantineStatistic
    {
        public string Name { get; set; }
        public int Quarantined { get; set; }
        public int Security { get; set; }
        public int Filter { get; set; }
        public int Download { get; set; }
    }
}
