/*
 * Waits for another device to hand over a settings file. It always listens over BLE, and on
 * Android it also listens over UDP. While the page is visible it advertises the device model name.
 * A received payload arrives either as one UDP datagram or as a BLE length header followed by
 * chunks. It is treated as gzip data: written beside the pass-on-control path, extracted, and
 * handed to PassOnControlTaker, which asks the user to confirm. Listening starts one second after
 * the page appears and stops when it disappears; a generation counter cancels a start that is
 * still pending.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.Devices;

namespace JaldaLin
{
    public class PassControlTakerPage : SelmerelPage
    {
        private const string TAG = "PassControlLogging/PassControlTakerPage";

        /// <summary>
        /// The model name is used both in the page title and as the name advertised on each
        /// transport.
        /// </summary>
        private readonly string _name = DeviceInfo.Model;
        private readonly IPeerAdvertiser _udpAdvertiser;
        private readonly IPeerConfigReceiver _udpReceiver;
        private readonly IPeerAdvertiser _bleAdvertiser;
        private readonly IPeerConfigReceiver _bleReceiver;
        private readonly SelmerelLabel _status;
        /// <summary>
        /// Holds the BLE chunks of the current transfer and is replaced when each new transfer
        /// starts.
        /// </summary>
        private List<byte[]> _buffer ;
        /// <summary>
        /// Handle from the native service, held only on Android between appearing and disappearing
        /// so the same handle can be released.
        /// </summary>
        private object _multicastLock;
        private readonly INativeService _nativeService;
        /// <summary>
        /// Expected byte count of the BLE transfer in progress; zero means the next BLE packet is
        /// read as a length header.
        /// </summary>
        private int _length;
        /// <summary>
        /// Incremented on every appear and disappear, so a delayed start can tell that it has been
        /// superseded.
        /// </summary>
        private int _appearGeneration;

        public PassControlTakerPage()
        {
            Title = "Take Control " + _name;
            _buffer = new List<byte[]>();
            _nativeService = SelmerelContainer.Current.Resolve<INativeService>();
            _udpAdvertiser = new UdpPeerSender(_name, 40001);
            _udpReceiver = new UdpPeerReceiver(40001);
            _udpReceiver.ConfigReceived += UdpReceiverOnConfigReceivedHandler;
            // One BLE server instance fills both roles, so both BLE fields refer to the same
            // object.
            var ble = new BlePeerServer(_name);
            _bleAdvertiser = ble;
            _bleReceiver = ble;
            _bleReceiver.ConfigReceived += BleReceiverOnConfigReceived;
            _status = new SelmerelLabel { Text = "Ready to take" };
            SetContent(_status);
        }

        /// <summary>
        /// Writes the payload to "&lt;path&gt;.gz", decompresses it into path, logs the SHA-1 of
        /// both files, then hands path to the confirmation flow. Because the method is async void,
        /// any failure only reaches the catch below and is logged.
        /// </summary>
        private static async void TakeControl(byte[] bytes)
        {
            Logger.Info(TAG, "");
            try
            {
                var path = SelmerelFileTools.GetPassOnControlPath(false);
                var zippedPath = path + ".gz";
                System.IO.File.WriteAllBytes(zippedPath, bytes);
                ZipHelper.ExtractFile(zippedPath, path);
                var sourceHash = GetFileHash(path);
                var zipHash = GetFileHash(zippedPath);
                Logger.Info(TAG, $"\nsource hash: {sourceHash}\nzip hash: {zipHash}");
                await PassOnControlTaker.TryTakeControl(path);
            }
            catch (Exception e)
            {
                Logger.Error(TAG, e);
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            Logger.Info(TAG, "");
            // If OnDisappearing runs during the delay, the counter moves on and this call returns
            // without starting anything. Example: appear sets 1, disappear sets 2, and after 1000
            // ms 1 != 2, so nothing starts.
            var generation = ++_appearGeneration;
            await Task.Delay(1000);
            if (generation != _appearGeneration) return;
            _bleAdvertiser.Start();
            // UDP and the multicast lock apply only on Android; other platforms run BLE alone.
            if (!SystemInfo.Current.IsAndroid) return;
            // The lock is taken before the UDP sockets start, so Android delivers broadcast
            // traffic to them.
            _multicastLock = _nativeService.MulticastAcquire();
            _udpAdvertiser.Start();
            _udpReceiver.Start();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Invalidates any OnAppearing call still waiting in its delay.
            _appearGeneration++;
            Logger.Info(TAG, "");
            _bleAdvertiser.Stop();
            if (!SystemInfo.Current.IsAndroid) return;
            _udpAdvertiser.Stop();
            _udpReceiver.Stop();
            // Released only after the UDP sockets stop, then cleared.
            _nativeService.MulticastRelease(_multicastLock);
            _multicastLock = null;
        }

        private void BleReceiverOnConfigReceived(byte[] bytes)
        {
            Logger.Info(TAG, "");
            var status = string.Empty;
            // First packet of a transfer: its first four bytes are an Int32 total length, and
            // advertising stops while the chunks arrive.
            if (_length == 0)
            {
                _length = BitConverter.ToInt32(bytes, 0);
                status = $"Receiving started, length: {_length}";
                _buffer = new List<byte[]>();
                _bleAdvertiser.Stop();
            }
            else
            {
                // Progress is estimated at 20 bytes per chunk, and chunks that arrive after the
                // estimate reaches _length are dropped. Example: with length 45, chunks 1, 2 and 3
                // raise the estimate to 20, 40 and 60.
                if (_buffer.Count * 20 < _length)
                {
                    status = $"received: {_buffer.Count * 20} of {_length}";
                    _buffer.Add(bytes);
                }
            }

            // For a positive length the header packet alone never completes, because the buffer is
            // still empty then. Completion resets _length so the next packet is read as a new
            // header, and TakeControl is queued on the main thread.
            if (_buffer.Count * 20 >= _length)
            {
                var received = CombineArrays(_buffer);
                status = $"Receiving completed: {_buffer.Count * 20} of {received.Length}";
                _length = 0;
                MainThread.BeginInvokeOnMainThread(() => { TakeControl(received); });
            }

            Logger.Info(TAG, status);
            MainThread.BeginInvokeOnMainThread(() => { _status.Text = status; });
        }

        /// <summary>
        /// A UDP payload arrives whole in one datagram, so it goes straight to TakeControl.
        /// </summary>
        private static void UdpReceiverOnConfigReceivedHandler(byte[] bytes)
        {
            Logger.Info(TAG, "");
            MainThread.BeginInvokeOnMainThread(() => { TakeControl(bytes); });
        }

        /// <summary>
        /// Concatenates the chunks in order; the result size is the sum of their real lengths, not
        /// the 20-byte estimate.
        /// </summary>
        private static byte[] CombineArrays(List<byte[]> arrays)
        {
            var z = new byte[arrays.Sum(a => a.Length)];
            var offset = 0;
            foreach (var array in arrays)
            {
                System.Buffer.BlockCopy(array, 0, z, offset, array.Length);
                offset += array.Length;
            }

            return z;
        }

        /// <summary>
        /// Base64 SHA-1 of the whole file, which is read fully into memory; the result is only
        /// logged.
        /// </summary>
        private static string GetFileHash(string path)
        {
            using var cryptoProvider = new System.Security.Cryptography.SHA1Managed();
            var fileBytes = System.IO.File.ReadAllBytes(path);
            return Convert.ToBase64String(cryptoProvider.ComputeHash(fileBytes));
        }
    }
}
