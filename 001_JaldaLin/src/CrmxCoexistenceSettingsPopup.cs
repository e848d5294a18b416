/*
 * Popup that edits the coexistence blacklist on a CrmxCanvasView. The constructor decodes the
 * input bytes into per-channel flags, merges in a fixed banned mask and derives each Wi-Fi
 * channel's flag. GetResults encodes the edited flags back into bytes. Buttons close the popup
 * with OK or Cancel, and a further button can turn the bridge's Wi-Fi off.
 */
namespace JaldaLin;

public class CrmxCoexistenceSettingsPopup : CrmxBasePopup, IScrollPopup
{
    private readonly CrmxCanvasView _view;
    private readonly CanvasGrid _grid;

    public CrmxCoexistenceSettingsPopup(byte[] input)
    {
        Title = Localization.Current.todo_crmx_coexistence_settings!;

        _view = new CrmxCanvasView();
        // ResetScale needs the display size, so the scale is set again each time the view is
        // resized.
        _view.SizeChanged += ViewSizeChangedHandler;

        var cb = CrmxTools.BlacklistFromBytes(input);

        // The banned mask is decoded from this fixed byte pattern in the same way as the input.
        var ib = new byte[11];
        ib[0] |= 0xFF & 28;
        ib[3] |= 0xFF & 31;
        ib[9] |= unchecked(0xFF & 192);
        ib[10] |= 1;
        var ob = CrmxTools.BlacklistFromBytes(ib);

        // Index i maps to BlockedChannels[i - 2], so index 2 is the 2402 MHz channel; indices 0
        // and 1 are not read.
        for (var i = 2; i < 81; i++)
        {
            var v = cb[i];
            var channel = _view.Model.BlockedChannels[i - 2];
            channel.Banned = ob[i];
            // Banned channels always start blocked, and the view never changes a banned channel's
            // flag.
            channel.Blocked = channel.Banned || v;
        }

        foreach (var channel in _view.Model.WifiChannels)
        {
            var cs = _view.Model.FindChannelsByWifiChannel(channel);
            channel.Blocked = cs.All(c => c.Blocked);
        }

        var grid = new Grid();
        grid.RowDefinitions.Add(new RowDefinition
        {
            Height = GridLength.Star
        });

        _grid = new CanvasGrid(_view);
        grid.Children_Add(_grid, 0, 0);

        // On a virtual device, an extra auto-height row holds - and + buttons that change the
        // zoom.
        if (SystemInfo.Current.VirtualDevice)
        {
            grid.RowDefinitions.Add(new RowDefinition
            {
                Height = GridLength.Auto
            });

            StackLayout sl = new()
            {
                Orientation = StackOrientation.Horizontal
            };

            Button btn0 = new()
            {
                Text = "-"
            };
            btn0.Clicked += (_, _) =>
            {
                _grid.ChangeScale(false);
            };
            sl.Children.Add(btn0);

            Button btn1 = new()
            {
                Text = "+"
            };
            btn1.Clicked += (_, _) =>
            {
                _grid.ChangeScale(true);
            };
            sl.Children.Add(btn1);

            grid.Children_Add(sl, 0, 1);
        }

        Content = grid;
        RefreshView();
    }

    private void ViewSizeChangedHandler(object sender, EventArgs e)
    {
        _view.ResetScale();
        _grid.Invalidate();
    }

    private void RefreshView()
    {
        ClearButtons();
        AddButton(Localization.Current.general_ok, OkHandler);

        // Disable WIFI appears only when IsArtWifi holds and the configured Wi-Fi mode is not Off.
        if (BridgeData.Current.IsArtWifi() && BridgeData.Current.CurrentBridge!.Runtime.WifiStatus.GetConfiguredMode() != WifiMode.Off)
        {
            AddButton(LocalizationTodo.TODO("Disable WIFI")!, DisableWifiHandler);
        }

        AddButton(Localization.Current.general_cancel, CancelHandler);
    }

    private void CancelHandler(object? sender, EventArgs e)
    {
        PopupResult = PopupResult.Cancel;
        SelmerelNavigation.Current.ClosePopup(this);
    }

    private void OkHandler(object? sender, EventArgs e)
    {
        PopupResult = PopupResult.OK;
        SelmerelNavigation.Current.ClosePopup(this);
    }

    private async void DisableWifiHandler(object? sender, EventArgs e)
    {
        var method = BridgeData.Current.CurrentBridge!.LastConnectionMethod;
        var connectedWifi = method is BridgeConnectionMethod.Wifi_AP or BridgeConnectionMethod.Wifi_STA;

        // When connected over Wi-Fi AP or STA, the user must confirm first, and the service is set
        // offline before the off command is sent; other connections skip both steps.
        if (connectedWifi)
        {
            var message = LocalizationTodo.TODO("You will be connected via bluetooth instead. Are you sure?")!;
            if (!await SelmerelNavigation.Current.DisplayConfirmationAlert(message))
            {
                return;
            }
        }

        if (connectedWifi)
        {
            BridgeService.Current.SetOffline(true);
        }

        WifiSender.SendControlCommand(WifiMode.Off);
        RefreshView();
    }

    public byte[] GetResults()
    {
        var channels = _view.Model.BlockedChannels;

        bool[] a = new bool[81];
        // Slot 0 is always false and slot 1 always true; slots 2..80 come from the channels in the
        // same order the constructor read them.
        a[0] = false;
        a[1] = true;

        for (var i = 2; i < 81; i++)
        {
            var channel = channels[i - 2];
            a[i] = channel.Blocked;
        }

        return CrmxTools.BlacklistToBytes(a);
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        _grid.Invalidate();
    }
}
