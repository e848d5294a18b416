/*
 * Shows the bridge's Wi-Fi status and, for a bridge that can use Wi-Fi and is connected when the
 * tab is built, two buttons whose labels and actions both follow the configured mode in
 * Bridge.Runtime.WifiStatus. Refresh re-reads the status and relabels the buttons, while the click
 * handlers read the mode again at click time instead of relying on the labels. Disconnecting from
 * a network and turning Wi-Fi off both go through SetControlModeAndDisconnect, which asks for
 * confirmation and drops the connection when the bridge was last reached over Wi-Fi, since the
 * command cuts that link.
 */
using JaldaLin.Logging;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;

namespace JaldaLin;

public class BridgeContextLegacyWifiTab : BridgeContextTab
{
    private const string TAG = $"{nameof(Connection)}/{nameof(BridgeContextLegacyWifiTab)}";
    private readonly SelmerelLabel _info;
    private readonly SelmerelButton _connectDisconnectWifiButton;
    private readonly SelmerelButton _disableEnableWifiButton;
    private Timer? _refreshTimer;
    

    public BridgeContextLegacyWifiTab(BridgeContextPopup2 popup, Bridge bridge) : base(popup, bridge, false)
    {
        var content = new StackLayout { Spacing = 2, Orientation = StackOrientation.Vertical, Margin = 10 };

        _info = new SelmerelLabel { FontAttributes = FontAttributes.Bold };
        content.Children.Add(_info);

        // The buttons exist only if this condition holds at construction; otherwise they stay
        // null, and RefreshWifiContent checks for that.
        if (bridge.CanWifi() && bridge.Runtime.State.HasFlag(BridgeState.Connected))
        {
            _connectDisconnectWifiButton = new SelmerelButton(false);
            _connectDisconnectWifiButton.Clicked += ConnectDisconnectWifiButtonHandler;
            content.Children.Add(_connectDisconnectWifiButton);
        }

        if (bridge.CanWifi() && bridge.Runtime.State.HasFlag(BridgeState.Connected))
        {
            _disableEnableWifiButton = new SelmerelButton(false);
            _disableEnableWifiButton.Clicked += DisableEnableEnableButtonHandler;
            content.Children.Add(_disableEnableWifiButton);
        }

        var scroll = new ScrollView { Content = content };
        Content = scroll;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        Logger.Info(TAG);
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        Logger.Info(TAG);
    }

    public override async Task Refresh(CancellationTokenSource? cts)
    {
        Logger.Info(TAG);
        RefreshWifiContent();
    }

    /// <summary>
    /// Example: a configured mode of AP alone gives "Connect to existing Wi-Fi" and "Disable
    /// Wi-Fi"; a mode with neither AP nor STA gives "Enable Wi-Fi".
    /// </summary>
    private void RefreshWifiContent()
    {
        var status = Bridge.Runtime.WifiStatus;
        var timed = string.Empty;

        // Without Wi-Fi support the info label is not written and keeps its previous text.
        if (Bridge.CanWifi())
        {
            timed = $"Wi-Fi status: {status}\n";

            // The last station connection error is appended only in developer mode and only when
            // it is non-zero.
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
    /// STA in the configured mode means the bridge is joined to a network, so the click leaves it;
    /// otherwise the click starts joining one.
    /// </summary>
    private void ConnectDisconnectWifiButtonHandler(object? sender, EventArgs e)
    {
        var mode = Bridge.Runtime.WifiStatus.GetConfiguredMode();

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
        var mode = Bridge.Runtime.WifiStatus.GetConfiguredMode();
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

    /// <summary>
    /// async void, so a failure cannot reach the caller; it breaks into an attached debugger and is
    /// otherwise dropped.
    /// </summary>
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

    private async void DisconnectFromWifi()
    {
        try
        {
            // Leaving the network is done by commanding AP mode alone, which keeps the bridge's
            // own access point up.
            await SetControlModeAndDisconnect(WifiMode.AP);
        }
        catch (Exception)
        {
            Debugger.Break();
        }
    }

    /// <summary>
    /// Enabling sends AP mode only, with no confirmation because no link is dropped.
    /// </summary>
    private static async Task EnableWifi()
    {
        await WifiSender.SendControlCommand(WifiMode.AP);
    }

    private async Task DisableWifi()
    {
        try
        {
            // The extra prompt appears only for a bridge without Bluetooth, as its text warns that
            // the bridge cannot then be reached over Bluetooth.
            if (!Bridge.CanBluetooth())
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
            // True only when the last connection was over the bridge's access point or a station
            // network, the links the command would cut.
            var wifi = Bridge.LastConnectionMethod == BridgeConnectionMethod.Wifi_AP || Bridge.LastConnectionMethod == BridgeConnectionMethod.Wifi_STA;

            if (wifi)
            {
                var yes = await SelmerelNavigation.Current.DisplayConfirmationAlert("You will be disconnected from SelmerelBox. Are you sure?");

                if (!yes)
                    return;
            }

            // Sent before Disconnect so the command travels while the link is still open.
            WifiSender.SendControlCommandSync(control);

            // A Bluetooth connection is left open; only a Wi-Fi link is dropped after the command.
            if (wifi)
            {
                BridgeService.Current.Disconnect();
            }
        }
        catch (Exception)
        {
            Debugger.Break();
        }
    }
}
