/*
 * Builds a DMX configuration form as a column of labeled rows in one grid, and sends the resulting
 * settings to a fixture on request. CreateControls must run before InitControls, which wires the
 * controls into a DmxController and loads saved preferences into them. Pressing Send locks the
 * inputs, transmits the configuration and polls the reported DMX address for up to thirty seconds;
 * pressing it again cancels. Changing the address or fixture number while sending cancels and
 * restarts the send with the new values. Leaving the page stops any send and writes the settings
 * back to SelmerelPref.
 */
using Microsoft.Maui.Controls;
using SelmerelLabel = JaldaLin.SelmerelLabel;

namespace JaldaLin;

public class DmxConfiguratorPage : SelmerelPage
{
    /// <summary>
    /// Hosts every row of the form; rows are placed by the index handed out through _elementIndex.
    /// </summary>
    private readonly ElementGrid _elementGrid;

    private PageLabel _modelsLabel;
    private DmxModelComboBox _models;
    private DmxAddressNumericEntryControl _addressControl;
    /// <summary>
    /// Stays null when the firmware check in CreateControls fails, so that row and its handler
    /// exist only on supporting firmware.
    /// </summary>
    private DmxAddressNumericEntryControl _addressOffset;
    private FixtureNumberEntry _fixtureNumber;
    private SelmerelSwitch _fixtureNumberSwitch;
    private SelmerelButton _crmxLinkKey;
    private DmxTableComboBox _table;
    private DmxSearchButton _search;

    private ElementGridRow _pixelsRow;
    private DmxPixelsControl _pixelsControl;
    private DmxStrobeControl _strobeControl;

    private DmxFanControl _fanControl;
    private Label _fanControlLabel;
    private ElementGridRow _fanRow;

    private RuntimeComboBox _runtime;
    private DmxInputSelectComboBox _inputSelect;
    private DmxFailureComboBox _failure;

    private ElementGridRow _dimmerCurveRow;
    private DmxDimmerCurveComboBox _dimmerCurve;
    private DmxAcFailureComboBox _acFailure;
    private SelmerelButton _sendButton;
    private Label _sendLabel;
    private SelmerelSwitch _sendSilentSwitch;

    private DmxController _controller;
    private Label _footprintLabel;
    private View _sendingToast;

    /// <summary>
    /// Next free grid row; each AddElementControls call consumes one, so the call order in
    /// CreateControls is the visual row order.
    /// </summary>
    private int _elementIndex;
    private bool _isSending;
    /// <summary>
    /// Cancels the background send loop; StopSend nulls it, and StartSend replaces it on every
    /// send.
    /// </summary>
    private CancellationTokenSource _sendTcs;
    /// <summary>
    /// Set before a cancel so the send continuation starts a new send instead of returning the page
    /// to idle.
    /// </summary>
    private bool _sendRestarting;

    public DmxConfiguratorPage()
    {
        Title = Localization.Current.sidebar_dmx_configurator;
        _elementGrid = new ElementGrid(200, 5, 11);

        var layout = new StackLayout
        {
            Padding = 4,
            Children = { _elementGrid }
        };

        // InitControls reads the controls made here and passes them to the DmxController, so this
        // order is required.
        CreateControls();
        InitControls();

        SetScrollContent(layout);
    }

    private ElementGridRow AddElementControls(Label label, params View[] controls)
    {
        return _elementGrid.AddElementControls(_elementIndex++, label, controls);
    }

    private void CreateControls()
    {
        // Resets the row counter so the send row lands in row 0.
        _elementIndex = 0;

        _sendButton = new SelmerelButton()
        {
            Text = "- - -"
        };

        var disableSilentLabel = new PageLabel(Localization.Current.todo_disable_random_flashing);
        _sendSilentSwitch = new SelmerelSwitch
        {
            IsToggled = SelmerelPref.dmx_random_flashing,
        };
        var sendGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) },
                new ColumnDefinition { Width = GridLength.Auto },
                new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) },
            }
        };
        sendGrid.Children_Add(_sendButton, 0, 0);
        sendGrid.Children_Add(_sendSilentSwitch, 1, 0);
        sendGrid.Children_Add(disableSilentLabel, 2, 0);
        // The send row takes a row index but has no label column entry, unlike rows added through
        // AddElementControls.
        _elementGrid.AddElementControls2(_elementIndex++, sendGrid);


        _modelsLabel = new PageLabel(Localization.Current.dmx_settings_pixel_type);
        _models = new DmxModelComboBox();
        AddElementControls(_modelsLabel, _models);

        var startAddressLabel = new PageLabel(Localization.Current.dmx_settings_start_from_title);
        _addressControl = new DmxAddressNumericEntryControl();
        _addressControl.Incrementing += OnAddressIncrementing;
        _addressControl.Incremented += OnAddressIncremented;
        // Keeps the start-address row index so the sending toast can be placed over that row at
        // the end of this method.
        var index = AddElementControls(startAddressLabel, _addressControl).Index;
        
        // Only on this firmware does the offset row exist; without it every later row moves up by
        // one.
        if (BridgeData.Current.CheckFirmwareVersion_5_14_0())
        {
            var addressOffset = new PageLabel(LocalizationTodo.TODO("Address offset"));
            _addressOffset = new DmxAddressNumericEntryControl
            {
                MinimumValue = 0,
                Step = 1,
            };
            _addressOffset.ValueChanged += AddressOffsetValueChangedHandler;
            
            AddElementControls(addressOffset, _addressOffset);
        }

        var fixtureNumberLabel = new PageLabel(Localization.Current.todo_fixture_number);
        _fixtureNumber = new FixtureNumberEntry(300);
        _fixtureNumber.ValueChanged += FixtureNumberValueChangedHandler;

        _fixtureNumberSwitch = new SelmerelSwitch();
        _fixtureNumberSwitch.IsToggled = true;
        _fixtureNumberSwitch.Toggled += FixtureNumberSwitchToggledHandler;
        var fixtureNumberGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = GridLength.Auto },
            }
        };
        fixtureNumberGrid.Children_Add(_fixtureNumber, 0, 0);
        fixtureNumberGrid.Children_Add(_fixtureNumberSwitch, 1, 0);
        AddElementControls(fixtureNumberLabel, fixtureNumberGrid);

        var crmxLinkKeyLabel = new PageLabel(Localization.Current.todo_link_by_key);
        _crmxLinkKey = new SelmerelButton()
        {
            Text = "- - -",
        };
        _crmxLinkKey.Clicked += CrmxLinkKeyClickedHandler;


        AddElementControls(crmxLinkKeyLabel, _crmxLinkKey);

        var tableLabel = new PageLabel(Localization.Current.dmx_settings_pixel_order_title);
        _table = new DmxTableComboBox();
        AddElementControls(tableLabel, _table);

        // The lambda reads _controller when the button fires, so it sees the controller that
        // InitControls assigns after this line.
        _search = new DmxSearchButton(() => _controller.SearchProfile());
        AddElementControls(new PageLabel(""), _search);

        var pixelsLabel = new PageLabel(Localization.Current.dmx_settings_pixels_title);
        _pixelsControl = new DmxPixelsControl();
        _pixelsRow = AddElementControls(pixelsLabel, _pixelsControl);

        var strobeLabel = new PageLabel(Localization.Current.dmx_settings_strobes_title);
        _strobeControl = new DmxStrobeControl();
        AddElementControls(strobeLabel, _strobeControl);


        _fanControlLabel = new PageLabel(Localization.Current.fan_by_dmx);
        _fanControl = new DmxFanControl();
        _fanRow = AddElementControls(_fanControlLabel, _fanControl);


        var minimumRuntimeLabel = new PageLabel(Localization.Current.sidebar_minimum_runtime);
        _runtime = new RuntimeComboBox();
        AddElementControls(minimumRuntimeLabel, _runtime);

        var inputSourceLabel = new PageLabel(Localization.Current.dmx_settings_input_source_title);
        _inputSelect = new DmxInputSelectComboBox();
        AddElementControls(inputSourceLabel, _inputSelect);

        var onFailureLabel = new PageLabel(Localization.Current.dmx_settings_on_failure_title);
        _failure = new DmxFailureComboBox();
        AddElementControls(onFailureLabel, _failure);

        var dimmerCurveLabel = new PageLabel(Localization.Current.dmx_channel_dimmer_curve);
        _dimmerCurve = new DmxDimmerCurveComboBox();
        _dimmerCurveRow = AddElementControls(dimmerCurveLabel, _dimmerCurve);

        var acFailureLabel = new PageLabel(Localization.Current.dmx_settings_ac_failure_title);
        _acFailure = new DmxAcFailureComboBox();
        AddElementControls(acFailureLabel, _acFailure);

        _sendLabel = new SelmerelLabel();
        AddElementControls(null, _sendLabel);

        _footprintLabel = new SelmerelLabel
        {
            Margin = new Thickness(12, 12),
            VerticalTextAlignment = TextAlignment.Start,
            HorizontalOptions = LayoutOptions.Fill,
        };
        // Goes into the row after the last added row without advancing _elementIndex, spanning
        // both columns and sizing that row to its text.
        _elementGrid.Children_Add(_footprintLabel, 0, _elementIndex);
        _elementGrid.RowDefinitions[_elementIndex].Height = GridLength.Auto;
        Grid.SetColumnSpan(_footprintLabel, 2);

        _sendingToast = new Frame
        {
            BackgroundColor = Microsoft.Maui.Graphics.Color.FromUint(0xDDAA22AA),
            VerticalOptions = LayoutOptions.End,
            TranslationY = SelmerelSizes.StandardHeight,
            Padding = new Thickness(20, 0),
            Content = new SelmerelLabel()
            {
                Text = Localization.Current.dmx_settings_send_wait_message,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
            },
        };
        // Sits in column 1 of the start-address row, bottom-aligned and shifted down by one
        // standard height, hidden until a send begins.
        _elementGrid.Children_Add(_sendingToast, 1, index);
    }

    private void AddressOffsetValueChangedHandler(int? oldValue, int? newValue)
    {
        // A null offset is ignored and the previous increment offset stays in effect.
        if (!newValue.HasValue)
        {
            return;
        }

        _addressControl.IncrementOffset = newValue.Value;
    }

    private void InitControls()
    {
        // Data must be set before Value is read, because OnModelChanged looks up the selected
        // entry in it.
        _models.Data = DmxModelRepository.GetModelData(SelmerelPref.talkbackplus);
        _models.NoSelectableValue = -1;
        _models.ValueChanged += ModelChangedCommandHandler;

        _controller = new DmxController(_strobeControl, _addressControl, _table, _search, _inputSelect, _failure,
            _acFailure, _dimmerCurveRow, _dimmerCurve, _pixelsRow, _pixelsControl, _fanRow, _fanControl);
        _controller.AX = true;
        // Any address change made through the controller during a send cancels and restarts that
        // send with the new address.
        _controller.AddressChanged += address => RestartSendIfNeeded();
        _controller.InputSelectChanged += inputSelect => RefreshCrmxLinkKey();
        _controller.FootprintsChanged += ControllerFootprintsChangedHandler;

        _sendButton.Clicked += SendButtonClickedHandler;
        Load();
        // Runs after Load so the link key button shows the saved key even if loading raised no
        // input-select change.
        RefreshCrmxLinkKey();

        // Puts every control into its idle state and sets the Send button and instruction texts
        // for the first time.
        IsSending = false;
    }

    protected override void OnDisappearing()
    {
        // Cancels first so the send loop stops; Save then also stops transmission before storing
        // the values.
        StopSend();
        Save();
        base.OnDisappearing();
    }

    #region Crmx Link Key

    private async void CrmxLinkKeyClickedHandler(object sender, EventArgs e)
    {
        var key = SelmerelPref.crmx_link_key;
        var mode = SelmerelPref.crmx_link_key_mode;
        var universe = SelmerelPref.crmx_link_key_universe;

        var popup = new CrmxLinkKeyPopup(key, mode, universe, true);
        var result = await SelmerelNavigation.Current.ShowPopup(popup);
        // Cancel leaves the stored key, mode and universe untouched.
        if (result == PopupResult.Cancel)
        {
            return;
        }

        key = popup.Key;
        mode = popup.Mode;
        universe = popup.Universe;

        // Ok2 clears the key but still stores the mode and universe picked in the popup; an empty
        // key makes the button read as not linked.
        if (result == PopupResult.Ok2)
        {
            key = "";
        }

        SelmerelPref.crmx_link_key = key;
        SelmerelPref.crmx_link_key_mode = mode;
        SelmerelPref.crmx_link_key_universe = universe;

        RefreshCrmxLinkKey();
    }

    private void RefreshCrmxLinkKey()
    {
        string key = SelmerelPref.crmx_link_key;
        // A null or empty key means no link, and the mode and universe are not shown.
        if (string.IsNullOrEmpty(key))
        {
            _crmxLinkKey.Text = Localization.Current.todo_crmx_dont_link;
            return;
        }

        // A true mode flag is shown as CRMX², false as CRMX Classic.
        var crmxMode = SelmerelPref.crmx_link_key_mode ? "CRMX²" : "CRMX Classic";
        _crmxLinkKey.Text = $"{key} {crmxMode} (Universe:{CrmxTools.GetLumenRadioUniverseName(SelmerelPref.crmx_link_key_universe)})";
    }

    #endregion

    #region Address Incrementing

    private void OnAddressIncrementing(bool increment)
    {
        // A decrement at the minimum address leaves the fixture number unchanged.
        if (_addressControl.Value == _addressControl.MinimumValue && !increment)
        {
            return;
        }

        var newFixtureNumber = _fixtureNumber.Value + (increment ? 1 : -1);
        // Steps the fixture number by one in the same direction as the address, e.g. 5 becomes 6
        // on increment; a step past Min or Max is dropped.
        if (newFixtureNumber < _fixtureNumber.Min || newFixtureNumber > _fixtureNumber.Max)
        {
            return;
        }

        _fixtureNumber.Value = newFixtureNumber;
    }

    private void OnAddressIncremented(bool increment)
    {
        // Same guard as OnAddressIncrementing: a decrement at the minimum address does nothing.
        if (_addressControl.Value == _addressControl.MinimumValue && !increment)
        {
            return;
        }

        UpdateCrmxLinkKeyValue(increment);
    }

    private void UpdateCrmxLinkKeyValue(bool increment)
    {
        var key = SelmerelPref.crmx_link_key;
        // With no link key set there is no universe to advance.
        if (string.IsNullOrEmpty(key))
        {
            return;
        }

        var maximum = _addressControl.MaximumValue;
        var minimum = _addressControl.MinimumValue;
        var value = _addressControl.Value;
        var step = _addressControl.Step;

        var mode = SelmerelPref.crmx_link_key_mode;
        var universe = SelmerelPref.crmx_link_key_universe;
        // The universe advances only after an increment that leaves the address at its minimum,
        // and only while the stored universe is 7 or less.
        if (increment && value == minimum && universe <= 7)
        {
            if (mode)
            {
                // CRMX² steps by one and goes from 7 back to 0, e.g. 3 becomes 4 and 7 becomes 0.
                universe = universe + 1 > 7 ? 0 : universe + 1;
            }
            else
            {
                // Classic steps by two and returns to 0 once past 6, e.g. 4 becomes 6 while 5 and
                // 6 become 0.
                universe = universe + 2 > 6 ? 0 : universe + 2;
            }
        }

        // Written back and redisplayed in every case once a key exists, even when the universe did
        // not change.
        SelmerelPref.crmx_link_key_universe = universe;
        RefreshCrmxLinkKey();
    }

    #endregion

    private void FixtureNumberValueChangedHandler(int? oldValue, int? newValue)
    {
        RestartSendIfNeeded();
    }

    private void ControllerFootprintsChangedHandler(List<string> footprints)
    {
        // Each footprint is separated from the next by a blank line.
        _footprintLabel.Text = string.Join("\n\n", footprints);
    }

    private bool IsSending
    {
        get => _isSending;
        set
        {
            _isSending = value;
            _models.IsEnabled = !_isSending;
            _inputSelect.IsEnabled = !_isSending;
            _failure.IsEnabled = !_isSending;
            _table.IsEnabled = !_isSending;
            _search.IsEnabled = !_isSending;
            // The address entry is made input-transparent and dimmed to 0.7 instead of being
            // disabled; the pixels control copies that opacity.
            _addressControl.AddressEntry.InputTransparent = _isSending;
            _addressControl.AddressEntry.Opacity = _isSending ? 0.7 : 1;
            _dimmerCurve.IsEnabled = !_isSending;
            _acFailure.IsEnabled = !_isSending;

            _strobeControl.IsSending = _isSending;
            _strobeControl.IsEnabled = !_isSending;
            _pixelsControl.IsEnabled = !_isSending;
            _pixelsControl.Opacity = _addressControl.AddressEntry.Opacity;

            _fanControl.IsEnabled = !_isSending;

            _sendButton.Text = _isSending ? Localization.Current.general_done : Localization.Current.general_send;
            string text;
            if (_isSending)
            {
                text = Localization.Current.dmx_settings_sending_2;
                // With the silent switch off, the first sending message is put above the second on
                // its own line.
                if (!_sendSilentSwitch.IsToggled)
                {
                    text = Localization.Current.dmx_settings_sending_1 + "\n" + text;
                }
            }
            else
            {
                text = Localization.Current.dmx_settings_send_instuction;
            }
            _sendLabel.Text = text;
            _sendSilentSwitch.IsEnabled = !_isSending;

            _sendingToast.IsVisible = _isSending;
        }
    }

    private void SendButtonClickedHandler(object sender, EventArgs e)
    {
        if (!IsSending)
        {
            // Runs the entry's completion step before StartSend, which reads _fixtureNumber.Value
            // in StartSendConfig.
            _fixtureNumber.OnCompleted();
            StartSend();
        }
        else
        {
            StopSend();
        }
    }

    private void RestartSendIfNeeded()
    {
        // Outside a send there is nothing to restart; the new values are used at the next Send.
        if (!IsSending)
        {
            return;
        }

        // The flag is read by the continuation in StartSend, which then calls StartSend again
        // instead of going idle.
        _sendRestarting = true;
        StopSend();
    }

    private void StopSend()
    {
        // Cancelling makes the pending Task.Delay in StartSend throw, which ends the loop and runs
        // the continuation.
        _sendTcs?.Cancel();
        _sendTcs = null;
    }

    private void StartSendConfig()
    {
        var address = _controller.Address;
        var pixels = _controller.Pixels;
        var table = _controller.Table;
        var strobe = _controller.Strobe;
        var failure = _controller.Failure;
        var acFailure = _controller.AcFailure;
        var inputSelect = _controller.InputSelect;
        var dimmer = _controller.Dimmer;
        var fixtureNumber = _fixtureNumber.Value.ToString();
        var fan = _controller.Fan;
        var runtime = _runtime.Value;

        var key = SelmerelPref.crmx_link_key;
        var mode = SelmerelPref.crmx_link_key_mode;
        var universe = SelmerelPref.crmx_link_key_universe;

        var silent = _sendSilentSwitch.IsToggled;
        // A null fixture number is passed when the fixture-number switch is off.
        if (!_fixtureNumberSwitch.IsToggled)
        {
            fixtureNumber = null;
        }
        DmxConfigSender.SendConfig(address, pixels, table, strobe, failure, acFailure, inputSelect, dimmer,
            fixtureNumber, key, mode, universe, silent, fan, runtime);
    }

    private void StopSendConfig()
    {
        CoreService.Current.StopTransmit();
    }

    private void StartSend()
    {
        // The UI locks before the token source exists, and the background task reads
        // _sendTcs.Token on each pass of the loop.
        IsSending = true;
        _sendTcs = new CancellationTokenSource();

        Task.Run(async () =>
        {
            // Clears the reported address so that any nonzero value seen later was reported after
            // this send began.
            CoreService.Current.Status.DMXAddress = 0;
            StartSendConfig();
            // Polls once a second for thirty passes; a nonzero address only hides the toast and
            // does not end the loop early.
            for (var i = 0; i < 30; i++)
            {
                await Task.Delay(1000, _sendTcs.Token);
                if (CoreService.Current.Status.DMXAddress != 0)
                {
                    MainThread.BeginInvokeOnMainThread(() => { _sendingToast.IsVisible = false; });
                }
            }
        }, _sendTcs.Token).ContinueWith(task =>
        {
            StopSendConfig();
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // Back on the main thread, a pending restart starts a new send; otherwise the page
                // goes back to its idle state.
                if (_sendRestarting)
                {
                    _sendRestarting = false;
                    StartSend();
                }
                else
                {
                    IsSending = false;
                }
            });
        });
    }

    private void Load()
    {
        _models.Value = SelmerelPref.dmx_light_model;
        // Runtime and fan are set to fixed values rather than read from preferences, and Save does
        // not store them.
        _runtime.Value = -2;

        // Applies the model's pixel counts and input sources before UpdateDmxData so the saved
        // values are loaded against that model.
        OnModelChanged();
        _controller.UpdateDmxData(SelmerelPref.dmx_address, SelmerelPref.dmx_pixels, SelmerelPref.dmx_strobe, 
            (DmxFan)(-2), SelmerelPref.dmx_table, SelmerelPref.dmx_inputselect, SelmerelPref.dmx_failure, SelmerelPref.dmx_dimmer_curve, 
            SelmerelPref.ac_failure);
    }

    private void ModelChangedCommandHandler()
    {
        OnModelChanged();
        // Validation runs after the new model's capabilities are applied to the controller.
        _controller.ValidateProfile();

        // The fan control and its label copy the fan row's visibility after the model change.
        _fanControl.IsVisible = _fanControlLabel.IsVisible = _fanRow.IsVisible;
    }

    private void OnModelChanged()
    {
        // Indexes Data by the selected value, so that value must be present in Data.
        var model = _models.Data[_models.Value];
        _controller.SetPixelsCount(model.PixelCountQuarter, model.PixelCountHalf, model.PixelCountAll);
        _controller.AX = model.HasTalkback;
        // The Titan flag is true only for the model whose Id is 8.
        _controller.IsTitan = model.Id == 8;
        _controller.UpdateInputSource(model.HasXLR, model.HasTalkback);
        _controller.HasFan = model.HasFan;
    }

    private void Save()
    {
        // Stops transmission before the preferences are written; fixture number, fan, runtime and
        // the link key are not stored here.
        CoreService.Current.StopTransmit();
        SelmerelPref.dmx_light_model = _models.Value;
        SelmerelPref.dmx_address = _controller.Address;
        SelmerelPref.dmx_table = _controller.Table;
        SelmerelPref.dmx_inputselect = _controller.InputSelect;
        SelmerelPref.dmx_failure = _controller.Failure;
        SelmerelPref.dmx_dimmer_curve = _controller.Dimmer;
        SelmerelPref.ac_failure = _controller.AcFailure;
        SelmerelPref.dmx_pixels = _controller.Pixels;
        SelmerelPref.dmx_strobe = _controller.Strobe;
        SelmerelPref.dmx_random_flashing = _sendSilentSwitch.IsToggled;
    }

    private void FixtureNumberSwitchToggledHandler(object sender, ToggledEventArgs e)
    {
        // Turning the switch off only disables the entry; StartSendConfig then sends a null
        // fixture number.
        _fixtureNumber.IsEnabled = e.Value;
    }
    
    private class PageLabel : SelmerelLabel
    {
        /// <summary>
        /// Labels built with this type sit vertically centered beside their control in each row.
        /// </summary>
        public PageLabel(string text)
        {
            Text = text;
            VerticalOptions = LayoutOptions.Center;
        }
    }
}
