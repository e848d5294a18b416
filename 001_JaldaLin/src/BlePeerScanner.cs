/*
 * Maps bridge scan results to Peer events: the constructor keeps the first pass-control scanner
 * from the resolved connection factory, Start hands it OnDiscoveredHandler, and each result's id
 * and name become a Peer raised through Discovered.
 */
namespace JaldaLin;

public class BlePeerScanner : IPeerScanner
{
    private const string TAG = "PassControlLogging/BlePeerScanner";
    
    public event Action<Peer> Discovered;
    
    private readonly IBridgeScanner _scanner;
    
    public BlePeerScanner()
    {
        var connectionFactory = SelmerelContainer.Current.Resolve<IConnectionFactory>();
        var scanners = connectionFactory.CreateBridgeScanners(BridgeScanFlags.PassControl);
        // If the factory returns no scanner, _scanner stays null and Start throws; the giver page
        // catches and logs that.
        _scanner = scanners.FirstOrDefault();
    }
    
    public void Start() 
    {
        Logger.Info(TAG);
        
        _scanner.StartScan(OnDiscoveredHandler);
    }
    
    public void Stop()
    {
        Logger.Info(TAG);
        
        _scanner.StopScan();
    }

    private void OnDiscoveredHandler(BridgeScan bridgeScan)
    {
        var peer = new Peer()
        {
            BluetoothAddress = bridgeScan.Id,
            Name = bridgeScan.Name
        };
        Discovered?.Invoke(peer);
    }
}
