using System.Threading;
using System.Threading.Tasks;

namespace JaldaLin;

/// <summary>
/// Wi-Fi calls of the native service that need the location permission (reading the network
/// name does on the phone).
/// </summary>
public static class WifiNativeTools
{
    private const string TAG = "Wifi/WifiNativeTools";

    /// <summary>
    /// The name (SSID) of the network the device is on; null without the permission. With request
    /// false the permission is only checked, never asked for.
    /// </summary>
    public static async Task<string> GetCurrentNetwork(CancellationToken token = default, bool request = true)
    {
        var permissions = SelmerelContainer.Current.Resolve<ISelmerelPermissionService>();
        if (permissions != null && !await permissions.CheckPermission(SelmerelPermission.Location, request))
        {
            Logger.Warn(TAG, "no location permission");
            return null;
        }

        return await SelmerelContainer.Current.Resolve<INativeService>().WifiGetCurrentNetwork(token);
    }
}
