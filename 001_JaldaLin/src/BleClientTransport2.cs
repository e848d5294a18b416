/*
 * Bluetooth transport that combines a BleController for opening, connecting, disconnecting and
 * sending with a bridge scanner for discovery. Scan results are passed on through Discovered, and
 * complete byte messages from the receive buffer through DataReceived. The controller callbacks
 * only log.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace JaldaLin;

public class BleClientTransport2 : IBluetoothAdminClient, IControllerClient
{
    private readonly BleController _controller;
    private readonly BleReceiveBuffer _buffer;
    private readonly IBridgeScanner _scanner;
    
    public event Action<byte[]> DataReceived;
    public event Action<BridgeScan> Discovered;
    
    private const string TAG = "Connection/BleClientTransport2";

    public BleClientTransport2()
    {
        Logger.Info(TAG);
        // Failures are logged and swallowed, so any field not yet assigned stays null and later
        // calls on it will throw.
        try
        {
            _controller = new BleController(BleContext.CreateForPassOnControl());
            _controller.Init(this);
            _buffer = new BleReceiveBuffer();
            _buffer.DataReceivedAction += BufferCommandReceivedHandler;
            
            // Takes the first scanner created for pass-control Bluetooth scanning; First throws
            // into the catch above if there is none.
            _scanner = SelmerelContainer.Current.Resolve<IConnectionFactory>().CreateBridgeScanners(BridgeScanFlags.PassControl | BridgeScanFlags.Bluetooth).First();
        }
        catch (Exception e)
        {
            Logger.Error(TAG, e);
        }
    }

    private void AdminDiscoveredHandler(BridgeScan bridgeScan)
    {
        Logger.Info(TAG, $"discovery:{bridgeScan}");
        Discovered?.Invoke(bridgeScan);
    }
    
    /// <summary>
    /// The text is encoded as UTF-8 and handed to the controller with no added terminator or
    /// chunking.
    /// </summary>
    public void Send(string message)
    {
        Logger.Info(TAG, "message:" + message);

        var bytes = Encoding.UTF8.GetBytes(message);
        _controller.Send(bytes);
    }

    public void Start()
    {
        Logger.Info(TAG);
        _scanner.StartScan(AdminDiscoveredHandler);
    }

    public void Stop()
    {
        Logger.Info(TAG);
        _scanner.StopScan();
    }

    public void Open()
    {
        Logger.Info(TAG);
        _controller.Open();
    }

    public void Close()
    {
        Logger.Info(TAG);
        _controller.Close();
    }

    public async Task<ConnectResult> Connect(string id, CancellationToken token)
    {
        Logger.Info(TAG, "id:" + id);

        var x = await _controller.Connect(id, token);
        return x;
    }

    public async Task<bool> Disconnect(CancellationToken token = default)
    {
        Logger.Info(TAG);

        var x = await _controller.Disconnect(token);
        return x;
    }

    private void BufferCommandReceivedHandler(byte[] bytes)
    {
        Logger.Info(TAG, $"bytes length:{bytes.Length}");
        DataReceived?.Invoke(bytes);
    }
    
    /// <summary>
    /// These callbacks only log; responses and disconnects don't reach DataReceived or any other
    /// event here.
    /// </summary>
    void IControllerClient.OnResponse(string response)
    {
        Logger.Info(TAG, "response:" + response);
    }

    void IControllerClient.OnPeripheralDisconnected(bool offline)
    {
        Logger.Info(TAG, $"offline:{offline}");
    }

    void IBluetoothAdminClient.OnControllerAdapterStateChanged(bool on)
    {
        Logger.Info(TAG, $"on:{on}");
    }
}
