/*
 * Edits and sends one blackout configuration at a time to a set of DMX lights. The constructor
 * pairs each light with an entry of Blackout.Configurations (reordering the lights by address
 * first), then SelectConfiguration loads the chosen light's current values into _data. Next,
 * CreateControls builds one grid row per setting, and DmxController pushes _data into those
 * controls. Choosing another entry in the name box reloads _data and the controls through the same
 * path. SendHandler sends only the settings whose control differs from the light's current value,
 * then can step to the next light.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace JaldaLin
{
    public class BlackoutLightPage : SelmerelPage
    {
        private DmxController _controller;
        private ElementGrid _elementGrid;
        
        private BlackoutAddressControl _addressControl;
        private DmxInputSelectComboBox _inputSelectControl;
        private DmxPixelsControl _pixelsControl;
        private DmxStrobeControl _strobeControl;
        private DmxFanControl _fanControl;
        private ElementGridRow _fanRow;
        private DmxTableComboBox _tableControl;
        private DmxFailureComboBox _failureControl;
        private DmxDimmerCurveComboBox _dimmerControl;

        private DmxAcFailureComboBox _acFailureControl;
        private RuntimeComboBox _runtimeControl;
        private TextComboBox<int> _nameControl;
        private Label _dimmerLabel;
        private Label _pixelsLabel;
        private ElementGridRow _dimmerRow;
        private ElementGridRow _pixelsRow;

        private Switch _addressSwitch;
        private Switch _pixelsSwitch;
        private Switch _strobeSwitch;
        private Switch _tableSwitch;
        private Switch _failureSwitch;
        private Switch _dimmerSwitch;
        private Switch _acFailureSwitch;
        private Switch _runtimeSwitch;

        /// <summary>
        /// Its order decides which configuration each light is paired with: light i goes with
        /// Blackout.Configurations[i] unless _singleLight is set.
        /// </summary>
        private IEnumerable<ILight> _lights;
        /// <summary>
        /// Holds the values read from the selected light together with the target configuration. It
        /// is cleared and refilled on every selection, so it only ever describes the current light.
        /// </summary>
        private readonly BlackoutData _data;
        private ILight _currentLight;
        private readonly bool _singleLight;
        private Label _nameLabel;

        /// <summary>
        /// Either an entry of Blackout.Configurations or, in single-light mode with no address
        /// match, a new default instance that is in no list.
        /// </summary>
        private BlackoutConfiguration _currentConfiguration;

        public BlackoutLightPage(IEnumerable<ILight> lights, bool singleLight = false)
        {
            _singleLight = singleLight;
            _lights = lights;

            _data = new BlackoutData();

            Title = "Blackout Configuration";

            // Order matters: CreateControls tests whether _currentConfiguration is in the list and
            // reads _data.Runtime, so a selection must exist first. CreateDmxController takes the
            // controls, so it must run after CreateControls.
            if (_lights.Count() > 1)
                SortLights();

            SelectConfiguration(0);

            CreateControls();
            CreateDmxController();

            var navigationBarButton = new SelmerelButton(false)
            {
                Text = "Back to Blackout",
                Command = new Command(Blackout.ExitToBlackout),
                BackgroundColor = Colors.Transparent
            };
            AddNavigationBarItem(navigationBarButton);
        }

        /// <summary>
        /// Builds the new light order one configuration at a time. It tries an unused light whose
        /// DmxAddress equals the configuration's Address, then the light at the same index, then
        /// the first unused light. Example: configs with addresses 10 and 20 and lights addressed
        /// 20, 5, 10 give [light10, light20]. The light at 5 is dropped because only two
        /// configurations exist.
        /// </summary>
        private void SortLights()
        {
            var configs = Blackout.Configurations;
            var temp = new List<ILight>();
            foreach (var config in configs)
            {
                var light = _lights.FirstOrDefault(l => config.Address == l.DmxAddress && !temp.Contains(l));
                if (light == null)
                {
                    var index = configs.IndexOf(config);
                    light = _lights.ElementAtOrDefault(index);
                    if (light == null || temp.Contains(light))
                        light = _lights.FirstOrDefault(l => !temp.Contains(l));
                }
                // All lights are used up, so any remaining configurations get no light and the
                // list ends shorter than Configurations.
                if (light == null)
                    break;
                temp.Add(light);
            }
            _lights = temp;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            CheckConfiguration();
        }

        /// <summary>
        /// Warns when the target configuration asks for pixels, table or strobe values that the
        /// controller's current values don't match. It also warns when the product reports one
        /// pixel segment in all mode yet a pixel value above zero is set. Fields left null in the
        /// configuration are never compared.
        /// </summary>
        private void CheckConfiguration()
        {
            var pixels = (int)_data.Pixels.Get();
            var pixelsAllLight = _data.PixelCountAll.Get();
            
            var table = _controller.Table != _currentConfiguration.Table && _currentConfiguration.Table != null;
            var strobe = _controller.Strobe != _currentConfiguration.Strobe && _currentConfiguration.Strobe != null;
            
            // && binds tighter than ||, so the null check only guards the Pixels comparison. The
            // other three conditions stand on their own.
            if (_controller.Pixels != _currentConfiguration.Pixels && _currentConfiguration.Pixels != null || (pixelsAllLight == 1 && pixels > 0) || table || strobe)
                SelmerelNavigation.Current.DisplayAlert("Сonfiguration not compatible with selected lights");
        }

        /// <summary>
        /// First each light's current values are appended to _data, then the configuration's values
        /// are applied with SetValue. After that, _data holds both what the light has now and what
        /// should be sent.
        /// </summary>
        private void UpdateData(IEnumerable<ILight> lights, BlackoutConfiguration configuration)
        {
            _data.Clear();
            
            if (_lights != null)
            {
                foreach (var light in lights)
                {
                    _data.Address.Add(light.DmxAddress);
                    _data.Pixels.Add(light.DmxPixels);
                    _data.Strobe.Add(light.DmxStrobe);
                    _data.Table.Add(light.DmxTable);
                    _data.Failure.Add(light.DmxFail);
                    _data.DimmerCurve.Add(light.DmxDimmerCurve);
                    _data.AcFailure.Add(light.AcFailure);
                    _data.Runtime.Add(light.Runtime);

                    var hasXlr = false;
                    var pixelCountQuarter = 1;
                    var pixelCountHalf = 1;
                    var pixelCountAll = 1;

                    // An unknown product keeps the defaults: no XLR and a pixel count of 1 for
                    // quarter, half and all.
                    var product = ProductRepository.GetProduct(light.ProdId, light.HwRev);
                    if (product is not null)
                    {
                        hasXlr = product.HasXLR;
                        pixelCountQuarter = product.PixelCountQuarter;
                        pixelCountHalf = product.PixelCountHalf;
                        pixelCountAll = product.PixelCountAll;
                    }       
                    
                    _data.PixelCountQuarter.Add(pixelCountQuarter);
                    _data.PixelCountHalf.Add(pixelCountHalf);
                    _data.PixelCountAll.Add(pixelCountAll);
                    _data.HasXlr.Add(hasXlr);
                }
            }
            
            var configData = configuration;
            _data.Address.SetValue(configData.Address);
            _data.Pixels.SetValue(configData.Pixels);
            _data.Strobe.SetValue(configData.Strobe);
            _data.Table.SetValue(configData.Table);
            _data.Failure.SetValue(configData.Failure);
            _data.DimmerCurve.SetValue(configData.DimmerCurve);
            _data.AcFailure.SetValue(configData.AcFailure);
            _data.Runtime.SetValue(configData.Runtime);

            // When the collected pixel counts aren't all the same, the counts fall back to 1. This
            // makes SetPixelsCount treat the lights as having a single pixel segment.
            if (!SamePixels())
            {
                _data.PixelCountQuarter.SetValue(1);
                _data.PixelCountHalf.SetValue(1);
                _data.PixelCountAll.SetValue(1);
            }
        }
        
        private bool SamePixels()
        {
            return _data.PixelCountQuarter.Same && _data.PixelCountHalf.Same && _data.PixelCountAll.Same;
        }

        /// <summary>
        /// Lays out one row per setting: label in column 0, control in column 1, and a hidden
        /// switch in column 2. The row index only moves forward, so optional rows (name, fan) shift
        /// everything below them.
        /// </summary>
        private void CreateControls()
        {
            // This is false when single-light mode created a fresh configuration. In that case no
            // address list is given to the address control and no name box is shown.
            var currentConfigurationContains = Blackout.Configurations.Contains(_currentConfiguration);
            var addressList = currentConfigurationContains ? Blackout.Configurations.Where(x => x.Address.HasValue).Select(x => x.Address.Value) : null;
            
            _elementGrid = new ElementGrid(11, 2, 5)
            {
                Padding = SelmerelSizes.Spacing
            };
            _elementGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            var index = 0;

            var names = Blackout.Configurations.Select(x => x.Name ?? string.Empty).ToList();

            if (names.Any(x => !string.IsNullOrEmpty(x)) && currentConfigurationContains)
            {
                // The blank entry takes key 0, so key k in the name box means
                // Blackout.Configurations[k - 1]. Example: three names give keys 0 to 3, and key 2
                // selects index 1.
                names.Insert(0, string.Empty);
                var namesDict = names.Select((x, i) => new { x, i }).ToDictionary(p => p.i, p => p.x);
                _nameLabel = new SelmerelLabel { Text = Localization.Current.general_name };
                _nameControl = new TextComboBox<int> { Data = namesDict };
                _nameControl.ValueChanged += CurrentConfigurationChanged;

                _elementGrid.AddElementControls(index, _nameLabel, _nameControl);
                index++;
            }

            var addressLabel = new SelmerelLabel { Text = Localization.Current.dmx_settings_start_from_title };
            _addressControl = new BlackoutAddressControl(addressList);
            _elementGrid.AddElementControls(index, addressLabel, _addressControl);
            _addressSwitch = AddSwitch(index);
            
            _pixelsLabel = new SelmerelLabel { Text = Localization.Current.dmx_settings_pixels_title };
            _pixelsControl = new DmxPixelsControl();
            _pixelsRow = _elementGrid.AddElementControls(++index, _pixelsLabel, _pixelsControl);
            _pixelsSwitch = AddSwitch(index);

            var strobeLabel = new SelmerelLabel { Text = Localization.Current.lights_dmx_strobe };
            _strobeControl = new DmxStrobeControl();
            _elementGrid.AddElementControls(++index, strobeLabel, _strobeControl);
            _strobeSwitch = AddSwitch(index);

            // The fan row is only added on newer bridge firmware and gets no switch. Otherwise
            // _fanRow and _fanControl stay null when handed to DmxController.
            if (BridgeData.Current.CheckFirmwareVersion_5_14_0())
            {
                var textFanSpeed = Localization.Current.fan_by_dmx;
                var fanLabel = new SelmerelLabel { Text = textFanSpeed };
                _fanControl = new DmxFanControl();
                _fanRow = _elementGrid.AddElementControls(++index, fanLabel, _fanControl);
            }

            var tableLabel = new SelmerelLabel { Text = Localization.Current.lights_dmx_table };
            _tableControl = new DmxTableComboBox();
            _elementGrid.AddElementControls(++index, tableLabel, _tableControl);
            _tableSwitch = AddSwitch(index);

            var failureLabel = new SelmerelLabel { Text = Localization.Current.lights_dmx_failure };
            _failureControl = new DmxFailureComboBox();
            _elementGrid.AddElementControls(++index, failureLabel, _failureControl);
            _failureSwitch = AddSwitch(index);

            _dimmerLabel = new SelmerelLabel { Text = Localization.Current.dmx_channel_dimmer_curve };
            _dimmerControl = new DmxDimmerCurveComboBox();
            _dimmerRow = _elementGrid.AddElementControls(++index, _dimmerLabel, _dimmerControl);
            _dimmerSwitch = AddSwitch(index);
            
            var acFailureLabel = new SelmerelLabel { Text = Localization.Current.lights_ac_fail };
            _acFailureControl = new DmxAcFailureComboBox();
            _elementGrid.AddElementControls(++index, acFailureLabel, _acFailureControl);
            _acFailureSwitch = AddSwitch(index);

            // Not placed in the grid; it only exists to fill DmxController's input-select slot.
            _inputSelectControl = new DmxInputSelectComboBox();
            
            var runtimeLabel = new SelmerelLabel { Text = "Runtime" };
            _runtimeControl = new RuntimeComboBox(false);
            _elementGrid.AddElementControls(++index, runtimeLabel, _runtimeControl);
            _runtimeControl.Value = _data.Runtime.Get();
            _runtimeSwitch = AddSwitch(index);
            
            var sendButton = new SelmerelButton(false)
            {
                Text = "Send",
                Command = new Command(() => { SendHandler(); })
            };
            _elementGrid.AddElementControls(++index, sendButton);
            Grid.SetColumnSpan(sendButton, 3);

            SetScrollContent(_elementGrid);
        }

        /// <summary>
        /// Ignores the blank entry (0) and any key above the number of lights, because there can be
        /// more configurations than lights. Example: with 2 lights, key 3 does nothing.
        /// </summary>
        private void CurrentConfigurationChanged()
        {
            if (_nameControl.Value < 1 || _nameControl.Value > _lights.Count())
                return;
            SelectConfiguration(_nameControl.Value - 1);
            UpdateControls();
            CheckConfiguration();
        }

        /// <summary>
        /// The index picks the light, and also picks the configuration unless _singleLight is set.
        /// In single-light mode the configuration is matched by DmxAddress instead. ElementAt
        /// throws if the index is past the end of either list.
        /// </summary>
        private void SelectConfiguration(int index)
        {
            _currentLight = _lights.ElementAt(index);
            _currentConfiguration = !_singleLight 
                ? Blackout.Configurations.ElementAt(index)
                : Blackout.Configurations.FirstOrDefault(x => x.Address == _currentLight.DmxAddress) ?? new BlackoutConfiguration();
            
            UpdateData(new[] { _currentLight }, _currentConfiguration);
        }

        /// <summary>
        /// Every switch starts toggled on and hidden, so by default SendHandler treats each setting
        /// as enabled.
        /// </summary>
        private Switch AddSwitch(int elementIndex)
        {
            var switchAdd = new Switch
            {
                VerticalOptions = LayoutOptions.Center,
                OnColor = SelmerelColors.AccentColor,
                Margin = new Thickness(SelmerelSizes.Spacing, 0),
                IsToggled = true,
                IsVisible = false
            };

            _elementGrid.Children_Add(switchAdd, 2, elementIndex);
            return switchAdd;
        }

        private void CreateDmxController()
        {
            _controller = new DmxController(_strobeControl, _addressControl, _tableControl, null, _inputSelectControl, 
                _failureControl, _acFailureControl, _dimmerRow, _dimmerControl, _pixelsRow, _pixelsControl, _fanRow, 
                _fanControl)
            {
                AX = true,
                IsTitan = (_lights?.Any(l => l.ProdId == 38)) == true
            };
            
            // Pixel counts must reach the controller before UpdateControls pushes the pixel value,
            // because the controller checks PixelCountAll when sending.
            _controller.SetPixelsCount(_data.PixelCountQuarter.Get(), _data.PixelCountHalf.Get(), _data.PixelCountAll.Get());
            
            UpdateControls();
        }

        private void UpdateControls()
        {            
            var address = _data.Address.Get();
            var pixels = _data.Pixels.Get();
            var table = _data.Table.Get();
            var failure = _data.Failure.Get();
            var dimmerCurve = _data.DimmerCurve.Get();
            var acFailure = _data.AcFailure.Get();
            var strobe = _data.Strobe.Get();
            
            _controller.UpdateDmxData(address, pixels, strobe, (DmxFan)(-2), table, -2, failure, dimmerCurve, acFailure);
            _runtimeControl.Value = _data.Runtime.Get();

            // Without a name box, which happens when no configuration has a name or the
            // configuration isn't in the list, there is nothing to sync.
            if (_nameControl == null)
                return;

            // Reuses the name label as a position counter, for example "2 from 3" for the second
            // of three lights.
            if (_lights.Count() > 1)
            {
                var curLight = _lights.ToList().IndexOf(_currentLight);
                _nameLabel.Text = $"{curLight + 1} from {_lights.Count()}";
            }

            // The box is written only when it is out of step with the selected configuration. A
            // configuration missing from the list (index -1) leaves it untouched.
            var configIndex = Blackout.Configurations.IndexOf(_currentConfiguration);
            if (configIndex >= 0 && configIndex != _nameControl.Value - 1)
                _nameControl.Value = configIndex + 1;

            // Single-light mode shows which configuration matched, but doesn't allow choosing
            // another.
            _nameControl.IsEnabled = !_singleLight;
        }

        /// <summary>
        /// Builds a package holding the configuration's name plus only the settings to change. Each
        /// setting needs its switch on, a real control value, and a value different from the
        /// light's current one in _data. The package is sent to _currentLight.
        /// </summary>
        private async void SendHandler()
        {
            if (_lights == null)
            {
                SelmerelNavigation.Current.DisplayAlert("Simlation. Configuration sent!");
                return;
            }

            var package = new BlackoutConfigPackage
            {
                Name = _currentConfiguration.Name
            };

            // Address 0 or below counts as unset and is never sent.
            if (_addressSwitch?.IsToggled == true && _addressControl.Value > 0 && _data.Address.Value != _addressControl.Value)
                package.Address = _addressControl.Value;

            // No pixel value is sent when the controller reports a single segment in all mode
            // (PixelCountAll of 1).
            if (_pixelsSwitch.IsToggled && _controller.PixelCountAll != 1 && _data.Pixels.Value != _pixelsControl.Pixels &&
                _pixelsControl.Pixels != DmxPixels.NOT_SET)
                package.Pixels = _pixelsControl.Pixels;

            if (_tableSwitch.IsToggled && _tableControl.Value != DmxTable.NOT_SET && _data.Table.Value != _tableControl.Value)
                package.Table = _tableControl.Value;

            if (_strobeSwitch.IsToggled && _strobeControl.Strobe != DmxStrobe.NOT_SET &&
                _data.Strobe.Value != _strobeControl.Strobe)
                package.Strobe = _strobeControl.Strobe;

            if (_failureSwitch.IsToggled && _failureControl.Value != DmxFailure.NOT_SET && _data.Failure.Value != _failureControl.Value)
                package.Failure = _failureControl.Value;

            if (_dimmerSwitch.IsToggled && _dimmerControl.Value != DmxDimmerCurve.NOT_SET && _data.DimmerCurve.Value != _dimmerControl.Value)
                package.DimmerCurve = _dimmerControl.Value;

            if (_acFailureSwitch.IsToggled && _acFailureControl.Value != DmxAcFailure.NOT_SET && _data.AcFailure.Value != _acFailureControl.Value)
                package.AcFailure = _acFailureControl.Value;

            // A runtime of -1 counts as unset.
            if (_runtimeSwitch.IsToggled && _runtimeControl.Value != -1 && _data.Runtime.Value != _runtimeControl.Value)
                package.Runtime = _runtimeControl.Value;

            if (await Blackout.SendConfiguration(package, _currentLight))
            {
                var curLightName = string.IsNullOrEmpty(package.Name) ? _currentLight.Name : package.Name;
                var next = false;
                var text = $"Configuration sent to \"{curLightName}\" light";

                // The name box key is 1-based, so a key below the light count means more lights
                // follow. Example: with 3 lights and key 2, "Next Light" is offered. With key 3,
                // only a plain alert is shown.
                if (_nameControl != null && _nameControl.Value < _lights.Count())
                {
                    next = await SelmerelNavigation.Current.CreateAlert()
                        .SetTitle("")
                        .SetMessage(text)
                        .AddAccept("Next Light")
                        .AddCancel()
                        .DisplayConfirmation();
                }
                else
                {
                    await SelmerelNavigation.Current.DisplayAlert(text);
                }

                // Moves the name box to the next key and calls the handler directly, which selects
                // and loads the next light.
                if (next && _nameControl.Value < _lights.Count())
                {
                    _nameControl.Value ++;
                    CurrentConfigurationChanged();
                }
            }

            // Checked whether or not this send succeeded.
            if (Blackout.AllLightsAreConfigured)
                await SelmerelNavigation.Current.CreateActionSheet()
                    .SetTitle("All lights are configured")
                    .AddItem("Back to Blackout", Blackout.ExitToBlackout)
                    .AddItem("Go to JaldaLin", Blackout.ExitToSelmerel)
                    .Display();
        }
    }
}
