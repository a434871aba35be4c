/*
 * Unsigned 64-bit byte counts received and sent, plus a signed count of active connections.
 */
using System;

namespace LANDETRO.WebMonitor.UI.Areas.Dashboard.Models
{
    public class ConnectionsStatistics
    {
        public UInt64 BytesReceived { get; set; }

        public UInt64 BytesSent { get; set; }

        public Int32 ActiveConnectionsCount { get; set; }
    }
}
