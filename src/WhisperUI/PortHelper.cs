/*
 * Finds a free loopback TCP port by binding to port 0 so the OS picks one, reading that port, then
 * releasing it.
 */
using System.Net;
using System.Net.Sockets;

namespace WhisperUI
{
    public static class PortHelper
    {
        public static int GetTCPPortAvailable()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
