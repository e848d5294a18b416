/*
 * Announces this device on the network by broadcasting a JSON UdpBroadcast with its name and
 * address once a second. It sends to the address stored in the pass_control_broadcast_address
 * preference, on the given port. Start does nothing if the timer is already running, and Stop
 * halts it.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace JaldaLin
{
    public class UdpPeerSender : IPeerAdvertiser
    {
        private const string TAG = "PassControlLogging/UdpPeerSender";
        private readonly string _name;
        private readonly int _port;
        private readonly string _ip;
        private Timer _timer;

        public UdpPeerSender(string name, int port)
        {
            _port = port;
            _name = name;
            // The address is read once, at construction, and every broadcast carries that value.
            _ip = SelmerelContainer.Current.Resolve<INativeService>().GetDeviceInternetAddress();
        }

        public void Start()
        {
            Logger.Info(TAG, "");
            if (_timer != null) return;
            // A due time of 0 sends the first announcement at once, then one every 1000 ms on a
            // thread-pool thread.
            _timer = new Timer(TimerHandler, 0, 0, 1000);
        }

        public void Stop()
        {
            Logger.Info(TAG, "");
            // Passing -1 for both values disables further callbacks; the reference is then dropped
            // so Start can create a new timer.
            _timer?.Change(-1, -1);
            _timer = null;
        }

        private void TimerHandler(object state = null)
        {
            Logger.Info(TAG, "");
            var broadcast = new UdpBroadcast { Name = _name, Address = _ip };
            Broadcast(broadcast);
        }

        private void Broadcast<T>(T broadcast)
        {
            Logger.Info(TAG, "");
            try
            {
                // The preference must hold an IP literal; a parse or send error is swallowed after
                // a debugger break, and the next tick tries again.
                var ep = IPAddress.Parse(SelmerelPref.pass_control_broadcast_address);
                var msg = JsonConvert.SerializeObject(broadcast);
                var bMsg = Encoding.UTF8.GetBytes(msg);
                // Each tick creates a new client and disposes it after sending; EnableBroadcast is
                // needed to send to a broadcast address.
                using var client = new UdpClient();
                client.EnableBroadcast = true;
                var remoteEp = new IPEndPoint(ep, _port);
                client.Send(bMsg, bMsg.Length, remoteEp);
            }
            catch (Exception)
            {
                Debugger.Break();
            }
        }
    }
}
