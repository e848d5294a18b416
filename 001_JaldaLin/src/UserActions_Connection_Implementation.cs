/*
 * Passes connection requests to the bridge service and runs connect and disconnect on the main
 * thread.
 */
using Microsoft.Maui.ApplicationModel;
using System.Linq;

namespace JaldaLin
{
    public class UserActions_Connection_Implementation : IUserActions_Connection
    {
        public void Connect(string bridgeId)
        {
            Bridge bridge;
            // No id reconnects the last bridge. An unknown id, or no bridge at all, returns
            // without doing anything.
            if (string.IsNullOrEmpty(bridgeId))
                bridge = BridgeService.Current.GetLastConnectedBridge();
            else
                bridge = BridgeService.Current.GetBridgeById(bridgeId) ?.Bridge;
            if (bridge == null) return;
            MainThread.BeginInvokeOnMainThread(() =>
            {
                BridgeConnector.ConnectFromUser(bridge);
            });
        }
        public void Disconnect(bool offline)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                BridgeService.Current.Disconnect(offline);
            });
        }
        public object GetBridges()
        {
            // ToList turns the bridges into a list for the response.
            return BridgeService.Current.GetBridges().ToList();
        }
    }
}
