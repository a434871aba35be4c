using System;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// Which requests a dashboard log lists.
    /// </summary>
    public enum PageType
    {
        All,
        ReportUsers
    }

    /// <summary>
    /// One logged web request as the dashboard logs show it.
    /// </summary>
    public class WebRequestData
    {
        public string URL { get; set; }
        public DateTime Timestamp { get; set; }
        public NamedEntity User { get; set; }
        public NamedEntity Ip { get; set; }
        public long BytesDownloaded { get; set; }
        public long BytesUploaded { get; set; }
        public int ReputationIndex { get; set; }
        public BasicPolicyType BasicPolicyType { get; set; }
    }

    /// <summary>
    /// Something a logged request names (its user, its client address).
    /// </summary>
    public class NamedEntity
    {
        public string Name { get; set; }
    }
}
