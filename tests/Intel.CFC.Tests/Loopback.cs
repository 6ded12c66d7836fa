using System.Net;
using System.Net.Sockets;
using Intel.CFC.Protocol;

namespace Intel.CFC.Tests
{
    /// <summary>
    /// Two CFC_Users on the two ends of one loopback TCP connection: a participant and the hub.
    /// </summary>
    public static class Loopback
    {
        public static (CFC_User participant, CFC_User hub) Connect()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var client = new TcpClient();
            client.Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
            var accepted = listener.AcceptTcpClient();
            listener.Stop();
            return (new CFC_User { stream = client.GetStream() }, new CFC_User { stream = accepted.GetStream() });
        }
    }
}
