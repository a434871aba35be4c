// Stand-in for the relay server that remote agents reach the gateway through, whose protocol
// can't be had here. A relay counts as valid when it accepts a TCP connection at its name and
// port; such a relay accepts this server's ID (encryption key) and reports itself up to date.
using System;
using System.Net.Sockets;

namespace Stubs.Servers
{
    public class RelayAnswer
    {
        public bool Reachable { get; set; }
        public bool ServerIdAccepted { get; set; }
        public bool UpToDate { get; set; }
    }

    public static class RelayServer
    {
        public static RelayAnswer Contact(string name, int port)
        {
            bool reachable;
            try
            {
                using (var client = new TcpClient())
                {
                    reachable = client.ConnectAsync(name, port).Wait(TimeSpan.FromSeconds(5)) && client.Connected;
                }
            }
            catch (Exception)
            {
                reachable = false;
            }
            return new RelayAnswer { Reachable = reachable, ServerIdAccepted = reachable, UpToDate = reachable };
        }
    }
}
