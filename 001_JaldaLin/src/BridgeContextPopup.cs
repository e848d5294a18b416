/*
 * Context popup for one bridge whose set of buttons is fixed at construction from the bridge's
 * state, product and Wi-Fi support. For a bridge that can use Wi-Fi and is connected, a one-second
 * timer re-renders the Wi-Fi status on the main thread while the popup is shown. A cancellation
 * source is created on each appearance, cancelled before actions that drop the connection or hand
 * it to a new method, and disposed on disappearing. Most actions close the popup before or after
 * handing work to BridgeService, BridgeConnector or navigation.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;

namespace JaldaLin;

public class BridgeContextPopup : SelmerelPopup, INavigationBridgeElement, IScrollPopup
{
    private readonly Bridge _bridge;
    private readonly SelmerelLabel _info;
    private readonly SelmerelButton _connectDisconnectWifiButton;
    private readonly SelmerelButton _disableEnableWifiButton;
    /// <summary>
    /// Null when the bridge could not use Wi-Fi or was not connected at construction; the start and
    /// stop helpers then do nothing.
    /// </summary>
    private Timer? _refreshTimer;
    /// <summary>
    /// Created in OnAppearing and cancelled whenever the popup disconnects, hands off a connection
    /// or disappears.
    /// </summary>
    private CancellationTokenSource? _cts;

    public BridgeContextPopup(Bridge bridge)
    {
        _bridge = bridge;
        Title = BridgeName.GetDisplayTitle(bridge.Name);

        if (bridge.CanWifi() && bridge.Runtime.State.HasFlag(BridgeState.Connected))
        {
            // Created with no due time, so it does not fire until StartRefreshTimer sets one in
            // OnAppearing.
            _refreshTimer = new Timer(RefreshTimerHandler);
        }

        var content = new StackLayout { Spacing = 2, Orientation = StackOrientation.Vertical };

        _info = new SelmerelLabel { FontAttributes = FontAttributes.Bold };
        content.Children.Add(_info);

        if (bridge.CanWifi() && bridge.Runtime.State.HasFlag(BridgeState.Connected))
        {
            _connectDisconnectWifiButton = new SelmerelButton(false);
            _connectDisconnectWifiButton.Clicked += ConnectDisconnectWifiButtonHandler;
            content.Children.Add(_connectDisconnectWifiButton);
        }

        if (!bridge.Runtime.State.HasFlag(BridgeState.Connecting))
        {
            var manageBridgeButton = new SelmerelButton(false) { Text = Localization.Current.sidebar_btb_floating_menu_manage };
            manageBridgeButton.Clicked += ManageBridgeHandler;
            content.Children.Add(manageBridgeButton);

            var unpairButton = new SelmerelButton(false) { Text = BridgeContextPopupTools.GetUnpairButtonText(bridge) };
            unpairButton.Clicked += UnpairHandler;
            content.Children.Add(unpairButton);
        }

        // An exact comparison rather than a flag test, so the button appears only when the state
        // equals ConnectedAsBluetooth and nothing else.
        if (bridge.CanWifi() && bridge.Runtime.State == BridgeState.ConnectedAsBluetooth)
        {
            var connectViaButton = new SelmerelButton(false) { Text = "Connect via..." };
            connectViaButton.Clicked += ConnectViaHandler;
            content.Children.Add(connectViaButton);
        }

        // Reset is offered only for a box product that is currently connected.
        if (ProductId.IsBox(bridge.Runtime.ProdKey) && bridge.Runtime.State.HasFlag(BridgeState.Connected))
        {
            var resetButton = new SelmerelButton(false) { Text = "Reset" };
            resetButton.Clicked += ResetHandler;
            content.Children.Add(resetButton);
        }

        if (bridge.Runtime.State.HasFlag(BridgeState.Connected) || bridge.Runtime.State.HasFlag(BridgeState.Guessed))
        {
            var disconnectButton = new SelmerelButton(false) { Text = Localization.Current.sidebar_btb_floating_menu_disconnect };
            disconnectButton.Clicked += DisconnectHandler;
            content.Children.Add(disconnectButton);
        }

        if (bridge.CanWifi() && bridge.Runtime.State.HasFlag(BridgeState.Connected))
        {
            _disableEnableWifiButton = new SelmerelButton(false);
            _disableEnableWifiButton.Clicked += DisableEnableEnableButtonHandler;
            content.Children.Add(_disableEnableWifiButton);
        }

        SetScrollContent(content);
        // Fills the label and button texts before the first timer tick, which comes one second
        // after appearing.
        RefreshWifiContent();
        AddButton(Localization.Current.general_done, DoneHandler);
    }

    /// <summary>
    /// The mode is read at click time; STA present leaves the network, otherwise the user joins
    /// one.
    /// </summary>
    private void ConnectDisconnectWifiButtonHandler(object? sender, EventArgs e)
    {
        var mode = _bridge.Runtime.WifiStatus.GetConfiguredMode();

        if (mode.HasFlag(WifiMode.STA))
        {
            DisconnectFromWifi();
        }
        else
        {
            ConnectToExistingWifi();
        }
    }

    private async void DisableEnableEnableButtonHandler(object? sender, EventArgs e)
    {
        var mode = _bridge.Runtime.WifiStatus.GetConfiguredMode();
        var enabledAP = mode.HasFlag(WifiMode.AP);
        var enabledSta = mode.HasFlag(WifiMode.STA);

        if (enabledAP || enabledSta)
        {
            await DisableWifi();
        }
        else
        {
            await EnableWifi();
        }
    }

    private async void ConnectToExistingWifi()
    {
        try
        {
            await Wifi.ConfigureNetworkToConnect2(true);
        }
        catch (Exception)
        {
            Debugger.Break();
        }
    }

    /// <summary>
    /// Leaving the network commands AP mode alone, so the bridge's own access point stays up.
    /// </summary>
    private async void DisconnectFromWifi()
    {
        try
        {
            await SetControlModeAndDisconnect(WifiMode.AP);
        }
        catch (Exception)
        {
            Debugger.Break();
        }
    }

    private static async Task EnableWifi()
    {
        await WifiSender.SendControlCommand(WifiMode.AP);
    }

    private async Task DisableWifi()
    {
        try
        {
            // Asks first when the bridge has no Bluetooth, as the alert warns it cannot then be
            // reached that way.
            if (!_bridge.CanBluetooth())
            {
                var yes = await SelmerelNavigation.Current.DisplayConfirmationAlert("Your ARTWIFI cannot be connected via Bluetooth. Are you really want to coninue?");

                if (!yes)
                {
                    return;
                }
            }

            await SetControlModeAndDisconnect(WifiMode.Off);
        }
        catch (Exception)
        {
            Debugger.Break();
        }
    }

    private async Task SetControlModeAndDisconnect(WifiMode control)
    {
        try
        {
            // True when the last connection was over the bridge's access point or a station
            // network, links that the command cuts.
            var wifi = _bridge.LastConnectionMethod == BridgeConnectionMethod.Wifi_AP || _bridge.LastConnectionMethod == BridgeConnectionMethod.Wifi_STA;

            if (wifi)
            {
                var yes = await SelmerelNavigation.Current.DisplayConfirmationAlert("You will be disconnected from SelmerelBox. Are you sure?");

                if (!yes)
                    return;
            }

            // Sent before Disconnect so the command goes out while the link is still open.
            WifiSender.SendControlCommandSync(control);

            if (wifi)
            {
                // The timer is stopped and the token cancelled before disconnecting so no refresh
                // runs against the dropped link; then the popup closes.
                StopRefreshTimer();
                _cts?.Cancel();

                BridgeService.Current.Disconnect();
                SelmerelNavigation.Current.ClosePopup(this);
            }
        }
        catch (Exception)
        {
            Debugger.Break();
        }
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        _cts = new CancellationTokenSource();
        StartRefreshTimer();
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        // Stops the timer, then disposes it and nulls the field, so later start and stop calls
        // become no-ops.
        StopRefreshTimer();

        _cts?.Cancel();
        _cts?.Dispose();

        _refreshTimer?.Dispose();
        _refreshTimer = null;
    }

    private void StartRefreshTimer()
    {
        // First tick after one second, then one every second.
        _refreshTimer?.Change(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1));
    }

    private void StopRefreshTimer()
    {
        // -1 ms is Timeout.Infinite for both values, which disables the timer without disposing
        // it.
        _refreshTimer?.Change(TimeSpan.FromMilliseconds(-1), TimeSpan.FromMilliseconds(-1));
    }

    /// <summary>
    /// Timer callbacks run on a thread-pool thread, so the label update is posted to the main
    /// thread.
    /// </summary>
    private void RefreshTimerHandler(object? state)
    {
        MainThread.BeginInvokeOnMainThread(RefreshWifiContent);
    }

    private async void ConnectViaHandler(object? sender, EventArgs e)
    {
        var connectionMethod = await BridgeConnector.SelectConnectionMethodByUser(_bridge);

        // Unknown means no method was chosen; the popup stays open and the timer keeps running.
        if (connectionMethod == BridgeConnectionMethod.Unknown)
        {
            return;
        }

        // Refreshing stops and the token is cancelled before connecting by the chosen method, and
        // the popup closes after the connection is started.
        StopRefreshTimer();
        _cts?.Cancel();

        BridgeConnector.ConnectWithUserSelection(_bridge, connectionMethod);
        SelmerelNavigation.Current.ClosePopup(this);
    }

    private void DoneHandler(object? sender, EventArgs e)
    {
        SelmerelNavigation.Current.ClosePopup(this);
    }

    private void RefreshWifiContent()
    {
        var status = _bridge.Runtime.WifiStatus;
        var timed = string.Empty;

        if (_bridge.CanWifi())
        {
            timed = $"Wi-Fi status: {status}\n";

            if (SystemInfo.Current.DeveloperMode && status.sta_last_connection_error != 0)
            {
                timed += status.sta_last_connection_error.ToString();
            }

            _info.Text = timed;
        }

        var mode = status.GetConfiguredMode();
        var enabledAP = mode.HasFlag(WifiMode.AP);
        var enabledSta = mode.HasFlag(WifiMode.STA);

        if (_connectDisconnectWifiButton != null)
        {
            _connectDisconnectWifiButton.Text = enabledSta ? "Disconnect from Wi-Fi" : "Connect to existing Wi-Fi";
        }

        if (_disableEnableWifiButton != null)
        {
            _disableEnableWifiButton.Text = enabledAP || enabledSta ? "Disable Wi-Fi" : "Enable Wi-Fi";
        }
    }

    /// <summary>
    /// Closes the popup first, then unpairs without asking for confirmation.
    /// </summary>
    private void UnpairHandler(object? sender, EventArgs e)
    {
        SelmerelNavigation.Current.ClosePopup(this);
        BridgeService.Current.Unpair(_bridge);
    }

    /// <summary>
    /// The popup closes before the management page is pushed.
    /// </summary>
    private void ManageBridgeHandler(object? sender, EventArgs e)
    {
        SelmerelNavigation.Current.ClosePopup(this);

        var manageBridgePage = new ManageBridgePage(_bridge);
        SelmerelNavigation.Current.PushAsync(manageBridgePage);
    }

    /// <summary>
    /// Cancels the token before closing and disconnecting so pending work tied to it stops.
    /// </summary>
    private void DisconnectHandler(object? sender, EventArgs e)
    {
        _cts?.Cancel();

        SelmerelNavigation.Current.ClosePopup(this);
        BridgeService.Current.Disconnect();
    }

    private async void ResetHandler(object? sender, EventArgs e)
    {
        await BridgeContextPopupTools.Reset();
    }

    /// <summary>
    /// Any message delivered through the navigation interface closes the popup.
    /// </summary>
    void INavigationBridgeElement.OnMessage()
    {
        SelmerelNavigation.Current.ClosePopup(this);
    }
}
