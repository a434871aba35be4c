// Stand-in for the gateway engine's update service, which can't be had here: the engine
// downloads and applies the updates of its scanning engines and of the product. This stand-in
// records each request to start or cancel an engine's update and its time, and reports the last
// one as that engine's update status. Nothing is downloaded.
using System;
using System.Collections.Generic;

namespace Stubs.Servers
{
    public class EngineUpdateRequest
    {
        /// <summary>"Started" or "Cancelled".</summary>
        public string State { get; set; }
        public DateTime RequestedAt { get; set; }
    }

    public static class EngineUpdates
    {
        private static readonly Dictionary<string, EngineUpdateRequest> requests = new Dictionary<string, EngineUpdateRequest>();

        public static void Start(string engine)
        {
            Record(engine, "Started");
        }

        public static void Cancel(string engine)
        {
            Record(engine, "Cancelled");
        }

        /// <summary>The engine's last request, or null when none was made.</summary>
        public static EngineUpdateRequest Status(string engine)
        {
            lock (requests)
            {
                EngineUpdateRequest request;
                return requests.TryGetValue(engine, out request) ? request : null;
            }
        }

        private static void Record(string engine, string state)
        {
            lock (requests)
            {
                requests[engine] = new EngineUpdateRequest { State = state, RequestedAt = DateTime.Now };
            }
        }
    }
}
