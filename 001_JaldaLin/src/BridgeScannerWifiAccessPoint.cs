namespace JaldaLin;

/// <summary>
/// Finds bridges by their own Wi-Fi access point: the platform part lists the networks in reach
/// and hands each SSID to OnNetworkFound; only bridge SSIDs are reported.
/// </summary>
public class BridgeScannerWifiAccessPoint : BridgeScanner
{
    private const string TAG = "Connection/BridgeScannerWifiAccessPoint";

    public BridgeScannerWifiAccessPoint() : base(BridgeScanFlags.WifiAccessPoint)
    {
    }

    public override bool IsAvailable() => true;

    protected void OnNetworkFound(string ssid)
    {
        if (!BridgeName.IsBridgeSsid(ssid))
        {
            return;
        }

        Logger.Info(TAG, $"ssid:{ssid}");
        OnDiscovery2(ssid, ssid, null, 0, BridgeConnectionMethod.Wifi_AP);
    }
}
