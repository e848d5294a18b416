/*
 * Builds the visual tree of the multi-light settings page and wires each control to its handler.
 * CreateContent runs once, from the constructor, after UpdateData has filled the aggregated data.
 * It appends a header grid, a row of reset buttons and a settings grid to one shared black
 * StackLayout, which then becomes the scroll content. The selected lights' product and firmware
 * checks decide which rows are added. Hidden controls are still created and kept in fields,
 * because the update and handler code reads their IsVisible. The build ends by handing the DMX
 * controls to a DmxController, whose events the constructor subscribes to afterwards.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Controls.Shapes;

namespace JaldaLin
{
    public partial class MultiLightPage
    {
        /// <summary>
        /// Shared factory for the caption part of a settings row. Word wrap lets a long localized
        /// caption take extra lines instead of being cut off.
        /// </summary>
        Label CreateLabel(string title)
        {
            var label = new SelmerelLabel { Text = title, VerticalOptions = LayoutOptions.Center, LineBreakMode = LineBreakMode.WordWrap, VerticalTextAlignment = TextAlignment.Start };
            return label;
        }

        /// <summary>
        /// _content must exist before the three builders run, because each one appends its section
        /// to it. The order of the calls is the top-to-bottom order of the sections on the page.
        /// </summary>
        void CreateContent()
        {
            Title = Localization.Current.target_all_lights;
            _content = new StackLayout { BackgroundColor = Colors.Black };
            CreateHeader();
            CreateResetControls();
            CreateGridControls();
            SetScrollContent(_content);
        }

        void CreateHeader()
        {
            // The icon is added at cell 0, 0 and then spans two columns and two rows. The
            // remaining header controls are therefore placed from column 2 onward.
            var header = new LightHeader(2, 7);

            var headerIconImage = new Image { Source = ResourceHelper.GetImageSource("icon_several_lamps.png"), Margin = SelmerelSizes.Spacing };
            {
                header.Children_Add(headerIconImage, 0, 0);
                Grid.SetColumnSpan(headerIconImage, 2);
                Grid.SetRowSpan(headerIconImage, 2);
            }

            // Shows the selection size, for example "3 " followed by the localized suffix for
            // three lights. Tail truncation keeps it on one line within its four-column span.
            _lightsCountLabel = new SelmerelLabel { Text = $"{SelectedLights?.Count} {Localization.Current.lights_selected}", VerticalTextAlignment = TextAlignment.Center, LineBreakMode = LineBreakMode.TailTruncation, Margin = new Thickness(SelmerelSizes.Spacing, 0, 0, 0) };
            header.Children_Add(_lightsCountLabel, 2, 0);
            Grid.SetColumnSpan(_lightsCountLabel, 4);

            _identifyButton = new SelmerelImageButton("icon_identify.png", false, false);
            _identifyButton.Clicked += IdentifyButtonClickedHandler;
            header.Children_Add(_identifyButton, 6, 0);

            _dmxInputSelectComboBox = new DmxInputSelectImageComboBox { Margin = new Thickness(SelmerelSizes.Spacing / 2, 0, 0, 0) };
            header.Children_Add(_dmxInputSelectComboBox, 2, 1);

            var dmxInputSelectBoxView = new BoxView { BackgroundColor = SelmerelColors.DefaultBackgroundColor, WidthRequest = SelmerelSizes.Spacing / 2, HorizontalOptions = LayoutOptions.Start };
            header.Children_Add(dmxInputSelectBoxView, 2, 0);
            Grid.SetRowSpan(dmxInputSelectBoxView, 3);

            _theftAlarmButton = new SelmerelImageButton("icon_alarm_disarmed.png", false, false);
            _theftAlarmButton.Clicked += TheftAlarmButtonClickedHandler;
            // The button is visible only when every selected light has a theft alarm. With a mixed
            // selection it stays hidden, and UpdateControlsImpl only syncs its icon and selection
            // while it is visible.
            _theftAlarmButton.IsVisible = SelectedLights.All(l => l.HasTheftAlarm());
            header.Children_Add(_theftAlarmButton, 3, 1);

            _runtimeComboBox = new RuntimeComboBox(false);
            _runtimeComboBox.ValueChanged += RuntimeComboBoxValueChangedHandler;
            header.Children_Add(_runtimeComboBox, 5, 1);

            // The power and standby buttons are both placed in cell 6, 1. UpdateControlsImpl makes
            // the standby button visible exactly when the power button is hidden, so only one of
            // them occupies the cell at a time.
            _powerButton = new SelmerelImageButton("icon_poweron.png", false, false);
            _powerButton.Clicked += PowerButtonClickedHandler;
            header.Children_Add(_powerButton, 6, 1);

            _standbyButton = new SelmerelImageButton("icon_power_standby.png", false, false);
            _standbyButton.Clicked += StandbyButtonClickedHandler;
            header.Children_Add(_standbyButton, 6, 1);

            _content.Children.Add(header);
        }

        void CreateResetControls()
        {
            // Two equal star columns split the reset row in half. The second auto-height row is
            // used only by the unbond button.
            var grid = new Grid
            {
                ColumnSpacing = SelmerelSizes.Spacing,
                RowSpacing = 0,
                RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                    },
                ColumnDefinitions =
                    {
                        new ColumnDefinition {Width = GridLength.Star },
                        new ColumnDefinition {Width = GridLength.Star },
                    },
            };

            _resetLightsButton = new SelmerelButton { Text = Localization.Current.reset_lights_button, HorizontalOptions = LayoutOptions.Fill };
            _resetLightsButton.Clicked += ResetLightsButtonClickedHandler;
            _crmxUnpairButton = new SelmerelButton { Text = Localization.Current.reset_lights_crmx_unpair };
            _crmxUnpairButton.Clicked += CrmxUnpairButtonHandler;
            grid.Children.Add(_resetLightsButton);
            Grid.SetColumn(_resetLightsButton, 0);
            Grid.SetRow(_resetLightsButton, 0);
            grid.Children.Add(_crmxUnpairButton);
            Grid.SetColumn(_crmxUnpairButton, 1);
            Grid.SetRow(_crmxUnpairButton, 0);

            // Visibility starts from whether any selected light is bonded and is refreshed in
            // UpdateControlsImpl. The button only enters the grid, and only gets its click
            // handler, when at least one light passes ProductId.IsEsp32. In that case it spans
            // both columns of the second row.
            _unbondBluetoothButton = new SelmerelButton()
            {
                Text = "Unbond Bluetooth",
                IsVisible = SelectedLights.Any(x => x.BluetoothBonded),
                Margin = new Thickness(0, SelmerelSizes.Spacing, 0, 0),
            };
            if (AnyEsp32)
            {
                _unbondBluetoothButton.Clicked += UnbondBluetoothHandler;
                grid.Children.Add(_unbondBluetoothButton);
                Grid.SetColumn(_unbondBluetoothButton, 0);
                Grid.SetRow(_unbondBluetoothButton, 1);
                Grid.SetColumnSpan(_unbondBluetoothButton, 2);
            }

            _content.Children.Add(grid);
        }

        void CreateGridControls()
        {
            _elementGrid = new ElementGrid(17, 2, 5)
            {
                BackgroundColor = SelmerelColors.DarkGrayColor,
                Padding = new Thickness(SelmerelSizes.Spacing, 0, SelmerelSizes.Spacing, SelmerelSizes.Spacing)
            };

            // This counter is incremented only when a row is actually added. Rows skipped by the
            // conditions below therefore leave no empty slot in the element grid.
            var rowIndex = 0;

            // The lock row needs three conditions together: the bridge passes
            // CheckFirmwareVersion_5_14_0, at least one light passes it, and every light has a
            // theft alarm or passes IsNyxWithPowerStation. UpdateControlsImpl repeats exactly this
            // check before touching _lockUIButton, which stays null when the row is not built.
            if (BridgeData.Current.CheckFirmwareVersion_5_14_0())
            {
                if (SelectedLights.Any(l => l.CheckFirmwareVersion_5_14_0()))
                {
                    if (SelectedLights.All(l => l.HasTheftAlarm() || l.IsNyxWithPowerStation()))
                    {
                        _lockUILabel = new SelmerelLabel
                        {
                            Text = "Lock/Unlock",
                            VerticalOptions = LayoutOptions.Center,
                            LineBreakMode = LineBreakMode.TailTruncation,
                            VerticalTextAlignment = TextAlignment.Center,
                            HeightRequest = SelmerelSizes.StandardHeight,
                        };
                        _lockUIButton = new SelmerelButton(false) { Text = Localization.Current.todo_lock_control_panel };
                        _lockUIButton.Clicked += LockUiButtonClickedHandler;
                        _elementGrid.AddElementControls(rowIndex++, 0, _lockUILabel, _lockUIButton);
                    }
                }
            }

            {
                var label = new SelmerelLabel { Text = Localization.Current.lights_dmx_settings_header, VerticalOptions = LayoutOptions.Center, LineBreakMode = LineBreakMode.TailTruncation, VerticalTextAlignment = TextAlignment.Center, HeightRequest = 35 };
                _elementGrid.AddElementControls(rowIndex++, 0, label);
            }
            var dmxAddressLabel = CreateLabel(Localization.Current.lights_dmx_address);
            _dmxAddressControl = new DmxAddressEntry(512) { SelectAllOnFocus = true, BackgroundColor = SelmerelColors.GrayColor, TextColor = Colors.White, Keyboard = Keyboard.Numeric, VerticalOptions = LayoutOptions.Center, WidthRequest = 100, HorizontalTextAlignment = TextAlignment.Center };
            var autoAddressButton = new SelmerelButton(false) { Text = Localization.Current.lights_autoaddress };
            autoAddressButton.Clicked += DmxAutoAddressButtonClickedHandler;
            // Three equal columns: the address entry takes the first third, and the auto-address
            // button spans the other two.
            var addressGrid = new Grid
            {
                ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    },
            };
            addressGrid.Children_Add(_dmxAddressControl, 0, 0);
            addressGrid.Children_Add(autoAddressButton, 1, 0);
            Grid.SetColumnSpan(autoAddressButton, 2);
            _elementGrid.AddElementControls(rowIndex++, dmxAddressLabel, addressGrid);

            {
                var linkControl = CrmxNavigation.CreateButton_LinkWithKeyCommand141_1510(() => SelectedLights);
                _elementGrid.AddElementControls(rowIndex++, CreateLabel(""), linkControl);
            }

            // Computed once at build time. When the lights differ in pixel counts, the pixel and
            // strobe controls are created inactive and the table and profile controls disabled,
            // and nothing here changes that later.
            var samePixels = SamePixels();

            var pixelsLabel = CreateLabel(Localization.Current.dmx_settings_pixels_title);
            _dmxPixelsControl = new DmxPixelsControl { IsActive = samePixels };
            var pixelsRowItem = _elementGrid.AddElementControls(rowIndex++, pixelsLabel, _dmxPixelsControl);

            var strobeLabel = CreateLabel(Localization.Current.lights_dmx_strobe);
            _strobeControl = new DmxStrobeControl { IsActive = samePixels };
            _elementGrid.AddElementControls(rowIndex++, strobeLabel, _strobeControl);

            var fanByDmxLabel = CreateLabel(Localization.Current.fan_by_dmx);
            // The fan control is always created but only gets a row when the firmware checks pass
            // and some light is a Fresnel. Otherwise dmxFanRowItem stays null and is passed to
            // DmxController as null.
            _dmxFan = new DmxFanControl();
            _dmxFan.FanChanged += FresnelDmxFanValueChangedHandler;
            ElementGridRow dmxFanRowItem = null;
            if (BridgeData.Current.CheckFirmwareVersion_5_14_0())
            {
                if (SelectedLights.Any(l => l.CheckFirmwareVersion_5_14_0() && l.IsFresnel()))
                {
                    dmxFanRowItem = _elementGrid.AddElementControls(rowIndex++, fanByDmxLabel, _dmxFan);
                }
            }

            var dmxTableLabel = CreateLabel(Localization.Current.lights_dmx_table);
            var dmxTableComboBox = new DmxTableComboBox { IsEnabled = samePixels };
            // The lambda reads the _dmxController field when the button runs it, not now. That is
            // why it can be created before the controller is assigned at the end of this method.
            var dmxProfileButton = new DmxSearchButton(() => _dmxController.SearchProfile()) { IsEnabled = samePixels };
            _elementGrid.AddElementControls(rowIndex++, CreateLabel(""), dmxProfileButton);
            _elementGrid.AddElementControls(rowIndex++, dmxTableLabel, dmxTableComboBox);

            var dmxFailureLabel = CreateLabel(Localization.Current.lights_dmx_failure);
            var dmxFailureComboBox = new DmxFailureComboBox();
            _elementGrid.AddElementControls(rowIndex++, dmxFailureLabel, dmxFailureComboBox);

            var dmxDimmerCurveLabel = CreateLabel(Localization.Current.dmx_channel_dimmer_curve);
            var dmxDimmerCurveComboBox = new DmxDimmerCurveComboBox();
            var dmxDimmerCurveItem = _elementGrid.AddElementControls(rowIndex++, dmxDimmerCurveLabel, dmxDimmerCurveComboBox);

            _acFailureLabel = CreateLabel(Localization.Current.lights_ac_fail);
            _acFailureControl = new DmxAcFailureComboBox();
            // Both the label and the combo box are hidden as soon as any selected light has ProdId
            // 46 (AnyNyx), and in that case no row is added for them.
            _acFailureLabel.IsVisible = _acFailureControl.IsVisible = !AnyNyx;
            if (_acFailureControl.IsVisible)
            {
                _elementGrid.AddElementControls(rowIndex++, _acFailureLabel, _acFailureControl);
            }

            // Starts true and drops to false at the first light whose product is unknown or
            // reports a PixelCountAll of 1, then stops scanning. An empty selection leaves it
            // true. Example: lights with PixelCountAll 4, 1 and 8 stop at the second light with
            // the value false.
            var everyLightHaveMoreThanSinglePixel = true;
            foreach (var light in SelectedLights)
            {
                var product = ProductRepository.GetProduct(light.ProdId, light.HwRev);
                if (product == null)
                {
                    everyLightHaveMoreThanSinglePixel = false;
                }
                else if (product.PixelCountAll == 1)
                {
                    everyLightHaveMoreThanSinglePixel = false;
                }
                if (!everyLightHaveMoreThanSinglePixel)
                {
                    break;
                }
            }

            _turnBy180Label = CreateLabel(Localization.Current.todo_turn_by + " 180°");
            _turnBy180Control = new SwitchButton();
            // The turn row appears only when every light has more than one pixel and every light
            // passes CheckFirmwareVersion(5, 10, 16).
            _turnBy180Control.IsVisible = everyLightHaveMoreThanSinglePixel && SelectedLights.All(l => l.CheckFirmwareVersion(5, 10, 16));
            _turnBy180Control.Toggled += TurnBy180ControlToggledHandler;
            if (_turnBy180Control.IsVisible)
            {
                _elementGrid.AddElementControls(rowIndex++, _turnBy180Label, _turnBy180Control);
            }

            _pwmLabel = CreateLabel(Localization.Current.lights_pwm_freq);
            _pwmButton = new LightPwmButton();
            _pwmButton.Clicked += ShowAntiFlickerPopupHandler;
            _pwmButton.IsVisible = _pwmLabel.IsVisible = SelectedLights.All(l => l.HasPwm());
            if (_pwmButton.IsVisible)
            {
                _elementGrid.AddElementControls(rowIndex++, _pwmLabel, _pwmButton);
            }

            // This is the same bridge-plus-every-light firmware check that UpdateControlsImpl
            // uses. Keeping the two identical is what guarantees _enableBlueModeButton is non-null
            // whenever that method touches it.
            if (BridgeData.Current.CheckFirmwareVersion_5_14_0())
            {
                if (SelectedLights.TrueForAll(l => l.CheckFirmwareVersion_5_14_0()))
                {
                    _enableBlueModeLabel = CreateLabel(LocalizationTodo.TODO("Enable blue mode by IR"));
                    _enableBlueModeButton = new SwitchButton() { ColumnSpacing = SelmerelSizes.Spacing };
                    _enableBlueModeButton.Toggled += EnableBlueModeByIRToggledHandler;
                    _elementGrid.AddElementControls(rowIndex++, _enableBlueModeLabel, _enableBlueModeButton);
                }
            }
            {
                _fresnelBatteryPriorityLabel = CreateLabel("Battery Priority");
                _fresnelBatteryPriorityComboBox = new BatteryModeComboBox();
                _fresnelBatteryPriorityComboBox.ValueChanged += FresnelBatteryPriorityComboBoxValueChangedHandler;
                // Battery priority requires every light to be a Leo Fresnel. Fan mode below only
                // requires every light to be a Fresnel.
                _fresnelBatteryPriorityComboBox.IsVisible = SelectedLights.All(l => l.IsLeoFresnel());
                if (_fresnelBatteryPriorityComboBox.IsVisible)
                {
                    _elementGrid.AddElementControls(rowIndex++, _fresnelBatteryPriorityLabel, _fresnelBatteryPriorityComboBox);
                }

                _fresnelFanModeLabel = CreateLabel("Fan Mode");
                _fresnelFanModeComboBox = new FanModeComboBox();
                _fresnelFanModeComboBox.ValueChanged += FresnelFanModeComboBoxValueChangedHandler;
                _fresnelFanModeComboBox.IsVisible = SelectedLights.All(l => l.IsFresnel());
                if (_fresnelFanModeComboBox.IsVisible)
                {
                    _elementGrid.AddElementControls(rowIndex++, _fresnelFanModeLabel, _fresnelFanModeComboBox);
                }
            }

            {
                _outputGainLabel = CreateLabel("Output Gain");
                _outputGainControl = new SwitchButton();
                _outputGainControl.IsVisible = SelectedLights.All(l => l.HasOutputGain());
                _outputGainControl.Toggled += OutputGainControlToggledHandler;
                if (_outputGainControl.IsVisible)
                {
                    _elementGrid.AddElementControls(rowIndex++, _outputGainLabel, _outputGainControl);
                }
            }

            _content.Children.Add(_elementGrid);

            // The controller receives the shared DMX controls, including the header's input-select
            // combo box and the possibly null fan row. Its change events are subscribed in
            // InitDmxHandlers, and UpdateControlsImpl pushes values into it. IsTitan is set when
            // any light has ProdId 38. HasFan requires every light to be a Fresnel, unlike the fan
            // row above, which appears when any light qualifies.
            _dmxController = new DmxController(
                _strobeControl,
                _dmxAddressControl,
                dmxTableComboBox,
                dmxProfileButton,
                _dmxInputSelectComboBox,
                dmxFailureComboBox,
                _acFailureControl,
                dmxDimmerCurveItem,
                dmxDimmerCurveComboBox,
                pixelsRowItem,
                _dmxPixelsControl,
                dmxFanRowItem,
                _dmxFan)
            {
                IsTitan = SelectedLights.Any(l => l.ProdId == 38),
                AX = true,
                HasFan = SelectedLights.All(l => l.IsFresnel()),
            };
        }
    }
}
