/*
 * Runs one RFCOMM connection on its own Java thread and hands complete text replies to the
 * controller. Run creates insecure RFCOMM sockets and tries to connect: up to ten attempts for one
 * manufacturer, a single attempt otherwise. On success it publishes the socket and its streams
 * under _locker and calls OnWorkerConnected. A cancellation while connecting reports
 * OnWorkerDisconnected instead, and any other failure reports OnWorkerConnectFailed. Run then
 * reads byte by byte, decoding each byte to text, and passes the accumulated text on once it ends
 * in a newline and contains the closing reply tag. Disconnect and Write arrive from other threads,
 * so the socket and stream fields are only swapped or cleared under the same lock.
 */
using System.Text;
using Android.Bluetooth;
using Java.Util;
using Microsoft.Maui.Devices;
using Stream = System.IO.Stream;
using Thread = Java.Lang.Thread;

namespace JaldaLin;

public class BluetoothWorkerDroid : Thread
{
    private const string TAG = "Connection/BluetoothWorkerDroid";

    private readonly ControllerClassicDroid _controller;
    private readonly BluetoothDevice _device;

    private BluetoothSocket _socket;
    private Stream _inStream;
    private Stream _outStream;

    /// <summary>
    /// Guards _socket, _inStream and _outStream across the worker thread, Disconnect and Write.
    /// </summary>
    private object _locker = new object();

    public BluetoothWorkerDroid(ControllerClassicDroid controller, BluetoothDevice device)
    {
        Logger.Info(TAG);

        _controller = controller;
        _device = device;
    }

    public override void Run()
    {
        Logger.Info(TAG);

        BluetoothSocket socket = null;

        try
        {
            string manufacturer = DeviceInfo.Manufacturer;
            bool isXiaomi = manufacturer.Equals("Xiaomi");
            // With count 10, up to ten fresh sockets are tried in turn, and the first one left
            // connected ends the loop.
            int count = isXiaomi ? 10 : 1;
            Logger.Info(TAG, $"manufacturer:{manufacturer}, xiaomi:{isXiaomi}, count:{count}");

            for (int i = 0; i < count; i++)
            {
                if (socket != null)
                    System.Diagnostics.Debugger.Break();

                UUID MY_UUID_INSECURE =
                    UUID.FromString("00001101-0000-1000-8000-00805F9B34FB");

                socket = _device.CreateInsecureRfcommSocketToServiceRecord(MY_UUID_INSECURE);

                Logger.Info(TAG, $"Connect started:: i:{i}, _device.BondState:{_device.BondState}");

                // Checked before each blocking Connect so that Disconnect's Interrupt stops
                // further attempts; this path reports a disconnect rather than a connect failure.
                if (Interrupted())
                    throw new OperationCanceledException();

                try
                {
                    // Connect exceptions are only logged; the IsConnected check below decides
                    // whether to retry.
                    socket.Connect();
                }
                catch (Exception ex)
                {
                    Logger.Warn(TAG, $"Connect failed:: i:{i}, ex:{ex.Message}");
                }

                if (socket.IsConnected)
                    break;

                // A failed socket is closed before the next attempt creates a new one.
                socket.Close();
                socket = null;
            }

            if (socket.IsConnected == false)
            {
                throw new System.Exception("_socket is not connected");
            }

            Logger.Info(TAG, "connected");

            if (_inStream != null || _outStream != null)
            {
                Logger.Warn(TAG, "_inStream != null || _outStream != null");
                System.Diagnostics.Debugger.Break();
            }

            // Socket and streams are published together so Write and Close never see one without
            // the others.
            lock (_locker)
            {
                _socket = socket;
                _inStream = _socket.InputStream;
                _outStream = _socket.OutputStream;
            }

            // Completes the controller's pending Connect task with true.
            _controller.OnWorkerConnected();
        }
        catch (OperationCanceledException e)
        {
            Logger.Warn(TAG, e);

            // The local socket is closed directly because it may not have been published to
            // _socket yet.
            socket?.Close();

            Close();
            _controller.OnWorkerDisconnected();
            return;
        }
        catch (Exception e)
        {
            Logger.Warn(TAG, e);

            socket?.Close();

            Close();
            _controller.OnWorkerConnectFailed();
            return;
        }

        try
        {
            StringBuilder sb = new StringBuilder();

            while (true)
            {
                if (Interrupted())
                    throw new System.Exception("Interrupted2");

                // Blocking single-byte read; closing the stream from Disconnect makes it fail, and
                // that failure lands in the catch below.
                int av = _inStream.ReadByte();

                // ReadByte returns -1 at end of stream; the link is then treated as disconnected.
                if (av == -1)
                    throw new System.Exception("End of stream");

                // A decoded byte can yield empty text, which is why the length check follows.
                string s = BinModeHelper.DecodeTelegram((byte) av);
                sb.Append(s);

                if (sb.Length == 0)
                    continue;

                // check lastChar
                if (sb[sb.Length - 1] != '\n')
                    continue;

                string response = sb.ToString();

                if (response.Contains("</reply>") == false)
                    continue;

                OnProcessResponse(response);
                sb.Clear();
                // The shared decoder buffer is cleared along with the text, so the next reply
                // starts from nothing.
                BinDecoder._bytes.Clear();
            }
        }
        catch (System.Exception e)
        {
            // Every exit from the read loop, whether an interrupt, end of stream or a read error,
            // is reported as a disconnection.
            Logger.Info(TAG, $"Exception:{e.Message}");

            Close();
            OnDisconnected();
        }
    }

    private void OnDisconnected()
    {
        _controller.OnWorkerDisconnected();
    }

    /// <summary>
    /// Interrupt stops the loop at its next check, and Close releases the streams, which also ends
    /// a read that is blocked.
    /// </summary>
    public void Disconnect()
    {
        Logger.Info(TAG);

        Interrupt();
        Close();
    }

    /// <summary>
    /// Fields are nulled in finally even when a close throws, so a second call only finds nulls.
    /// </summary>
    private void Close()
    {
        Logger.Info(TAG);

        // from run and disconnect;
        lock (_locker)
        {
            try
            {
                _inStream?.Close();
                _outStream?.Close();
                _socket?.Close();
            }
            catch (IOException e)
            {
                Logger.Error(TAG, e);
            }
            finally
            {
                _inStream = null;
                _outStream = null;
                _socket = null;
            }
        }
    }

    /// <summary>
    /// A request is dropped silently when no stream is open; write errors are logged, not thrown.
    /// </summary>
    public void Write(byte[] request)
    {
        lock (_locker)
        {
            if (_outStream == null)
                return;

            try
            {
                _outStream.Write(request, 0, request.Length);
            }
            catch (Java.IO.IOException e)
            {
                Logger.Warn(TAG, e.Message);
            }
            catch (System.Exception e)
            {
                Logger.Error(TAG, e);
            }
        }
    }

    private void OnProcessResponse(string response)
    {
        _controller.OnResponse(response);
    }
}
