/*
 * Presents a resolved IBleServer as a BLE advertiser and config receiver. The constructor
 * initialises it with the pass-on-control characteristic, service and descriptor ids and
 * subscribes to its events, which are forwarded unchanged as ConfigReceived and StateChanged.
 * Start advertises under the name given at construction.
 */
namespace JaldaLin;

public class BlePeerServer : IPeerAdvertiser, IPeerConfigReceiver
{
    private const string TAG = "PassControlLogging/BlePeerServer";
    
    public event Action<byte[]> ConfigReceived;
    public event Action<bool> StateChanged;
    
    private readonly IBleServer _server;
    private readonly string _name;
    
    public BlePeerServer(string name)
    {
        _name = name;
        var context = BleContext.CreateForPassOnControl();
        
        _server = SelmerelContainer.Current.Resolve<IBleServer>();
        _server.Init(context.ReceiveCharacteristicId, context.ServiceId, context.DescriptorId);
        
        _server.DataReceived += ServerOnDataReceived;
        _server.StateChanged += ServerOnStateChangedHandler;
    }

    private void ServerOnStateChangedHandler(bool connected)
    {
        StateChanged?.Invoke(connected);
    }

    private void ServerOnDataReceived(byte[] bytes)
    {
        ConfigReceived?.Invoke(bytes);
    }

    public void Start()
    {
        Logger.Info(TAG);
        
        _server.StartAdvertising(_name);
    }
    
    public void Stop()
    {
        Logger.Info(TAG);
        
        _server.StopAdvertising();
    }
}
