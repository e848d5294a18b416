/*
 * Sends a whole settings payload to one IPv4 address as a single UDP datagram on the configured
 * port, and logs failures instead of throwing them.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace JaldaLin
{
    public class UdpConfigSender : IPeerConfigSender
    {
        private const string TAG = "PassControlLogging/UdpConfigSender";
        private readonly int _port;

        public UdpConfigSender(int port)
        {
            _port = port;
        }

        public async Task Send(string address, byte[] bytes)
        {
            Logger.Info(TAG, "");
            try
            {
                // address must be an IP literal; parsing and send errors are caught and logged.
                var endPoint = new IPEndPoint(IPAddress.Parse(address), _port);
                // There is no chunking, so the payload must fit in one datagram; the socket is
                // disposed after the send.
                using var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                Logger.Info(TAG, $"Socket connected to {endPoint}");
                var sent = socket.SendTo(bytes, endPoint);
                Logger.Info(TAG, $"Sent {sent} of {bytes.Length}");
            }
            catch (Exception e)
            {
                Logger.Error(TAG, e);
            }
        }
    }
}
