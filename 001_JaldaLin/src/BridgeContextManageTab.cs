/*
 * Edits a bridge's stored settings and drives connect, disconnect, unpair and reset for it. The
 * label and the radio-pin switch are filled from Bridge on appearing and written back by handlers
 * that stamp a change time and save through BridgeService. Refresh enables and relabels the
 * buttons from the flags in Bridge.Runtime.State. The unpair and reset buttons exist only when the
 * bridge was not connecting at construction.
 */
using JaldaLin.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;

namespace JaldaLin;

public class BridgeContextManageTab : BridgeContextTab
{
    private const string TAG = $"{nameof(Connection)}/{nameof(BridgeContextManageTab)}";

    private readonly SelmerelEntry _bridgeLabel;
    private readonly SwitchButton _saveRadioPin;
    private readonly SelmerelButton _connectDisconnectButton;
    /// <summary>
    /// Nullable because they are created only when the bridge is not in the Connecting state at
    /// construction.
    /// </summary>
    private readonly SelmerelButton? _unpairButton;
    private readonly SelmerelButton? _resetButton;

    public BridgeContextManageTab(BridgeContextPopup2 popup, Bridge bridge) : base(popup, bridge, false)
    {
        var elementGrid = new ElementGrid(20, 4, 5, -1)
        {
            Padding = SelmerelSizes.Spacing
        };

        var i = 0;

        var bridgeLabel = new MyLabel(Localization.Current.todo_label);

        _bridgeLabel = new SelmerelEntry
        {
            MaxLength = 20
        };

        // The label is committed when the entry loses focus, so each edit saves once rather than
        // on every keystroke.
        _bridgeLabel.Unfocused += BridgeLabelHandler;

        elementGrid.AddElementControls(i++, bridgeLabel, _bridgeLabel);

        var radioPinLabel = new MyLabel(Localization.Current.todo_save_radiopin);
        _saveRadioPin = new SwitchButton();
        _saveRadioPin.Toggled += SaveRadioPinHandler;
        elementGrid.AddElementControls(i++, radioPinLabel, _saveRadioPin);

        _connectDisconnectButton = new SelmerelButton(false)
        {
            Text = "..."
        };
        _connectDisconnectButton.Clicked += ConnectDisconnectHandler;
        elementGrid.AddElementControls(i++, _connectDisconnectButton);

        // Rows are numbered in order, so these two buttons follow the connect button only when
        // they are created.
        if (!bridge.Runtime.State.HasFlag(BridgeState.Connecting))
        {
            _unpairButton = new SelmerelButton(false)
            {
                Text = BridgeContextPopupTools.GetUnpairButtonText(bridge)
            };
            _unpairButton.Clicked += UnpairHandler;
            elementGrid.AddElementControls(i++, _unpairButton);

            _resetButton = new SelmerelButton(false)
            {
                Text = "Reset"
            };
            _resetButton.Clicked += ResetHandler;
            elementGrid.AddElementControls(i++, _resetButton);
        }

        var scroll = new ScrollView
        {
            Content = elementGrid
        };

        Content = scroll;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        Logger.Info(TAG);

        _bridgeLabel.Text = Bridge.Label;
        _saveRadioPin.IsToggled = Bridge.SaveRadioPin;
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        Logger.Info(TAG);
    }

    /// <summary>
    /// Example: a state with Connected but not Busy enables every button and shows the disconnect
    /// text; with Busy added all three are disabled. With no flags set, a bridge that can use Wi-Fi
    /// and is not a simulation shows "Connect via...".
    /// </summary>
    public override Task Refresh(CancellationTokenSource? cts)
    {
        var state = Bridge.Runtime.State;
        var box = ProductId.IsBox(Bridge.Runtime.ProdKey);

        Logger.Info(TAG, $"state:{state}, box:{box}");

        var connected = state.HasFlag(BridgeState.Connected);
        var guessed = state.HasFlag(BridgeState.Guessed);
        var busy = state.HasFlag(BridgeState.Busy);

        _connectDisconnectButton.IsEnabled = !busy;

        if (_resetButton != null)
        {
            _resetButton.IsEnabled = connected && !busy;
        }

        if (_unpairButton != null)
        {
            _unpairButton.IsEnabled = !guessed && !busy;
        }

        if (connected || guessed || busy)
        {
            _connectDisconnectButton.Text = Localization.Current.sidebar_btb_floating_menu_disconnect;
        }
        else
        {
            var text = Bridge.CanWifi() && !Bridge.Simulation
                ? "Connect via..."
                : "Connect";

            _connectDisconnectButton.Text = text;
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// The change time is updated before saving so the stored record carries the new stamp.
    /// </summary>
    private void SaveBridge()
    {
        Bridge.Runtime.UpdateChangedAt();
        BridgeService.Current.Save();
    }

    private void BridgeLabelHandler(object? sender, FocusEventArgs e)
    {
        Logger.Info(TAG);

        Bridge.Label = _bridgeLabel.Text;
        SaveBridge();
    }

    private void SaveRadioPinHandler(object? sender, EventArgs e)
    {
        Logger.Info(TAG);

        Bridge.SaveRadioPin = _saveRadioPin.IsToggled;
        // Turning the switch off stores 0; turning it on copies the current radio-pin preference.
        Bridge.SavedRadioPin = Bridge.SaveRadioPin ? SelmerelPref.sp_radiopin : 0;

        SaveBridge();
    }

    private async void ResetHandler(object? sender, EventArgs e)
    {
        await BridgeContextPopupTools.Reset();
    }

    /// <summary>
    /// Stops if the user declines; otherwise the popup is closed before the bridge is disconnected
    /// and unpaired.
    /// </summary>
    private async void UnpairHandler(object? sender, EventArgs e)
    {
        Logger.Info(TAG);

        var ok = await BridgeService.Current.ConfirmUnpair(Bridge);

        if (!ok)
        {
            return;
        }

        SelmerelNavigation.Current.ClosePopup(Popup);
        BridgeService.Current.DisconnectAndUnpair(Bridge);
    }

    private async void ConnectDisconnectHandler(object? sender, EventArgs e)
    {
        var canWifi = Bridge.CanWifi();
        var state = Bridge.Runtime.State;
        Logger.Info(TAG, $"canWifi:{canWifi}, state:{state}");

        // Connected or Guessed counts as an existing connection, so the click disconnects.
        var busy = state.HasFlag(BridgeState.Connected) || state.HasFlag(BridgeState.Guessed);

        if (busy)
        {
            BridgeService.Current.Disconnect();
        }
        else
        {
            // A bridge whose last method is Unknown keeps Unknown and returns below. Any other
            // last method becomes Bluetooth, or, when Wi-Fi is possible, whatever the user picks,
            // where Unknown from the picker also returns without connecting.
            var connection = Bridge.LastConnectionMethod;

            if (connection != BridgeConnectionMethod.Unknown)
            {
                connection = BridgeConnectionMethod.Bluetooth;

                if (canWifi)
                {
                    connection = await BridgeConnector.SelectConnectionMethodByUser(Bridge);
                }
            }

            if (connection == BridgeConnectionMethod.Unknown)
            {
                return;
            }

            BridgeConnector.ConnectWithUserSelection(Bridge, connection);
        }
    }
}
