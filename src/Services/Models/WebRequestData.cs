using System;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// One logged web request as the event logs show it.
    /// </summary>
    public class WebRequestData
    {
        public string URL { get; set; }
        public DateTime Timestamp { get; set; }
        public NamedEntity User { get; set; }
        public NamedEntity Ip { get; set; }
        public NamedEntity Policy { get; set; }
        public RequestAction Action { get; set; }
        public PolicyType Type { get; set; }
        public int ReputationIndex { get; set; }
        public long BytesDownloaded { get; set; }
        public long BytesUploaded { get; set; }
        public BasicPolicyType BasicPolicyType { get; set; }

        /// <summary>
        /// The secured-activity log: the application (Id 0 for website traffic) and its category,
        /// the client machine, what the engine noted, and the application's or the site's name.
        /// </summary>
        public NamedEntity Aplication { get; set; }
        public NamedEntity AppCategory { get; set; }
        public NamedEntity MachineName { get; set; }
        public string Metadata { get; set; }
        public string WebsiteOrApplicationName { get; set; }
    }

    /// <summary>
    /// Something the log names (user, address, policy); Name is null when the request has none.
    /// </summary>
    public class NamedEntity
    {
        public string Name { get; set; }
        public long Id { get; set; }
    }

    /// <summary>
    /// What the gateway did with a request (WebRequests.Action); the names are resource keys.
    /// </summary>
    public enum RequestAction
    {
        Allowed = 1,
        Blocked = 2,
        Limited = 4,
        Warned = 8,
        WarnedAndContinue = 16
    }
}
