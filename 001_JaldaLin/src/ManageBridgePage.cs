/*
 * A settings page for one bridge that lets the user edit its label and choose whether the radio
 * PIN is saved. It also shows the image and name and, in developer mode, device info rows and a
 * reboot button. Controls are filled from the Bridge in OnAppearing and written back in
 * OnDisappearing, which then calls UpdateChangedAt on the runtime and saves through BridgeService.
 * The PIN to store is held in _bridgeSavedRadioPin: it starts as the bridge's value and is
 * replaced by the preference value each time the switch turns on.
 */
namespace JaldaLin;

public class ManageBridgePage : SelmerelPage
{
    private const string TAG = "Connection/ManageBridgePage";

    private readonly Bridge _bridge;
    /// <summary>
    /// The PIN that is stored on leaving while saving is on; when saving is off, 0 is written
    /// instead.
    /// </summary>
    private          int    _bridgeSavedRadioPin;

    private readonly SelmerelEntry       _bridgeName;
    private readonly ElementGridRow    _bridgeRadioPinRow;
    private readonly SelmerelLabel       _bridgeRadioPin;
    private readonly SelmerelEntry       _bridgeLabel;
    private readonly SwitchButton      _saveRadioPin;

    public ManageBridgePage(Bridge bridge)
    {
        Logger.Info(TAG, $"{nameof(bridge)}:{bridge}");
        _bridge              = bridge;
        _bridgeSavedRadioPin = _bridge.SavedRadioPin;
        Title                = Localization.Current.sidebar_manage_btb;
        var grid = new ElementGrid(40, 2, 5)
                   {
                       Padding = new Thickness(20, 10),
                   };
        var index = 0;
        var image = new ProductImageView(true)
                    {
                        HeightRequest = 100,
                        ProdKey = _bridge.Runtime.ProdKey,
                        CanBluetooth = _bridge.CanBluetooth(),
                        CanWifi = _bridge.CanWifi(),
                        ConnectionMethod = _bridge.Runtime.ConnectionMethod,
                        IsConnected = bridge.Runtime.State.HasFlag(BridgeState.Connected),
                    };
        // The image row passes only the row index and a column, with no caption label beside it.
        grid.AddElementControls(index++, 0, image);
        var nameLabel = new MyLabel($"{Localization.Current.general_name}");
        var nameDisplay = new SelmerelLabel
                        {
                            Text = _bridge.Name,
                        };
        grid.AddElementControls(index++, nameLabel, nameDisplay);

        var bridgeLabelLabel = new MyLabel($"{Localization.Current.todo_label}");
        _bridgeLabel = new SelmerelEntry
                       {
                           MaxLength = 20,
                       };
        grid.AddElementControls(index++, bridgeLabelLabel, _bridgeLabel);

        var bridgeRadioPinLabel = new MyLabel($"{Localization.Current.sidebar_radio_pin}");
        _bridgeRadioPin = new SelmerelLabel();
        // The row handle is kept so that UpdateView can hide the whole PIN row when saving is off.
        _bridgeRadioPinRow = grid.AddElementControls(index++, bridgeRadioPinLabel, _bridgeRadioPin);

        var saveRadioPinLabel = new MyLabel($"{Localization.Current.todo_save_radiopin}");
        _saveRadioPin = new SwitchButton();
        _saveRadioPin.Toggled += SaveRadioPinToggledHandler;
        grid.AddElementControls(index++, saveRadioPinLabel, _saveRadioPin);

        if (SystemInfo.Current.DeveloperMode)
        {
            var sv = new SeparatorView("DEVELOPMENT");
            grid.AddElementControls(index++, sv);
            foreach (var kv in BridgeContextPopupTools.GetDevInfo(_bridge))
            {
                var infoLabel = new MyLabel($"{kv.Key}");
                var infoValue = new SelmerelLabel { Text = $"{kv.Value}" };
                grid.AddElementControls(index++, infoLabel, infoValue);
                
            }
            {
                var button = new SelmerelButton(false) { Text = "REBOOT" };
                // Sends the raw command and shows the alert, then waits 500 ms before requesting
                // the disconnect.
                button.Clicked += async (_, _) =>
                                  {
                                          CoreService.Current.SendRawString("s1100=REBOOT");
                                          SelmerelNavigation.Current.DisplayAlert("Done");
                                          await Task.Delay(500);
                                          BridgeService.Current.Disconnect(true, "ui.manage.reboot");
                                  };
                grid.AddElementControls(index++, new MyLabel(""), button);
            }
        }
        SetScrollContent(grid);
    }

    /// <summary>
    /// Controls are reloaded from the Bridge on every appearance, so edits from an earlier visit
    /// that were saved on leaving show up again here.
    /// </summary>
    protected override void OnAppearing()
    {
        base.OnAppearing();
        if (_bridgeName != null)
        {
            _bridgeName.Text = _bridge.Name;
        }

        _bridgeLabel.Text    = _bridge.Label;
        _saveRadioPin.IsToggled = _bridge.SaveRadioPin;
        UpdateView();
    }

    /// <summary>
    /// Writes edits back to the Bridge on leaving; the name is written only for bridges that cannot
    /// use Bluetooth. With the switch off, SavedRadioPin is reset to 0, so a stored 1234 becomes 0.
    /// UpdateChangedAt runs before Save.
    /// </summary>
    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        if (!_bridge.CanBluetooth() && _bridgeName != null)
        {
            _bridge.Name = _bridgeName.Text;
        }

        _bridge.Label        = _bridgeLabel.Text;
        _bridge.SaveRadioPin = _saveRadioPin.IsToggled;
        _bridge.SavedRadioPin = _bridge.SaveRadioPin ? _bridgeSavedRadioPin : 0;
        _bridge.Runtime.UpdateChangedAt();
        BridgeService.Current.Save();
    }

    /// <summary>
    /// Turning the switch on captures the current preference PIN. Turning it off leaves the
    /// captured value in memory, and it is dropped only when the page is left with the switch still
    /// off.
    /// </summary>
    private void SaveRadioPinToggledHandler(object sender, EventArgs e)
    {
        if (_saveRadioPin.IsToggled)
        {
            _bridgeSavedRadioPin = SelmerelPref.sp_radiopin;
        }

        UpdateView();
    }

    /// <summary>
    /// The PIN row is visible only while the switch is on, and the PIN is padded to four digits.
    /// </summary>
    private void UpdateView()
    {
        _bridgeRadioPinRow.IsVisible = _saveRadioPin.IsToggled;
        _bridgeRadioPin.Text         = $"{_bridgeSavedRadioPin:0000}";
    }

    /// <summary>
    /// Left-column caption style: vertically centred, with text wrapped by word.
    /// </summary>
    private class MyLabel : SelmerelLabel
    {
        public MyLabel(string text)
        {
            Text                  = text;
            VerticalOptions       = LayoutOptions.Center;
            LineBreakMode         = LineBreakMode.WordWrap;
            VerticalTextAlignment = TextAlignment.Start;
        }
    }
}
