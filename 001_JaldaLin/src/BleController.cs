/*
 * Drives a BLE peripheral as a controller in one of two modes, picked by whether the context
 * carries a send characteristic id (bridge mode) or not. Connect runs a fixed sequence: connect,
 * request MTU (bridge only), discover services, read status and enable receive (bridge only), then
 * ping until the device answers. Each step has a timeout and is turned into a ControllerException
 * on failure. Outgoing requests go through a send queue to SendFromQueue, while incoming
 * notifications are decoded to strings, queued, and fed to a receive buffer whose Received event
 * passes responses to OnResponse. Open starts both queues before the peripheral opens, and Close
 * stops them after it closes.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace JaldaLin
{
    public class BleController : ControllerBluetooth
    {
        private const string TAG = "Connection/BleController";

        private readonly IBlePeripheral _peripheral;
        private readonly CommandReceiveBuffer _buffer;

        private readonly StringProcessingQueue<byte[]> _sendQueue;
        private readonly StringProcessingQueue<string> _responseQueue;

        /// <summary>
        /// True when the context names a send characteristic. It turns on binary telegram decoding,
        /// MTU negotiation, the status read, the pairing probe and unchunked writes.
        /// </summary>
        private readonly bool _bridge;

        /// <summary>
        /// Set by the peripheral's Disconnected2 event and cleared at the start of each Connect.
        /// TryReceive stops polling as soon as it is set.
        /// </summary>
        private bool _disconnected2;

        public BleController(BleContext context)
        {
            Logger.Info(TAG);

            _bridge = (context.SendCharacteristicId != null);
            Logger.Info(TAG, $"_bridge:{_bridge}");

            _peripheral = SelmerelContainer.Current.Resolve<IBlePeripheral>();
            _peripheral.Init(this, context);

            _peripheral.Disconnected += PeripheralDisconnectedHandler;
            _peripheral.Disconnected2 += PeripheralDisconnected2Handler;
            _peripheral.NotificationReceived += PeripheralNotificationReceivedHandler;

            _buffer = new CommandReceiveBuffer();
            // Routes every response the buffer raises to OnResponse in the base class.
            _buffer.Received += BufferReceiveHandler;

            _sendQueue = new StringProcessingQueue<byte[]>();
            _responseQueue = new StringProcessingQueue<string>();
        }

        private void BufferReceiveHandler(string response)
        {
            OnResponse(response);
        }

        public override void Open()
        {
            Logger.Info(TAG);

            // Both queue consumers are started before the peripheral is opened, so they are
            // already running when a connection first queues requests or notifications.
            _sendQueue.Start(SendFromQueue);
            _responseQueue.Start(ProcessResponseFromQueue);

            _peripheral.Open();
        }

        public override void Close()
        {
            Logger.Info(TAG);

            // The peripheral is closed first, and the queues are stopped only after that.
            _peripheral.Close();

            _sendQueue.Stop();
            _responseQueue.Stop();
        }

        public override async Task<ConnectResult> Connect(string id, CancellationToken token)
        {
            Logger.Info(TAG, $"id:{id}, _bridge:{_bridge}");

            ConnectResult result = new ConnectResult();
            try
            {
                // Cleared so that a disconnect flagged during an earlier attempt does not cut
                // short this attempt's pairing probe.
                _disconnected2 = false;

                if (_bridge)
                {
                    _buffer.Reset();
                }

                Logger.Info(TAG, $"_peripheral.Connect...");
                // Each peripheral step is awaited through WaitForTaskWithTimeout2 with the
                // caller's token. A false result becomes a ControllerException carrying that
                // step's error type, which the first catch reports. The connect step gets the
                // longest allowance, at 60000 ms.
                bool ok = await _peripheral.Connect(id).WaitForTaskWithTimeout2<bool>(60000, token);
                Logger.Info(TAG, $"ok:{ok}");
                if (!ok)
                    throw new ControllerException(ControllerErrorType.Connect);

                // Fixed 1000 ms pauses separate the steps. Without a bridge, an extra second is
                // waited in place of the MTU request.
                await Task.Delay(1000);

                if (_bridge)
                {
                    Logger.Info(TAG, $"_peripheral.RequestMtu...");
                    ok = await _peripheral.RequestMtu().WaitForTaskWithTimeout2<bool>(1000, token);
                    Logger.Info(TAG, $"ok:{ok}");
                    if (!ok)
                        throw new ControllerException(ControllerErrorType.RequestMtu);
                }

                if (!_bridge)
                {
                    await Task.Delay(1000);
                }

                Logger.Info(TAG, $"_peripheral.DiscoverServices");
                ok = await _peripheral.DiscoverServices().WaitForTaskWithTimeout2<bool>(10000, token);
                Logger.Info(TAG, $"ok:{ok}");
                if (!ok)
                    throw new ControllerException(ControllerErrorType.DiscoverServices);

                await Task.Delay(1000);

                bool blueMode = false;
                uint esp32Uuid = 0;
                if (_bridge)
                {
                    Logger.Info(TAG, $"_peripheral.Status");
                    byte[] data = await _peripheral.Status().WaitForTaskWithTimeout2<byte[]>(10000, token);
                    bool ok2 = (data != null);
                    Logger.Info(TAG, $"ok:{ok2}");
                    if (!ok2)
                        throw new ControllerException(ControllerErrorType.Status);
                    // The status bytes are parsed into Esp32Status, and bit 0 of flags gives blue
                    // mode. For example, flags 0x05 gives 5 & 1 = 1, so blueMode is true, while
                    // flags 0x04 gives false. The uuid is handed back as Esp32Uuid.
                    Esp32Status? status = SequentialStructParser.GetStruct<Esp32Status>(data);
                    Logger.Info(TAG, $"status:{status}");
                    blueMode = (status.Value.flags & (1 << 0)) != 0;
                    esp32Uuid = status.Value.uuid;
                    Logger.Info(TAG, $"blueMode:{blueMode}, esp32Uuid:{esp32Uuid}");

                    await Task.Delay(1000);
                }

                if (_bridge)
                {
                    Logger.Info(TAG, $"_peripheral.EnableReceive");
                    ok = await _peripheral.EnableReceive().WaitForTaskWithTimeout2<bool>(10000, token);
                    Logger.Info(TAG, $"ok:{ok}");
                    if (!ok)
                        throw new ControllerException(ControllerErrorType.EnableReceive);
                }

                if (_bridge)
                {
                    // This sends up to 150 pings. If none is answered, a device not in blue mode
                    // fails with BlueMode. Otherwise a second round of up to 150 pings
                    // ("validation") must get an answer, or the TryReceive error is raised.
                    bool paired = await TryReceive(_peripheral, 150, token, "pairing");
                    Logger.Info(TAG, $"paired:{paired}, blueMode:{blueMode}, esp32Uuid:{esp32Uuid}");
                    if (!paired)
                    {
                        if (!blueMode)
                        {
                            throw new ControllerException(ControllerErrorType.BlueMode);
                        }

                        bool ack = await TryReceive(_peripheral, 150, token, "validation");
                        if (!ack)
                        {
                            throw new ControllerException(ControllerErrorType.TryReceive);
                        }
                    }
                }

                // Only reached once every step for the current mode has passed.
                _peripheral.OnConnected();
                result.Success = true;
                result.Esp32Uuid = esp32Uuid;
                return result;
            }
            catch (ControllerException ex)
            {
                // The error is reported through ReportError, and the result is returned without
                // Success ever having been set.
                Logger.Warn(TAG, ex);
                ReportError(ex.Type, ex.Description);
                return result;
            }
            catch (OperationCanceledException ex)
            {
                Logger.Warn(TAG, ex);
                // The link is torn down with its own 1000 ms timeout and CancellationToken.None,
                // because the caller's token is already cancelled.
                bool ok = await _peripheral.Disconnect().WaitForTaskWithTimeout2<bool>(1000, CancellationToken.None);
                Logger.Info(TAG, $"ok:{ok}");
                _peripheral.CloseConnection();

                return result;
            }
            catch (Exception ex)
            {
                // Any other exception is only logged, and the caller gets a result without
                // Success.
                Logger.Warn(TAG, ex);
                return result;
            }
        }

        /// <summary>
        /// Each round writes a newline ping, waits 500 ms, then waits up to 1000 ms for Receive2,
        /// returning true on the first success. With count 150 the worst case is 150 × (500 + 1000)
        /// ms, about 225 s. The loop ends early on Disconnected2 or cancellation. Task.Delay with a
        /// cancelled token throws OperationCanceledException, which reaches Connect's cancellation
        /// catch.
        /// </summary>
        private async Task<bool> TryReceive(IBlePeripheral peripheral, int count, CancellationToken token, string info)
        {
            Logger.Info(TAG, $"info:{info}, count:{count}");
            bool ok = false;

            byte[] pingBuffer = Encoding.ASCII.GetBytes("\n");
            for (int i = 0; i < count; i++)
            {
                Logger.Info(TAG, $"info:{info}, i:{i}...");

                if (_disconnected2)
                {
                    Logger.Warn(TAG, $"_disconnected2. break");
                    break;
                }

                peripheral.Write(pingBuffer);
                Logger.Info(TAG, $"info:{info}, i:{i} Write finished.");
                await Task.Delay(500, token);

                ok = await peripheral.Receive2().WaitForTaskWithTimeout2<bool>(1000, token);
                Logger.Info(TAG, $">>>>>>>>>>>>info:{info}, i:{i}, ok:{ok}");
                // On cancellation the loop stops and returns the last ok value.
                if (token.IsCancellationRequested)
                {
                    Logger.Warn(TAG, "info:" + info + ", Canceled!");
                    break;
                }

                if (ok)
                    break;
            }

            return ok;
        }

        private void PeripheralDisconnectedHandler(bool offline)
        {
            Logger.Info(TAG, $"offline:{offline}");

            OnPeripheralDisconnected(offline);
        }

        private void PeripheralDisconnected2Handler()
        {
            Logger.Info(TAG);
            // Only sets the flag that TryReceive polls. Unlike the other handler, it does not call
            // OnPeripheralDisconnected.
            _disconnected2 = true;
        }

        private void PeripheralNotificationReceivedHandler(byte[] data)
        {
            try
            {
                // add response to queue
                string decoded;
                // Bridge notifications are binary telegrams decoded by BinModeHelper, while other
                // notifications are read as ASCII. Decoding happens in this callback, and only the
                // resulting string is queued.
                if (_bridge)
                {
                    decoded = BinModeHelper.DecodeTelegram(data);
                }
                else
                {
                    decoded = Encoding.ASCII.GetString(data);
                }
                _responseQueue.Add(decoded);
            }
            catch (Exception)
            {
                // invalid binary telegram -> drop the telegram
                Debugger.Break();
            }
        }

        private void ProcessResponseFromQueue(string response)
        {
            // Null or empty strings never reach the buffer. Buffer exceptions are logged here and
            // not rethrown.
            if (string.IsNullOrEmpty(response))
                return;

            try
            {
                _buffer.OnDataReceived(response);
            }
            catch (Exception ex)
            {
                Logger.Error(TAG, ex);
            }
        }

        public override async Task<bool> Disconnect(CancellationToken token)
        {
            Logger.Info(TAG);

            // Uses a 1000 ms timeout together with the caller's token.
            return await _peripheral.Disconnect().WaitForTaskWithTimeout2<bool>(1000, token);
        }

        /// <summary>
        /// Only queues the request; SendFromQueue writes it on the queue's consumer.
        /// </summary>
        protected override void OnSendRequest(byte[] request)
        {
            // add request to queue
            _sendQueue.Add(request);
        }

        private void SendFromQueue(byte[] request)
        {
            // In bridge mode the whole request goes out in one write, and it is dropped silently
            // if the peripheral is not connected. In text mode it is split into 20-byte chunks
            // written in order, so 45 bytes become 20, 20 and 5. The first failed write abandons
            // the remaining chunks.
            if (_bridge)
            {
                if (!_peripheral.IsConnected)
                    return;

                if (!_peripheral.Write(request))
                {
                    Debugger.Break();
                    return;
                }
                return;
            }

            Logger.Info(TAG, $"request:{request}");

            var chunks = request.Split(20).Select(chunk => chunk.ToArray());
            foreach (byte[] chunk in chunks)
            {
                bool ok = _peripheral.Write(chunk);
                if (!ok)
                {
                    Logger.Error(TAG, "result is false");
                    return;
                }
            }
        }

        /// <summary>
        /// Uses the same write logic as SendFromQueue but bypasses the send queue. The chunks are
        /// materialized to a list first so their count can be logged.
        /// </summary>
        public void Write(byte[] bytes)
        {
            if (_bridge)
            {
                if (!_peripheral.IsConnected)
                    return;

                if (!_peripheral.Write(bytes))
                {
                    Debugger.Break();
                    return;
                }
                return;
            }

            var chunks = bytes.Split(20).Select(chunk => chunk.ToArray()).ToList();
            Logger.Info(TAG, $"writing chunks count:{chunks.Count}");

            foreach (byte[] chunk in chunks)
            {
                bool ok = _peripheral.Write(chunk);
                if (!ok)
                {
                    Logger.Error(TAG, "result is false");
                    Debugger.Break();
                    return;
                }
            }
        }
    }
}
