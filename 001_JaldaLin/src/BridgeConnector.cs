/*
 * Decides how a Bridge is reached and starts its connection through BridgeService.
 * SelectConnectionMethodByUser shows an action sheet of the methods the bridge supports and
 * returns the user's pick. The public connect entry points differ only in where the method comes
 * from and which BridgeConnectSource they record. All of them end in ConnectBridge, which turns
 * the method into an address, writes method, address and source onto bridge.Runtime, then calls
 * BridgeService.Current.Connect.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace JaldaLin
{
    public static class BridgeConnector
    {
        private const string TAG = "Connection/BridgeConnector";

        public static async Task<BridgeConnectionMethod> SelectConnectionMethodByUser(Bridge bridge)
        {
            Logger.Info(TAG, $"bridge:{bridge}", "SelectConnectionMethodByUser");
            // Simulated bridges skip the sheet entirely.
            if (bridge.Simulation)
            {
                return BridgeConnectionMethod.Simulation;
            }
            var currentSsid = await WifiNativeTools.GetCurrentNetwork();
            bool apSsid = BridgeName.IsBridgeSsid(currentSsid);
            Logger.Info(TAG, $"currentSsid:{currentSsid}, apSsid:{apSsid}", "SelectConnectionMethodByUser");
 
            // Only an item's callback changes this, so dismissing the sheet with Cancel returns
            // Unknown.
            var method = BridgeConnectionMethod.Unknown;
            var alertActionSheet = SelmerelNavigation.Current.CreateActionSheet();
            alertActionSheet.SetTitle(LocalizationTodo.TODO("How do you want to connect?"))
                .AddCancel();
            var list = new List<BridgeConnectionMethod>();
            if (bridge.CanBluetooth())
            {
                list.Add(BridgeConnectionMethod.Bluetooth);
            }
            if (bridge.CanWifi())
            {
                list.Add(BridgeConnectionMethod.Wifi_AP);
                // Station mode is offered only when the phone is not already on a bridge's own
                // access-point SSID; on such a network Wifi_AP is the only Wi-Fi choice.
                if (!apSsid)
                {
                    list.Add(BridgeConnectionMethod.Wifi_STA);
                }
            }
            foreach(var item in list)
            {
                var text = item.ToUserString();
                // Each callback captures its own loop item, so tapping an entry assigns exactly
                // that method.
                alertActionSheet.AddItem(text, () =>
                {
                    method = item;
                });
            }
            await alertActionSheet.Display();
            Logger.Info(TAG, $"method:{method}", "SelectConnectionMethodByUser");
            return method;
        }

        public static async Task ConnectFromUser(Bridge bridge)
        {
            Logger.Info(TAG, $"bridge:{bridge}", "ConnectFromUser");
            try
            {
                bool disconnected = bridge.Runtime.State.HasFlag(BridgeState.Disconnected);
                bool discovered = bridge.Runtime.State.HasFlag(BridgeState.Discovered);
                Logger.Info(TAG, $"disconnected:{disconnected}, discovered:{discovered}", "ConnectFromUser");
                // Only a state carrying the Disconnected flag proceeds; any other state returns
                // silently, and discovered is only logged.
                if (!disconnected)
                {
                    return;
                }
                if (bridge.Simulation)
                {
                    // A simulated bridge always connects as Simulation, overwriting the stored
                    // last method.
                    bridge.LastConnectionMethod = BridgeConnectionMethod.Simulation;
                }
                ConnectBridge(bridge, bridge.LastConnectionMethod, BridgeConnectSource.User);
            }
            catch (System.Exception ex)
            {
                // Failures are logged and shown as an alert rather than propagated to the caller.
                Logger.Warn(TAG, ex);
                await SelmerelNavigation.Current.DisplayAlert("FAILED: " + ex.Message);
            }
        }
        public static void ConnectWithUserSelection(Bridge bridge, BridgeConnectionMethod method)
        {
            Logger.Info(TAG, $"bridge:{bridge}, method:{method}", "ConnectWithUserSelection");
            ConnectBridge(bridge, method, BridgeConnectSource.User);
        }

        public static void ConnectFromReconnector(Bridge bridge, CancellationToken token)
        {
            Logger.Info(TAG, $"bridge:{bridge}", "ConnectFromReconnector");
            // Reuses the bridge's last connection method and tags the attempt as coming from the
            // reconnector.
            ConnectBridge(bridge, bridge.LastConnectionMethod, BridgeConnectSource.Reconnector);
        }

        private static void ConnectBridge(Bridge bridge, BridgeConnectionMethod method, BridgeConnectSource source)
        {
            Logger.Info(TAG, $"bridge:{bridge}, method:{method}, source:{source}", "ConnectBridge");
            string address = null;
            if (method == BridgeConnectionMethod.Bluetooth)
            {
                address = bridge.BluetoothAddress;
            }
            else if (method == BridgeConnectionMethod.Wifi_AP)
            {
                // Access-point mode uses a fixed literal rather than an address stored on the
                // bridge.
                address = "192.168.4.1";
            }
            else if (method == BridgeConnectionMethod.Wifi_STA)
            {
                address = bridge.NetworkAddress;
            }
            else if (method == BridgeConnectionMethod.QrCode)
            {
                address = bridge.Identifier;
            }
            else if (method == BridgeConnectionMethod.Simulation)
            {
                address = "";
            }
            else
            {
                // Any other method, Unknown included, leaves address null after breaking into an
                // attached debugger; the runtime fields are still written and Connect is still
                // called.
                System.Diagnostics.Debugger.Break();
            }
            Logger.Info(TAG, $"bridge:{bridge}, method:{method}, address:{address}, source:{source}", "ConnectBridge");
            bridge.Runtime.ConnectionMethod = method;
            bridge.Runtime.ConnectionAddress = address;
            bridge.Runtime.ConnectSource = source;
            BridgeService.Current.Connect(bridge);
        }
    }
}
