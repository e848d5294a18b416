/*
 * Runs one Wi-Fi network scan through the native service and reports each SSID via OnNetworkFound.
 * The cancellation source exists only while a scan runs, so OnScanStop cancels a scan that is in
 * flight and does nothing once it has finished.
 */
namespace JaldaLin;

public class BridgeScannerWifiAccessPoint_android : BridgeScannerWifiAccessPoint
{
    private const string TAG = "Connection/BridgeScannerWifiAccessPoint_android";

    private CancellationTokenSource _cts;

    public BridgeScannerWifiAccessPoint_android()
    {
        Logger.Info(TAG);
    }

    /// <summary>
    /// async void, so every exception is caught and logged here because no caller can observe it.
    /// </summary>
    protected override async void OnScanStart()
    {
        Logger.Info(TAG);

        try
        {
            if (_cts != null)
                System.Diagnostics.Debugger.Break();

            _cts = new CancellationTokenSource();
            var scanResult = await SelmerelContainer.Current.Resolve<INativeService>().WifiScanAvailableNetworks(_cts.Token);
            // A null result ends the scan without reporting any network.
            if (scanResult == null)
            {
                Logger.Info(TAG, "WifiScanAvailableNetworks returned null");
                return;
            }

            Logger.Info(TAG, $">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
            foreach (var ssid in scanResult)
            {
                Logger.Info(TAG, "ssid:" + ssid);
                OnNetworkFound(ssid);
            }

            Logger.Info(TAG, $"<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<");
        }
        catch (System.Exception e)
        {
            Logger.Error(TAG, e);
        }
        finally
        {
            // Cleared on every exit, including cancellation, so the next start creates a fresh
            // source.
            _cts = null;
        }
    }

    protected override void OnScanStop()
    {
        Logger.Info(TAG);

        _cts?.Cancel();
    }
}
