/*
 * Listens on a UDP port in a background loop and sorts each datagram. JSON announcements from
 * other devices become Peer discoveries; anything that fails to parse or to build a peer is raised
 * as raw config bytes. Start opens the socket and starts the loop once. Stop closes the socket and
 * cancels the loop, after which Start can open a new one.
 */
using System;
using System.Diagnostics;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace JaldaLin
{
    public class UdpPeerReceiver : IPeerScanner, IPeerConfigReceiver
    {
        private const string TAG = "PassControlLogging/UdpPeerReceiver";
        private readonly int _port;
        private UdpClient _client;
        private CancellationTokenSource _cts;

        public UdpPeerReceiver(int port)
        {
            _port = port;
        }

        public void Start()
        {
            Logger.Info(TAG, "");
            // A second Start without a Stop in between is refused.
            if (_client != null)
            {
                Debugger.Break();
                return;
            }

            try
            {
                _client = new UdpClient(_port);
                _cts = new CancellationTokenSource();
                var token = _cts.Token;
                // The loop runs until cancellation, and each pass awaits one datagram.
                Task.Run(async () =>
                {
                    while (!token.IsCancellationRequested)
                    {
                        await ReceivedHandler();
                    }
                }, token);
            }
            catch (Exception e)
            {
                Logger.Error(TAG, e);
            }
        }

        public void Stop()
        {
            Logger.Info(TAG, "");
            // Closing the client ends a pending ReceiveAsync, which surfaces as an
            // ObjectDisposedException that the handler ignores.
            _client?.Close();
            _client = null;
            _cts?.Cancel();
            _cts = null;
        }

        private async Task ReceivedHandler()
        {
            Logger.Info(TAG, "");
            // After Stop the field is null, so a pass that is still running returns at once.
            if (_client == null)
            {
                return;
            }

            try
            {
                var result = await _client.ReceiveAsync();
                var msg = Encoding.UTF8.GetString(result.Buffer);
                try
                {
                    var broadcast = JsonConvert.DeserializeObject<UdpBroadcast>(msg);
                    // A null result, such as for the payload "null", throws here and is therefore
                    // treated as config too.
                    var peer = new Peer { Name = broadcast.Name, NetworkAddress = broadcast.Address };
                    // Own broadcasts are recognized by comparing the announced address with this
                    // device's current address.
                    var address = SelmerelContainer.Current.Resolve<INativeService>().GetDeviceInternetAddress();
                    if (address == peer.NetworkAddress)
                    {
                        // my own broadcast is received so ignore it
                        return;
                    }

                    Discovered?.Invoke(peer);
                }
                catch
                {
                    // Any failure while parsing or building the peer, including a gzip payload,
                    // sends the raw bytes to ConfigReceived; an exception thrown by a Discovered
                    // handler also ends up here.
                    ConfigReceived?.Invoke(result.Buffer);
                }
            }
            catch (ObjectDisposedException)
            {
            }
            catch (Exception e)
            {
                Logger.Error(TAG, e);
                Debugger.Break();
            }
        }

        public event Action<Peer> Discovered;

        public event Action<byte[]> ConfigReceived;
        
        public event Action<bool> StateChanged;
    }
}
