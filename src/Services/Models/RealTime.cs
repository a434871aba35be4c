namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// A connection through the gateway, open (IsActive) or lately closed: what it is for and who
    /// made it, the bytes it moved, and the id and password that terminate it.
    /// </summary>
    public class ConnectionData
    {
        public bool IsActive { get; set; }
        public string Category { get; set; }
        public string Domain { get; set; }
        public string Site { get; set; }
        public string User { get; set; }
        /// <summary>The user and address as "user(ip)", or the address alone for an unknown user.</summary>
        public string IPUser { get; set; }
        public string IP { get; set; }
        public string URL { get; set; }
        public ulong BytesReceived { get; set; }
        public ulong BytesSent { get; set; }
        public uint KillID { get; set; }
        public uint KillPass { get; set; }
        public string Status { get; set; }
    }

    /// <summary>
    /// A connection as the real-time page lists it and posts it back to be terminated.
    /// </summary>
    public class RealTimeConnection
    {
        public uint ID { get; set; }
        public uint KillPass { get; set; }
        public long Downloaded { get; set; }
        public long Uploaded { get; set; }
        public string IP { get; set; }
        public string URL { get; set; }
        public string User { get; set; }
        public string IPUser { get; set; }
        public string RequestStatus { get; set; }
    }

    /// <summary>
    /// Connections that share a category, domain, site or user: how many, and their bytes.
    /// </summary>
    public class RealTimeEntity
    {
        public string Name { get; set; }
        public long Bandwidth { get; set; }
        public int Requests { get; set; }
    }

    /// <summary>
    /// Names the live connections must have (null or empty: any).
    /// </summary>
    public class RealTimeFilter
    {
        public string Category { get; set; }
        public string Domain { get; set; }
        public string Site { get; set; }
        public string User { get; set; }
    }
}
