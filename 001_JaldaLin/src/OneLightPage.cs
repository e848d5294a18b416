/*
 * Shows and edits the settings of one light at a time. The constructor stores the light and builds
 * a scrolling stack: header, warning banners, a hidden service info panel, the set list, reset
 * buttons, a settings grid and a change-pin button. It then fills the controls from the light and
 * its cache, and wires the DMX controller's events. Most control handlers send a
 * LightCommandSender command for the current light's Uuid and write the same value into the
 * LightCache entry from _cacheStorage2, so the next refresh shows it. While the page is on screen,
 * a System.Threading.Timer refreshes the controls on the main thread and sends a batch of
 * BoxCommands to the light, more often while the service info panel is open. The previous and next
 * buttons swap the light in place and redraw through UpdateControls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Color = Microsoft.Maui.Graphics.Color;
using Colors = Microsoft.Maui.Graphics.Colors;

namespace JaldaLin
{
    /// <summary>
    /// Holds a single ILight in Light and is reused for other lights by MoveToNextLight rather than
    /// rebuilt. For that reason the controls are refreshed from UpdateControls instead of being set
    /// only once.
    /// </summary>
    public class OneLightPage : BaseLightsDetailsPage
    {
        /// <summary>
        /// Created by StartRefreshTimer in OnAppearing, then disposed and set to null by
        /// StopRefreshTimer in OnDisappearing, so it is null while the page is off screen. Its
        /// current period is tracked in _currentInterval so ChangeTimerInterval can skip redundant
        /// changes.
        /// </summary>
        private System.Threading.Timer _refreshLightTimer;

        #region Controls

        private StackLayout _content;
        private LightImageView _image;
        private SelmerelImageButton _powerButton;
        private SelmerelImageButton _theftAlarmButton;
        private SelmerelImageButton _standbyButton;
        private SelmerelImageButton _identifyButton;
        private Label _subtitleLabel;
        private Label _firmwareLabel;
        private Label _dbmLabel;
        private Label _batteryCyclesLabel;
        private Label _nameLabel;
        private SelmerelButton _crmxUnpairButton;
        private SelmerelButton _unbondBluetoothButton;
        private SelmerelButton _lockUIButton;
        private SelmerelLabel _lockUILabel;
        private ElementGridRow _lockUIRow;
        private TemperatureIcon _temperatureIcon;
        private BatteryView _batteryLevelView;
        /// <summary>
        /// Shown only when ProductRepository knows no product for the light's ProdId and HwRev;
        /// UpdateDmxControls then writes both ids into its text.
        /// </summary>
        private OneLightLightWarningBanner _productWarningBanner;
        /// <summary>
        /// Visible while Light.IsOwnerPinDefault holds; tapping it opens the master pin popup
        /// through ShowMasterPinHandler.
        /// </summary>
        private OneLightLightWarningBanner _masterPinWarningBanner;
        /// <summary>
        /// Panel holding hide, share and download buttons and the report built by
        /// BuildServiceInfoText. Its IsVisible also decides, in RequestLightInfo, whether two extra
        /// commands are sent and which timer interval is used.
        /// </summary>
        private StackLayout _serviceInfo;
        private SelmerelButton _serviceInfoDownloadLogButton;
        private Label _serviceInfoLabel;
        private RuntimeComboBox _runtimeComboBox;
        private StackLayout _setsStack;
        /// <summary>
        /// One view per set address of the light that maps to a known target. UpdateSetsControls
        /// keeps this list and the children of _setsStack in step, adding to and removing from both
        /// together.
        /// </summary>
        private List<OneLightSetView> _setViews;
        private ElementGrid _elementGrid;
        private DmxInputSelectImageComboBox _dmxInputSelectImageComboBox;
        
        // DMX settings group
        private DmxController _dmxController;
        private DmxAddressEntry _addressControl;
        private ElementGridRow _acFailureRow;
        private Label _acFailureLabel;
        private DmxAcFailureComboBox _acFailureControl;

        // Turn image by 180 degree
        private ElementGridRow _turnBy180Row;
        private Label _turnBy180Label;
        private SwitchButton _turnBy180Control;

        // PWM
        private ElementGridRow _pwmRow;
        private Label _pwmLabel;
        private LightPwmButton _pwmButton;

        // Fresnel battery priority
        private ElementGridRow _fresnelBatteryPriorityRow;
        private Label _fresnelBatteryPriorityLabel;
        private BatteryModeComboBox _fresnelBatteryPriorityComboBox;

        // Fresnel fan mode
        private ElementGridRow _fresnelFanModeRow;
        private Label _fresnelFanModeLabel;
        private FanModeComboBox _fresnelFanModeComboBox;

        // DMX Fan
        private ElementGridRow _dmxFanRow;
        private DmxFanControl _dmxFan;
        private Label _dmxFanLabel;

        // Fresnel ext battery state image
        private SelmerelImage _fresnelExtBatteryStatus;
        
        // Enable blue mode by IR
        private ElementGridRow _enableBlueModeRow;
        private Label _enableBlueModeLabel;
        private SwitchButton _enableBlueModeButton;

        // Output gain
        private ElementGridRow _outputGainRow;
        private Label _outputGainLabel;
        private SwitchButton _outputGainControl;

        /// <summary>
        /// Horizontal strip in header row 2, end-aligned across columns 5 and 6. It holds the
        /// runtime combo box, the temperature icon and the external battery status image, in that
        /// order.
        /// </summary>
        private StackLayout _runtimeTemperatureGrid;
        private LightHeader _header;
        
        #endregion

        #region Construction

        /// <summary>
        /// Order matters here. Light must be set before CreateContent, because CreateHeader reads
        /// its LED temperature and ProdId and CreateResetControls reads its bluetooth and product
        /// state. UpdateControls needs _dmxController, which CreateGridControls builds.
        /// InitDmxHandlers subscribes to that controller, so its handlers are attached only after
        /// the first fill of the controls.
        /// </summary>
        public OneLightPage(ILight light)
        {
            UpdateLight(light);
            
            CreateContent();
            UpdateControls();

            InitDmxHandlers();
        }
        
        #endregion

        #region Properties

        private ILight Light { get; set; }
        /// <summary>
        /// Looked up on each access by the current Light, so after MoveToNextLight the same code
        /// reads and writes the new light's entry. _cacheStorage2 comes from a field initializer,
        /// which runs before the constructor body, so the property already works in the first
        /// UpdateControls.
        /// </summary>
        private LightCache CachedLight => _cacheStorage2[Light];
        
        #endregion

        #region Creation

        private void CreateContent()
        {
            Title = Localization.Current.target_all_lights;
            
            _content = new StackLayout
            {
                Padding = 1,
                Spacing = SelmerelSizes.Spacing,
                BackgroundColor = SelmerelColors.DefaultBackgroundColor
            };

            // The order of these calls is the top-to-bottom order of the sections on screen,
            // because each method appends its section to _content.
            CreateHeader();
            CreateWarningBanners();
            CreateServiceInfoControls();
            CreateSetsInfoControls();
            CreateResetControls();
            CreateGridControls();
            CreateChangePinControl();

            SetScrollContent(_content);
        }

        private void CreateHeader()
        {
            // Grid of 3 rows and 8 columns. Children_Add takes column then row, as the spans below
            // show: the image fills columns 0-1 of rows 0-1, previous and next sit under it in row
            // 2, the name block spans columns 2-6 of rows 0-1, and column 7 stacks identify,
            // standby and battery from top to bottom.
            _header = new LightHeader(rows: 3, columns: 8)
            {
                Padding = 0,
                Margin = 0
            };
            _content.Children.Add(_header);

            _image = new LightImageView(inputTransparent: false)
            {
                Margin = SelmerelSizes.Spacing * 1.5
            };

            // A tap flips the light's selection and redraws only the image; see
            // ImageClickedHandler.
            _image.Clicked += ImageClickedHandler;

            // Left Image
            _header.Children_Add(_image, 0, 0);
            Grid.SetColumnSpan(_image, 2);
            Grid.SetRowSpan(_image, 2);

            // Control Buttons (Previous, Next)
            var previousButton = new SelmerelImageButton("ic_fa_angle_double_left.png", false, false)
            {
                AutomationId = "previous_button"
            };
            var nextButton = new SelmerelImageButton("ic_fa_angle_double_right.png", false, false)
            {
                AutomationId = "next_button"
            };
            
            // Both buttons go through MoveToNextLight, with +1 and -1, which wrap around the
            // filtered and sorted light list.
            previousButton.Clicked += PrevButtonClickedHandler;
            nextButton.Clicked += NextButtonClickedHandler;
            
            _header.Children_Add(previousButton, 0, 2);
            _header.Children_Add(nextButton, 1, 2);

            // Middle: Empty
            var emptyView = new BoxView
            {
                BackgroundColor = SelmerelColors.DefaultBackgroundColor,
                WidthRequest = SelmerelSizes.Spacing / 2,
                HorizontalOptions = LayoutOptions.Start
            };
            // Narrow spacer in column 2 spanning all three rows, start-aligned and half a spacing
            // wide. The name block and the DMX input combo share this column, and the combo's left
            // margin of the same half spacing lines it up past the spacer.
            _header.Children_Add(emptyView, 2, 0);
            Grid.SetRowSpan(emptyView, 3);
            
            // Dmx input select
            _dmxInputSelectImageComboBox = new DmxInputSelectImageComboBox
            {
                Margin = new Thickness(SelmerelSizes.Spacing / 2, 0, 0, 0)
            };
            _header.Children_Add(_dmxInputSelectImageComboBox, 2, 2);

            // Right: Buttons & Combo
            _theftAlarmButton = new SelmerelImageButton
            {
                AutomationId = "theft_alarm_button"
            };
            // Arming goes through a confirmation popup while disarming does not; see
            // TheftAlarmButtonClickedHandler. UpdateControls decides whether the button is visible
            // at all.
            _theftAlarmButton.Clicked += TheftAlarmButtonClickedHandler;
            _header.Children_Add(_theftAlarmButton, 3, 2);
            
            // UpdateControls shows this button only while the light reports it is not powered on,
            // and shows the standby button in its place otherwise.
            _powerButton = new SelmerelImageButton("icon_poweron.png", false, false);
            _powerButton.Clicked += PowerButtonClickedHandler;
            _header.Children_Add(_powerButton, 4, 2);
            
            // Not placed in the header directly: it is added to _runtimeTemperatureGrid further
            // down, which sits in columns 5-6 of row 2.
            _runtimeComboBox = new RuntimeComboBox(false)
            {
                WidthRequest = SelmerelSizes.StandardHeight,
                HeightRequest = SelmerelSizes.StandardHeight,
                BackgroundColor = Colors.Green,
            };
            _runtimeComboBox.ValueChanged += RuntimeComboBoxValueChangedHandler;

            _standbyButton = new SelmerelImageButton("icon_power_standby.png", false, false);
            _standbyButton.Clicked += StandbyButtonClickedHandler;
            _header.Children_Add(_standbyButton, 7, 1);
            
            _identifyButton = new SelmerelImageButton("icon_identify.png", false, false)
            {
                AutomationId = "identify_button"
            };
            _identifyButton.Clicked += IdentifyButtonClickedHandler;
            _header.Children_Add(_identifyButton, 7, 0);

            // Subtitle grid
            var labelContainer = new Grid
            {
                RowSpacing = 0,
                Padding = new Thickness(0, 1),
                Margin = new Thickness(SelmerelSizes.Spacing, 0, 0, 0),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            _nameLabel = new SelmerelLabel
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Start
            };

            // The label container has four rows: the name (auto height), the subtitle (star,
            // taking the remaining height), the firmware and signal line, and the battery cycles
            // line.
            labelContainer.Children_Add(_nameLabel, 0, 0);
            
            _subtitleLabel = new SelmerelLabel
            {
                VerticalTextAlignment = TextAlignment.Center,
            };
            labelContainer.Children_Add(_subtitleLabel, 0, 1);

            _firmwareLabel = new SelmerelMicroLabel
            {
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalOptions = LayoutOptions.Center
            };
            labelContainer.Children_Add(_firmwareLabel, 0, 2);
            
            _dbmLabel = new SelmerelMicroLabel
            {
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalOptions = LayoutOptions.Center
            };
            
            // Shares row 2 with _firmwareLabel. The firmware text is start-aligned and this one
            // end-aligned, and both truncate at the tail, so the two sit on one line without
            // overlapping as long as they fit.
            labelContainer.Children_Add(_dbmLabel, 0, 2);

            _batteryCyclesLabel = new SelmerelMicroLabel
            {
                VerticalTextAlignment = TextAlignment.End,
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalOptions = LayoutOptions.Center
            };
            // Scales the label's current size, so a font size of 10 becomes 8.
            _batteryCyclesLabel.FontSize *= 0.8f;
            labelContainer.Children_Add(_batteryCyclesLabel, 0, 3);

            var nameTapGestureRecognizer = new TapGestureRecognizer();
            nameTapGestureRecognizer.Tapped += ChangeLightNameHandler;
            // The recognizer is attached to the whole label block, not just the name, so a tap
            // anywhere on the four lines opens the rename popup.
            labelContainer.GestureRecognizers.Add(nameTapGestureRecognizer);
            
            _header.Children_Add(labelContainer, 2, 0);
            Grid.SetColumnSpan(labelContainer, 5);
            Grid.SetRowSpan(labelContainer, 2);
            
            // Battery Level View
            _batteryLevelView = new BatteryView(ShowServiceInfoHandler) { Margin = 0 };

            // Temperature
            _temperatureIcon = new TemperatureIcon
            {
                WidthRequest = SelmerelSizes.StandardHeight,
                IsVisible = false,
                TemperatureHeightFactor = TemperatureIndicator.GetTemperatureHeightFactor(Light.LedTemperature, Light.ProdId),
                Color = TemperatureIndicator.GetTemperatureColor(Light.LedTemperature, Light.ProdId)
            };
            // The initial height factor and colour come from the LED temperature at construction.
            // UpdateControls recomputes both and keeps the icon visible only while
            // TemperatureIndicator.IsHot returns true.
            _temperatureIcon.Clicked += TemperatureIconClickedHandler;
            
            _runtimeTemperatureGrid = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End
            };

            // Input-transparent status image. UpdateControls sets its picture from the cached
            // external battery state and shows it only for a Leo Fresnel whose state is not
            // UNDEFINED.
            _fresnelExtBatteryStatus = new SelmerelImage
            {
                Margin = new Thickness(0, SelmerelSizes.Spacing),
                InputTransparent = true,
                HeightRequest = SelmerelSizes.StandardHeight,
                WidthRequest = SelmerelSizes.StandardHeight
            };
            _runtimeTemperatureGrid.Children.Add(_runtimeComboBox);
            _runtimeTemperatureGrid.Children.Add(_temperatureIcon);
            _runtimeTemperatureGrid.Children.Add(_fresnelExtBatteryStatus);
            _header.Children_Add(_runtimeTemperatureGrid, 5, 2);
            Grid.SetColumnSpan(_runtimeTemperatureGrid, 2);
            
            // Gets ShowServiceInfoHandler through its constructor, so opening the service info
            // panel is left to BatteryView.
            _header.Children_Add(_batteryLevelView, 7, 2);
        }
        
        /// <summary>
        /// Reached by clicking the temperature icon, which is only visible while the LED counts as
        /// hot.
        /// </summary>
        private void TemperatureIconClickedHandler()
        {
            LightsUI.ShowLightTemperatureAlert(Light);
        }

        private void CreateWarningBanners()
        {
            // A null callback gives this banner no tap action. UpdateDmxControls sets its text and
            // visibility from the product lookup.
            _productWarningBanner = new OneLightLightWarningBanner(null);
            _content.Children.Add(_productWarningBanner);
            
            _masterPinWarningBanner = new OneLightLightWarningBanner(ShowMasterPinHandler)
            {
                Text = Localization.Current.lights_master_pin_not_set
            };
            _content.Children.Add(_masterPinWarningBanner);
        }

        private void CreateServiceInfoControls()
        {
            // Hidden until ShowServiceInfoHandler builds the report and shows it;
            // HideServiceInfoButtonClickedHandler hides it again.
            _serviceInfo = new StackLayout
            {
                IsVisible = false
            };

            var infoButtons = new Grid
            {
                Padding = SelmerelSizes.Spacing,
                BackgroundColor = SelmerelColors.DarkGrayColor,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            _serviceInfo.Children.Add(infoButtons);

            // row counts the rows added so far. Each braced block adds one RowDefinition and
            // places its controls in it, giving row 0 for hide and share, row 1 for download and
            // row 2 for the report text.
            var row = 0;
            {
                infoButtons.RowDefinitions.Add(new RowDefinition { Height = SelmerelSizes.StandardHeight });
                
                var hideButton = new SelmerelButton(false)
                {
                    Text = Localization.Current.lights_hide_service_info,
                    VerticalOptions = LayoutOptions.Center
                };
                hideButton.Clicked += HideServiceInfoButtonClickedHandler;
                infoButtons.Children_Add(hideButton, 0, row);

                // The share icon differs on iOS; the button fills its cell's height and sits at
                // the end of the second column.
                var shareButton = new SelmerelImageButton
                {
                    Source = ResourceHelper.GetImageSource(SystemInfo.Current.IsIOS ? "ic_action_share_ios.png" : "ic_action_share.png"),
                    VerticalOptions = LayoutOptions.Fill,
                    HorizontalOptions = LayoutOptions.End
                };
                    
                shareButton.Clicked += ServiceInfoShareButtonClickedHandler;
                infoButtons.Children_Add(shareButton, 1, row);
                ++row;
            }
            {
                // BuildServiceInfoText sets this button's visibility each time it runs, from
                // firmware checks on both the light and the bridge.
                _serviceInfoDownloadLogButton = new SelmerelButton(false)
                    {
                        Text = Localization.Current.todo_download_log_file,
                        VerticalOptions = LayoutOptions.Center
                    };
                _serviceInfoDownloadLogButton.Clicked += ServiceInfoDownloadButtonClickedHandler;
                
                infoButtons.RowDefinitions.Add(new RowDefinition { Height = SelmerelSizes.StandardHeight });
                infoButtons.Children_Add(_serviceInfoDownloadLogButton, 0, row);
                Grid.SetColumnSpan(_serviceInfoDownloadLogButton, 2);
                ++row;
            }
            {
                // A monospace font keeps the space-padded columns of the report aligned; the font
                // family name is chosen per platform.
                _serviceInfoLabel = new SelmerelLabel
                {
                    FontFamily = SystemInfo.Current.IsAndroid ? "monospace" : "courier",
                    LineBreakMode = LineBreakMode.WordWrap, 
                    Margin = SelmerelSizes.Spacing
                };
                // An Auto-height row lets the grid grow with the length of the report.
                infoButtons.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                infoButtons.Children_Add(_serviceInfoLabel, 0, row);
                Grid.SetColumnSpan(_serviceInfoLabel, 2);
            }
            
            _content.Children.Add(_serviceInfo);
        }
        
        private void CreateSetsInfoControls()
        {
            // Starts empty; the first UpdateControls fills it through UpdateSetsControls.
            _setViews = new List<OneLightSetView>();
            
            _setsStack = new StackLayout
            {
                Spacing = 0
            };

            var setsLabel = new SelmerelLabel
            {
                Text = Localization.Current.targets_sets, 
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(10)
            };
            
            var setsStackLayout = new Grid
            {
                BackgroundColor = SelmerelColors.DarkGrayColor,
                HorizontalOptions = LayoutOptions.Fill
                
            };
            setsStackLayout.Children_Add(setsLabel, 0, 0);
            
            // The title grid is the first child of _setsStack, and set views are appended after
            // it, so the title stays on top while views come and go.
            _setsStack.Children.Add(setsStackLayout);
            _content.Children.Add(_setsStack);
        }
        
        private void CreateResetControls()
        {
            var grid = new Grid
            {
                BackgroundColor = SelmerelColors.DarkGrayColor,
                ColumnSpacing = SelmerelSizes.Spacing,
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto},
                    new RowDefinition { Height = GridLength.Auto}
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star},
                    new ColumnDefinition { Width = GridLength.Star}
                }
            };

            var resetButton = new SelmerelButton(false)
            {
                Text = Localization.Current.reset_lights_button
            };
            resetButton.Clicked += ResetButtonClickedHandler;
            grid.Children.Add(resetButton);

            Grid.SetColumn(resetButton, 0);
            Grid.SetRow(resetButton, 0);

            // Text and state are left to UpdateControls: it is enabled only while the light is
            // CRMX-paired, visible only while CRMX is installed, and its text changes with
            // pairing.
            _crmxUnpairButton = new SelmerelButton(false);
            _crmxUnpairButton.Clicked += CrmxUnpairButtonClickedHandler;
            
            grid.Children.Add(_crmxUnpairButton);
            
            Grid.SetColumn(_crmxUnpairButton, 1);
            Grid.SetRow(_crmxUnpairButton, 0);

            // IsVisible is seeded from the light, and UpdateControls later follows the cached
            // BluetoothBonded value. The button is added to the grid, and its click handler wired,
            // only for ESP32 product keys, so for other products it is never on screen whatever
            // IsVisible says.
            _unbondBluetoothButton = new SelmerelButton(false)
            {
                IsVisible = Light.BluetoothBonded,
                Margin = new Thickness(0, SelmerelSizes.Spacing, 0, 0),
                Text = "Unbond Bluetooth"
            };
            if (ProductId.IsEsp32(new ProductKey(Light.ProdId, Light.HwRev)))
            {
                _unbondBluetoothButton.Clicked += UnbondBluetoothHandler;
                grid.Children.Add(_unbondBluetoothButton);
                Grid.SetColumn(_unbondBluetoothButton, 0);
                Grid.SetRow(_unbondBluetoothButton, 1);
                Grid.SetColumnSpan(_unbondBluetoothButton, 2);
            }

            _content.Children.Add(grid);
        }

        private void CreateGridControls()
        {
            // The blocks below fill rows 0 to 17 in order, within maxRowIndex 18. The padding
            // leaves the top edge flush and pads the sides and bottom.
            _elementGrid = new ElementGrid(maxRowIndex: 18, elementSpacing: 5)
            {
                BackgroundColor = SelmerelColors.DarkGrayColor,
                Padding = new Thickness(SelmerelSizes.Spacing, 0, SelmerelSizes.Spacing, SelmerelSizes.Spacing)
            };

            // Incremented after each AddElementControls, so inserting a new block shifts every row
            // below it by one.
            var row = 0;

            // Lock/Unlock
            {
                _lockUILabel = new SelmerelLabel
                {
                    Text = "Lock/Unlock",
                    VerticalOptions = LayoutOptions.Center,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    VerticalTextAlignment = TextAlignment.Center,
                    HeightRequest = SelmerelSizes.StandardHeight
                };
                _lockUIButton = new SelmerelButton(false)
                {
                    Text = Localization.Current.todo_lock_control_panel
                };
                _lockUIButton.Clicked += LockUiButtonClickedHandler;

                // The returned row is kept so UpdateControls can hide the whole lock row when the
                // firmware or alarm features are missing.
                _lockUIRow = _elementGrid.AddElementControls(row++, _lockUILabel, _lockUIButton);
            }

            // DMX settings group title
            {
                var dmxControlTitleLabel = new SelmerelLabel
                {
                    Text = Localization.Current.lights_dmx_settings_header,
                    VerticalOptions = LayoutOptions.Center,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    VerticalTextAlignment = TextAlignment.Center,
                    HeightRequest = SelmerelSizes.StandardHeight
                };
                // Uses the overload that takes a column index and a single control, so the section
                // title fills the row without a value control.
                _elementGrid.AddElementControls(row++, 0, dmxControlTitleLabel);
            }

            // Address
            {
                var addressLabel = CreateLabel(Localization.Current.lights_dmx_address);

                // Entries are capped at 512. SelectAllOnFocus lets a new address replace the old
                // one in a single edit.
                _addressControl = new DmxAddressEntry(max: 512)
                {
                    SelectAllOnFocus = true,
                    BackgroundColor = SelmerelColors.GrayColor,
                    TextColor = Colors.White,
                    Keyboard = Keyboard.Numeric,
                    VerticalOptions = LayoutOptions.Start,
                    WidthRequest = 100,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                
                // The address is cached and sent only on Completed, not on every keystroke; see
                // AddressControlOnCompletedHandler.
                _addressControl.Completed += AddressControlOnCompletedHandler;

                var addressViewGrid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                    }
                };
                // Placed in the first of three equal columns, which keeps the entry to about a
                // third of the value cell.
                addressViewGrid.Children_Add(_addressControl, 0, 0);
                _elementGrid.AddElementControls(row++, addressLabel, addressViewGrid);
            }

            // Crmx
            {
                // The lambda reads Light each time it runs, not when the button is built, so after
                // navigating it returns the light that is on screen.
                var crmxButton = CrmxNavigation.CreateButton_LinkWithKeyCommand141_1510(() => new[] { Light });
                _elementGrid.AddElementControls(row++, CreateLabel(""), crmxButton);
            }
            
            // Pixels
            Label dmxPixelsLabel;
            DmxPixelsControl dmxPixels;
            ElementGridRow dmxPixelsRow;
            {
                dmxPixelsLabel = CreateLabel(Localization.Current.dmx_settings_pixels_title);
                dmxPixels = new DmxPixelsControl();
                // The pixels row and control are kept so that DmxController, which receives them
                // below, can manage that row.
                dmxPixelsRow = _elementGrid.AddElementControls(row++, dmxPixelsLabel, dmxPixels);
            }

            // Strobe
            DmxStrobeControl dmxStrobe;
            {
                var dmxStrobeLabel = CreateLabel(Localization.Current.lights_dmx_strobe);
                dmxStrobe = new DmxStrobeControl();
                _elementGrid.AddElementControls(row++, dmxStrobeLabel, dmxStrobe);
            }

            // Fan by Dmx
            {
                _dmxFanLabel = CreateLabel(Localization.Current.fan_by_dmx);
                _dmxFan = new DmxFanControl();
                _dmxFan.FanChanged += DmxFanControlChanged;
                _dmxFanRow = _elementGrid.AddElementControls(row++, _dmxFanLabel, _dmxFan);
            }

            // Table
            DmxTableComboBox dmxTable;
            {
                var dmxTableLabel = CreateLabel(Localization.Current.lights_dmx_table);
                dmxTable = new DmxTableComboBox();
                _elementGrid.AddElementControls(row++, dmxTableLabel, dmxTable);
            }

            DmxSearchButton dmxSearchProfileButton;
            {
                // The lambda reads _dmxController when it runs. This is why it works even though
                // the controller is only built at the end of this method.
                dmxSearchProfileButton = new DmxSearchButton(() =>
                {
                    _dmxController.SearchProfile();
                });
                
                dmxSearchProfileButton.AutomationId = "dmx_search_profile";
                _elementGrid.AddElementControls(row++, CreateLabel(""), dmxSearchProfileButton);
            }

            // Failure
            DmxFailureComboBox failure;
            {
                var failureLabel = CreateLabel(Localization.Current.lights_dmx_failure);
                failure = new DmxFailureComboBox();
                _elementGrid.AddElementControls(row++, failureLabel, failure);
            }

            // Dimmer curve
            ElementGridRow dimmerRow;
            DmxDimmerCurveComboBox dimmerControl;
            {
                var dimmerLabel = CreateLabel(Localization.Current.dmx_channel_dimmer_curve);
                dimmerControl = new DmxDimmerCurveComboBox();
                dimmerRow = _elementGrid.AddElementControls(row++, dimmerLabel, dimmerControl);
            }
            
            // AC Failure
            {
                _acFailureLabel = CreateLabel(Localization.Current.lights_ac_fail);
                _acFailureControl = new DmxAcFailureComboBox();
                _acFailureRow = _elementGrid.AddElementControls(row++, _acFailureLabel, _acFailureControl);
            }

            // Turn by 180 degree
            {
                // The label joins a localized prefix with the literal " 180°".
                _turnBy180Label = CreateLabel(Localization.Current.todo_turn_by + " 180°");
                _turnBy180Control = new SwitchButton();
                // Toggling sends the new state and caches it; UpdateControls shows the row only
                // for products with more than one pixel and the required firmware.
                _turnBy180Control.Toggled += TurnBy180ControlToggledHandler;
                _turnBy180Row = _elementGrid.AddElementControls(row++, _turnBy180Label, _turnBy180Control);
            }

            // PWM
            {
                _pwmLabel = CreateLabel(Localization.Current.lights_pwm_freq);
                _pwmButton = new LightPwmButton();
                // Opens the anti-flicker popup seeded from the cached PWM values; see
                // PwmButtonClickedHandler.
                _pwmButton.Clicked += PwmButtonClickedHandler;
                _pwmRow = _elementGrid.AddElementControls(row++, _pwmLabel, _pwmButton);
            }
            
            // Enable blue mode by IR
            {
                _enableBlueModeLabel = CreateLabel(LocalizationTodo.TODO("Enable blue mode by IR"));
                _enableBlueModeButton = new SwitchButton()
                {
                    ColumnSpacing = SelmerelSizes.Spacing
                };
                _enableBlueModeButton.Toggled += EnableBlueModeByIRToggledHandler;
                _enableBlueModeRow = _elementGrid.AddElementControls(row++, _enableBlueModeLabel, _enableBlueModeButton);
            }
            
            // Battery Priority (Fresnel)
            {
                _fresnelBatteryPriorityLabel = CreateLabel("Battery Priority");
                _fresnelBatteryPriorityComboBox = new BatteryModeComboBox();
                _fresnelBatteryPriorityComboBox.ValueChanged += FresnelBatteryPriorityComboBoxValueChangedHandler;
                _fresnelBatteryPriorityRow = _elementGrid.AddElementControls(row++, _fresnelBatteryPriorityLabel, _fresnelBatteryPriorityComboBox);
            }
            
            // Fan Mode (Fresnel)
            {
                _fresnelFanModeLabel = CreateLabel("Fan Mode");
                _fresnelFanModeComboBox = new FanModeComboBox();
                _fresnelFanModeComboBox.ValueChanged += FresnelFanModeComboBoxValueChangedHandler;
                _fresnelFanModeRow = _elementGrid.AddElementControls(row++, _fresnelFanModeLabel, _fresnelFanModeComboBox);
            }
            
            // Output Gain
            {
                _outputGainLabel = CreateLabel("Output Gain");
                _outputGainControl = new SwitchButton();
                _outputGainControl.Toggled += OutputGainControlToggledHandler;
                _outputGainRow = _elementGrid.AddElementControls(row++, _outputGainLabel, _outputGainControl);
            }

            _content.Children.Add(_elementGrid);

            // Receives the DMX controls and rows built above. It raises the events wired in
            // InitDmxHandlers and takes values back through UpdateDmxData, SetPixelsCount,
            // UpdateInputSourceIcons and the flags set in UpdateControls and UpdateDmxControls.
            _dmxController = new DmxController(strobeControl: dmxStrobe, 
                addressControl: _addressControl, 
                tableControl: dmxTable, 
                searchControl: dmxSearchProfileButton, 
                inputSelectControl: _dmxInputSelectImageComboBox,
                failureControl: failure, 
                acFailureControl: _acFailureControl,
                dimmerRow: dimmerRow,
                dimmerControl: dimmerControl,
                pixelsRow: dmxPixelsRow,
                pixelsControl: dmxPixels,
                fanRow: _dmxFanRow,
                fanControl: _dmxFan);
            _dmxController.AX = true;
        }

        private void CreateChangePinControl()
        {
            var container = new Grid
            {
                BackgroundColor = SelmerelColors.DarkGrayColor,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            var changePinButton = new SelmerelButton(false)
            {
                Text = Localization.Current.lights_master_pin_change,
                HorizontalOptions = LayoutOptions.Start,
                Padding = new Thickness(20, 0)
            };
            changePinButton.Clicked += ShowMasterPinHandler;
            container.Children_Add(changePinButton, 0, 0);
            
            _content.Children.Add(container);
        }

        /// <summary>
        /// Shared label style for the grid rows: word-wrapped and top-aligned, so long localized
        /// titles wrap instead of being cut.
        /// </summary>
        private Label CreateLabel(string title)
        {
            return new SelmerelLabel
            {
                Text = title,
                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                VerticalTextAlignment = TextAlignment.Start
            };
        }

        #endregion
        
        /// <summary>
        /// Each handler reads CachedLight when it fires, so it writes into the entry of whichever
        /// light is on screen at that moment. The handlers other than AddressChanged also send the
        /// matching command for Light.Uuid, after updating the cache. AddressChanged only updates
        /// the cache; the address command is sent from AddressControlOnCompletedHandler.
        /// </summary>
        private void InitDmxHandlers()
        {
            _dmxController.AddressChanged += address =>
            {
                var cache = CachedLight;
                cache.DmxAddress = address;
            };

            // NOT_SET fields leave the cached value unchanged but are still passed to
            // DmxProfile as they are. Strobe is also saved to the data service so other views see
            // it.
            _dmxController.ProfileChanged += (pixels, strobe, table, fan) =>
            {
                var cache = CachedLight;
                if (pixels != DmxPixels.NOT_SET)
                {
                    cache.DmxPixels = pixels;
                }

                if (strobe != DmxStrobe.NOT_SET)
                {
                    cache.DmxStrobe = strobe;
                }

                if (table != DmxTable.NOT_SET)
                {
                    cache.DmxTable = table;
                }

                if (fan != DmxFan.NOT_SET)
                {
                    cache.FanByDmx = fan;
                }
                
                LightCommandSender.DmxProfile(Light.Uuid, pixels, strobe, table, fan);

                if(strobe != DmxStrobe.NOT_SET)
                {
                    // Only a real strobe value is stored in DataService, and it is keyed by this
                    // light's Uuid alone.
                    DataService.Instance.UpdateLightsDmxStrobe(new[] { Light.Uuid }, strobe);
                }
            };

            _dmxController.FailureChanged += failure =>
            {
                var cache = CachedLight;
                cache.DmxFail = failure;
                    
                LightCommandSender.DmxFailure(Light.Uuid, failure);
            };

            _dmxController.AcFailureChanged += acFailure =>
            {
                var cache = CachedLight;
                cache.DmxAcFailure = acFailure;
                    
                LightCommandSender.DmxACFailure(Light.Uuid, acFailure);
            };

            _dmxController.DimmerChanged += dimmer =>
            {
                var cache = CachedLight;
                cache.DmxDimmer = dimmer;

                LightCommandSender.DmxDimmerCurve(Light.Uuid, dimmer);
            };

            _dmxController.InputSelectChanged += mode =>
            {
                var cache = CachedLight;
                cache.DmxInputSelect = mode;
                    
                LightCommandSender.DmxInputSelect(Light.Uuid, mode);
            };
        }
        
        /// <summary>
        /// Flips the selection on the ILight itself and redraws only the image, without a full
        /// UpdateControls.
        /// </summary>
        private void ImageClickedHandler()
        {
            Light.IsSelected = !Light.IsSelected;
            _image.Update(Light);
            
            Tiamat.Track(Tiamat.Events.OneLightPage_ImageClicked);
        }
        
        #region Button Handlers
        
        /// <summary>
        /// Does nothing unless the user confirms. After the reset command, ResetCache clears the
        /// cache storage, and the current light's entry is filled with fixed defaults. The page
        /// then shows those defaults at once rather than waiting for values from the light.
        /// </summary>
        private async void ResetButtonClickedHandler(object sender, System.EventArgs e)
        {
            var confirmed = await SelmerelNavigation.Current
                .CreateAlert()
                .SetTitle(Localization.Current.lights_reset_headline)
                .SetMessage(Localization.Current.lights_reset_text)
                .DisplayConfirmation();
            if (!confirmed)
            {
                return;
            }
            
            LightCommandSender.Reset(Light.Uuid);
            // Must run before the defaults below are written, since CachedLight then hands back
            // the current light's entry from the cleared storage.
            _cacheStorage2.ResetCache();

            var cache = CachedLight;
            cache.DmxAddress = 1;
            cache.DmxStrobe = DmxStrobe.SINGLE_0;
            cache.DmxTable = default(DmxTable);
            cache.DmxFail = DmxFailure.HOLD_0;
            cache.DmxDimmer = DmxDimmerCurve.STANDARD_1;
            cache.DmxAcFailure = DmxAcFailure.POWER_OFF_3;
            cache.PwmHighSpeed = false;
            cache.PwmFps = 0.0f;
            cache.PwmFreq = 599.4f;
            
            // Pushes the defaults into the controls, including the DMX controller and the PWM
            // button.
            UpdateControls();
            
            Tiamat.Track(Tiamat.Events.OneLightPage_ResetClicked);
        }

        /// <summary>
        /// Sends the unpair command only after confirmation. No cache value changes here, so the
        /// unpair button's state follows Light.IsCrmxPaired on later refreshes.
        /// </summary>
        private async void CrmxUnpairButtonClickedHandler(object sender, System.EventArgs e)
        {
                var confirmed = await SelmerelNavigation.Current
                    .CreateAlert()
                    .SetTitle(Localization.Current.lights_crmx_unpair_headline)
                    .SetMessage(Localization.Current.lights_crmx_unpair_text)
                    .DisplayConfirmation();
                if (!confirmed)
                {
                    return;
                }

                LightCommandSender.CrmxUnpair(Light.Uuid);
                
                Tiamat.Track(Tiamat.Events.OneLightPage_CrmxUnpairClicked);
            }

        /// <summary>
        /// Only wired for ESP32 products. After confirmation it marks the cached light as no longer
        /// bonded, and UpdateControls then hides this button.
        /// </summary>
        private async void UnbondBluetoothHandler(object sender, System.EventArgs e)
        {
            var confirmed = await SelmerelNavigation.Current
                .CreateAlert()
                .SetTitle("Unbond Bluetooth")
                .SetMessage("Please confirm that you really want to unbond bluetooth of the light(s).")
                .DisplayConfirmation();
            
            if (!confirmed)
            {
                return;
            }

            LightCommandSender.ResetBluetooth(Light.Uuid);
            CachedLight.BluetoothBonded = false;
            UpdateControls();
            
            Tiamat.Track(Tiamat.Events.OneLightPage_UnboundBluetoothClicked);
        }
        
        /// <summary>
        /// Hands the current report text to the platform share sheet through INativeService.
        /// </summary>
        private void ServiceInfoShareButtonClickedHandler()
        {
            SelmerelContainer.Current.Resolve<INativeService>().ShareText(_serviceInfoLabel.Text);
            Tiamat.Track(Tiamat.Events.OneLightPage_ShareServiceInfoClicked);
        }
        
        /// <summary>
        /// Starts FileTransferHelper for this light. The button is only visible when both the light
        /// and the bridge pass CheckFirmwareVersion(5, 11, 0).
        /// </summary>
        private void ServiceInfoDownloadButtonClickedHandler(object sender, System.EventArgs e)
        {
            FileTransferHelper.Run(Light);
            Tiamat.Track(Tiamat.Events.OneLightPage_DownloadServiceInfoClicked);
        }

        /// <summary>
        /// Clears the text along with hiding the panel. ShowServiceInfoHandler rebuilds the report
        /// before showing it again, and a hidden panel also lets RequestLightInfo fall back to the
        /// slower interval.
        /// </summary>
        private void HideServiceInfoButtonClickedHandler(object sender, System.EventArgs e)
        {
            _serviceInfo.IsVisible = false;
            _serviceInfoLabel.Text = string.Empty;
            Tiamat.Track(Tiamat.Events.OneLightPage_ServiceInfoHide);
        }

        /// <summary>
        /// The report is built before the panel becomes visible, so it never appears empty. Its
        /// visibility raises the refresh rate on the next timer tick.
        /// </summary>
        private void ShowServiceInfoHandler()
        {
            BuildServiceInfoText();
            _serviceInfo.IsVisible = true;
            
            Tiamat.Track(Tiamat.Events.OneLightPage_ServiceInfoShow);
        }
        
        /// <summary>
        /// With no Value in the entry, the cache gets null and no command is sent. Otherwise the
        /// value, for example 17, is cached and then sent to the light.
        /// </summary>
        private void AddressControlOnCompletedHandler(object sender, System.EventArgs e)
        {
            CachedLight.DmxAddress = _addressControl.Value.HasValue ? _addressControl.Value.Value : null;
                    
            if (_addressControl.Value != null)
            {
                LightCommandSender.DmxAddress(Light.Uuid, _addressControl.Value.Value);
            }
        }

        /// <summary>
        /// The parameterless overload is the banner callback; the overload with event arguments
        /// adapts the change-pin button's Clicked event to it.
        /// </summary>
        private async void ShowMasterPinHandler()
        {
            var popup = new LightMasterPinPopup(Light.Uuid);
            await SelmerelNavigation.Current.ShowPopup(popup);
            
            Tiamat.Track(Tiamat.Events.OneLightPage_ShowMasterPinClicked);
        }
        
        private void ShowMasterPinHandler(object sender, System.EventArgs e)
        {
            ShowMasterPinHandler();
        }

        /// <summary>
        /// Sends the new switch state first and then caches it, so the next UpdateControls keeps
        /// the switch where the user left it.
        /// </summary>
        private void EnableBlueModeByIRToggledHandler(object sender, System.EventArgs e)
        {
            var isToggled = _enableBlueModeButton.IsToggled;
            
            LightCommandSender.EnableBlueModeByIR(Light.Uuid, isToggled);
            CachedLight.EnableBlueModeByIR = isToggled;
        }

        private void TurnBy180ControlToggledHandler(object sender, System.EventArgs e)
        {
                // Reads the switch after it toggles, sends that state and caches it.
                var isToggled = _turnBy180Control.IsToggled;
                
                LightCommandSender.TurnBy180(Light.Uuid, isToggled);
                CachedLight.TurnBy180 = isToggled;
                
                Tiamat.Track(Tiamat.Events.OneLightPage_Turn180Clicked);
            }

        /// <summary>
        /// The popup is seeded from the cached PWM values. Its Changed handler is attached only
        /// while the popup is awaited and detached afterwards, so later changes from that popup
        /// instance reach nothing.
        /// </summary>
        private async void PwmButtonClickedHandler(object sender, System.EventArgs e)
        {
            var pwmData = CreatePwmData();
            
            var popup = new AntiFlickerPopup(pwmData);
            popup.Changed += AntiFlickerPopupChangedHandler;
            
            await SelmerelNavigation.Current.ShowPopup(popup);
            popup.Changed -= AntiFlickerPopupChangedHandler;
            
            Tiamat.Track(Tiamat.Events.OneLightPage_PwmClicked);
        }

        private void FresnelBatteryPriorityComboBoxValueChangedHandler()
        {
                // Sends the selected battery priority and caches it as IntExtBattMode, which
                // UpdateControls reads back into this combo box.
                var value = _fresnelBatteryPriorityComboBox.Value;

                LightCommandSender.Fresnel_BatteryPriority(Light.Uuid, value);
                CachedLight.IntExtBattMode = value;
                
                Tiamat.Track(Tiamat.Events.OneLightPage_FresnelBatteryPriorityValueChanged);
            }

        private void FresnelFanModeComboBoxValueChangedHandler()
        {
            // Sends the selected fan mode and caches it as FanMode, which UpdateControls reads
            // back into this combo box.
            var value = _fresnelFanModeComboBox.Value;

            LightCommandSender.Fresnel_FanMode(Light.Uuid, value);
            CachedLight.FanMode = value;
            
            Tiamat.Track(Tiamat.Events.OneLightPage_FresnelFanModeValueChanged);
        }

        /// <summary>
        /// Only updates the cache here; the fan value is also part of the DMX profile that the
        /// controller reports through ProfileChanged.
        /// </summary>
        private void DmxFanControlChanged(DmxFan fan)
        {
            CachedLight.FanByDmx = fan;
            
            Tiamat.Track(Tiamat.Events.OneLightPage_DmxFanChanged);
        }

        /// <summary>
        /// A null HighSpeed is cached as false. The PWM button is then redrawn from the cache
        /// through UpdatePwmControls, so it matches what was sent.
        /// </summary>
        private void AntiFlickerPopupChangedHandler(PwmData data)
        {
            LightCommandSender.Pwm(Light.Uuid, data);

            CachedLight.PwmHighSpeed = data.HighSpeed.GetValueOrDefault();
            CachedLight.PwmFps = data.Fps;
            CachedLight.PwmFreq = data.Freq;

            UpdatePwmControls();
            
            Tiamat.Track(Tiamat.Events.OneLightPage_AntiFlickerChanged);
        }

        /// <summary>
        /// The controls are refreshed only when the popup returns OK, but the event is tracked in
        /// either case.
        /// </summary>
        private async void ChangeLightNameHandler(object sender, System.EventArgs e)
        {
            var popup = new LightChangeNamePopup(Light);

            var result = await SelmerelNavigation.Current.ShowPopup(popup);
            if (result == PopupResult.OK)
            {
                UpdateControls();
            }
            
            Tiamat.Track(Tiamat.Events.OneLightPage_ChangeLightNameClicked);
        }

        private void IdentifyButtonClickedHandler()
        {
            // The new state is the opposite of the light's current identify state, and the button
            // is set to it directly without waiting for a refresh.
            var destIdentifyState = !Light.IsIdentifyActive; 
            LightIdentifyHelper.SetIdentifyForLight(Light, destIdentifyState);
            
            _identifyButton.IsSelected = destIdentifyState;
            
            Tiamat.Track(Tiamat.Events.OneLightPage_IdentifyClicked);
        }

        private void NextButtonClickedHandler()
        {
            MoveToNextLight(1);
            
            Tiamat.Track(Tiamat.Events.OneLightPage_NextClicked);
        }

        private void PrevButtonClickedHandler()
        {
            MoveToNextLight(-1);
            
            Tiamat.Track(Tiamat.Events.OneLightPage_PrevClicked);
        }
        
        /// <summary>
        /// Moves to the light delta places away in DataService's filtered and sorted list, wrapping
        /// at both ends. An empty list leaves the page unchanged.
        /// </summary>
        private void MoveToNextLight(int delta)
        {
            try
            {
                var lights = DataService.Instance.GetFilteredAndSortedLights().ToList();
                var lightsCount = lights.Count;

                if (lightsCount == 0)
                {
                    return;
                }

                // Adding lightsCount keeps the sum non-negative before the modulo. With 5 lights,
                // index 0 and delta -1, (0 - 1 + 5) % 5 = 4, the last light; with index 4 and
                // delta +1, (4 + 1 + 5) % 5 = 0. If Light is not in the list, IndexOf gives -1, so
                // +1 lands on index 0.
                var nextIndex = (lights.IndexOf(Light) + delta + lightsCount) % lightsCount;
                var nextLight = lights.ElementAt(nextIndex);

                // MoveIdentify must run before UpdateLight, because it checks and hands over the
                // identify state of the old Light.
                MoveIdentify(nextLight);
                UpdateLight(nextLight);
                UpdateControls();
            }
            catch (System.Exception)
            {
                // Any exception from the lookup or the update is swallowed after Debugger.Break.
                // The page stays on whatever light was set when the failure happened.
                System.Diagnostics.Debugger.Break();
            }
        }
        
        /// <summary>
        /// Does nothing unless the light being left has identify active. Otherwise
        /// LightIdentifyHelper moves identify from it to the next light.
        /// </summary>
        private void MoveIdentify(ILight nextLight)
        {
            if (!Light.IsIdentifyActive)
            {
                return;
            }

            LightIdentifyHelper.MoveIdentify(Light, nextLight);
        }

        private async void TheftAlarmButtonClickedHandler()
        {
            // The new state is the opposite of the cached armed state. Arming first asks for
            // confirmation through TheftAlarmPopup and stops unless it returns OK; disarming is
            // sent at once.
            var value = !CachedLight.IsArmed.Value;
            if (value)
            {
                var popup = new TheftAlarmPopup();
                    
                if (await SelmerelNavigation.Current.ShowPopup(popup) != PopupResult.OK)
                {
                    return;
                }
            }
                
            // The state goes to the light as 1 or 0, then into the cache, then onto the button's
            // selection.
            LightCommandSender.TheftAlarm(Light.Uuid, value ? 1 : 0);
            CachedLight.IsArmed = value;

            _theftAlarmButton.IsSelected = value;  
            
            Tiamat.Track(Tiamat.Events.OneLightPage_TheftAlarmClicked);
        }

        private void StandbyButtonClickedHandler()
        {
            // Toggles the cached standby state, sends it as 1 or 0, records it in DataService for
            // other views, caches it and marks the button.
            var destination = !CachedLight.IsStandby.Value;
            
            LightCommandSender.Standby(Light.Uuid, destination ? 1 : 0);
            DataService.Instance.UpdateLightStandby(Light.Uuid, destination);

            CachedLight.IsStandby = destination;
            _standbyButton.IsSelected = destination;
            
            Tiamat.Track(Tiamat.Events.OneLightPage_StandByClicked);
        }

        private void PowerButtonClickedHandler()
        {
            // Only powers on. The button is hidden at once; UpdateControls shows it again on a
            // later refresh while Light.IsPoweredOn still reports false.
            LightCommandSender.Power(Light.Uuid);
            CachedLight.IsPoweredOn = true;
            
            _powerButton.IsVisible = false;
            
            Tiamat.Track(Tiamat.Events.OneLightPage_PowerClicked);
        }

        private void RuntimeComboBoxValueChangedHandler()
        {
            // The value is cached before it is sent, so a refresh in between already shows it.
            CachedLight.Runtime = _runtimeComboBox.Value;

            LightCommandSender.LedRuntime(Light.Uuid, _runtimeComboBox.Value);
            
            Tiamat.Track(Tiamat.Events.OneLightPage_RuntimeValueChanged);
        }

        private void LockUiButtonClickedHandler(object sender, System.EventArgs e)
        {
            // destState is false only when the light's AlarmSilent is A_SILENT_ALWAYS and it is
            // armed; otherwise it is true. For example, armed with A_SILENT_ALWAYS gives false,
            // while disarmed gives true.
            var destState = Light.AlarmSilent != silent_state_t.A_SILENT_ALWAYS
                || !Light.IsArmed;

            AlarmHelper.SetControlPanelLock(destState, new[] { Light.Uuid });
        }

        private void OutputGainControlToggledHandler(object sender, System.EventArgs e)
        {
            // The cache is updated before the command is sent, matching the runtime handler.
            var isToggled = _outputGainControl.IsToggled;
            CachedLight.OutputGain = isToggled;
            
            LightCommandSender.OutputGain(Light.Uuid, isToggled);
        }
        
        #endregion
        
        #region Life Cycle

        protected override void OnAppearing()
        {
            // The timer is recreated with _currentInterval as its period, so resetting it here
            // makes every appearance start at the general rate, even if the service info panel was
            // open when the page was left.
            _currentInterval = GENERAL_INTERVAL;
            StartRefreshTimer();
            base.OnAppearing();

            Tiamat.Track(Tiamat.Events.OneLightPage_Appeared);
        }

        protected override void OnDisappearing()
        {
            // Stopping the timer before the base call keeps ticks from reaching a page that is off
            // screen.
            StopRefreshTimer();
            base.OnDisappearing();
        }

        #endregion
        
        #region Light Info Logic
        
        private void StartRefreshTimer()
        {
            // The callback runs on a thread-pool thread. Control updates are queued to the main
            // thread, while RequestLightInfo runs on the timer thread. The first tick comes after
            // 1000 ms, then every _currentInterval.
            _refreshLightTimer = new System.Threading.Timer(obj =>
            {
                if (Light == null)
                {
                    return;
                }
                
                // Queued and not awaited, so the requests below may go out before this refresh of
                // the controls has run.
                MainThread.BeginInvokeOnMainThread(UpdateControls);
                RequestLightInfo();
            }, null, 1000, _currentInterval);
        }
        
        private void StopRefreshTimer()
        {
            _refreshLightTimer?.Dispose();
            _refreshLightTimer = null;
        }
        
        /// <summary>
        /// Skipped entirely while CoreService reports HighPriority. Otherwise it sends three
        /// BoxCommands to the light, or five while the service info panel is visible, and adjusts
        /// the timer period to match.
        /// </summary>
        private void RequestLightInfo()
        {
            if (CoreService.Current.HighPriority)
            {
                return;
            }
            
            var target = TargetFactory.Create(Light.Uuid);
            
            var commands = new List<BoxCommand>();
            
            var batteryCommand = new BoxCommand();
            batteryCommand.AddTarget(target);
            // The index is formatted as two uppercase hex digits: 1 gives "01", 2 gives "02", 14
            // gives "0E", and 3 and 4 below give "03" and "04".
            batteryCommand.AddParam(603, $"{1:X2}");
            commands.Add(batteryCommand);
            
            var chargerCommand = new BoxCommand();
            chargerCommand.AddTarget(target);
            chargerCommand.AddParam(603, $"{2:X2}");
            commands.Add(chargerCommand);
            
            var pendingTextEventCountCommand = new BoxCommand();
            pendingTextEventCountCommand.AddTarget(target);
            pendingTextEventCountCommand.AddParam(603, $"{14:X2}");
            commands.Add(pendingTextEventCountCommand);
            
            // Read once, so the extra commands and the interval choice below agree within a single
            // tick.
            var serviceInfoIsVisible = _serviceInfo.IsVisible;
            if (serviceInfoIsVisible)
            {
                var tempSensorCommand = new BoxCommand();
                tempSensorCommand.AddTarget(target);
                tempSensorCommand.AddParam(603, $"{3:X2}");
                commands.Add(tempSensorCommand);

                var tempSensorCommand2 = new BoxCommand();
                tempSensorCommand2.AddTarget(target);
                tempSensorCommand2.AddParam(603, $"{4:X2}");
                
                commands.Add(tempSensorCommand2);
            }

            // An open panel switches refreshes to SERVICE_INFO_INTERVAL (1000 ms), and a closed
            // one back to GENERAL_INTERVAL (2000 ms).
            var interval = serviceInfoIsVisible ? SERVICE_INFO_INTERVAL : GENERAL_INTERVAL;
            ChangeTimerInterval(interval);
            
            // All commands go out in one batch rather than one call each.
            CoreService.Current.SendCommandsBatch(commands);
        }
        
        /// <summary>
        /// Does nothing when the period is unchanged. Otherwise Change(0, interval) fires the
        /// callback at once and then every interval. For example, opening the panel moves the timer
        /// from 2000 to 1000 ms and triggers an immediate extra tick.
        /// </summary>
        private void ChangeTimerInterval(int interval)
        {
            if (_currentInterval == interval)
            {
                return;
            }

            _refreshLightTimer.Change(0, interval);
            _currentInterval = interval;
        }

        /// <summary>
        /// Builds the service info report. A failure partway through is reported, and the text
        /// gathered so far is still shown, because the label and the download button are set in the
        /// finally block.
        /// </summary>
        private void BuildServiceInfoText()
        {
            var stringBuilder = new StringBuilder();
            try
            {
                var productName = "unknown";
                var product = ProductRepository.GetProduct(Light.ProdId, Light.HwRev);
                if (product != null)
                {
                    productName = product.Name;
                }
                
                var firmwareVersion = FirmwareVersion
                    .CreateFromVersionNumber(Light.FirmwareVersionBuildNumber)
                    .VersionStringUser;

                // Formats the serial as ProdId-SerialNumber(product name), with "unknown" in place
                // of the name when no product is found.
                var serialNumber = $"{Light.ProdId}-{Light.SerialNumber}({productName})";

                var inputSelect = DmxInputSelect
                    .FromInputSelectRaw(Light.InputSelectRaw)
                    .InputSelect;

                #region General Info
                
                stringBuilder.AppendLine("General Info");
                stringBuilder.AppendLine($" Firmware Version   V{firmwareVersion}");
                stringBuilder.AppendLine($" Serial Number      {serialNumber}");
                
                // The mainboard line is left out when the value is exactly 150.
                if (Light.MainboardTemperature != 150)
                {
                    stringBuilder.AppendLine($" Mainboard Temp     {Light.MainboardTemperature:0.00} °C");
                }
                
                stringBuilder.AppendLine($" LED Temp           {Light.LedTemperature:0.00} °C");
                
                #endregion

                #region BATTERY

                stringBuilder.AppendLine();
                stringBuilder.AppendLine("Battery");
                
                var batteryName = Light.BatteryName;
                if (!string.IsNullOrEmpty(batteryName))
                {
                    stringBuilder.AppendLine($" Battery Name       {batteryName}");
                }

                var cellCount = Light.CellCount;
                if (cellCount > 0)
                {
                    stringBuilder.AppendLine($" Cell count         {cellCount}");
                }

                // The raw capacity and fuel values are multiplied by 32 to give mWh, so a raw
                // design capacity of 100 prints as 3200 mWh.
                stringBuilder.AppendLine($" Design Capacity    {(int)Light.CapacityDesign * 32} mWh");
                stringBuilder.AppendLine($" Real Capacity      {(int)Light.CapacityMeasured * 32} mWh");
                stringBuilder.AppendLine($" Current charge     {(int)Light.Fuel * 32} mWh ({Light.BatteryLevel} %)");
                stringBuilder.AppendLine($" Cycles             {Light.BatteryWear}");
                // The raw value is divided by 128 and printed with one decimal place, so 3200
                // prints as 25.0 °C.
                stringBuilder.AppendLine($" Temperature        {Light.BatteryTemperature / 128.0:0.0} °C");
                stringBuilder.AppendLine($" Terminal Voltage   " + ((int)Light.BatteryVolt).ToString() + " mV");

                // The current line appears only for a non-zero reading.
                if (Light.BatteryCurrent != 0)
                {
                    stringBuilder.AppendLine($" Terminal Current    {(int)Light.BatteryCurrent} mA");
                }

                // The cell section is written only when the light reports at least one cell.
                if (cellCount > 0)
                {
                    // Start values for the scan below: any reading under 5000 replaces the
                    // minimum, and any reading above 0 replaces the maximum.
                    var minCellVoltage = 5000;
                    var maxCellVoltage = 0;

                    // Limits the scan to the shorter of the reported count and the array, so a
                    // count of 12 with 8 readings reads 8 cells and never indexes past the array.
                    var cellVoltageCount = Math.Min(cellCount, Light.CellVoltage.Length);
                    for (var i = 0; i < cellVoltageCount; i++)
                    {
                        if (Light.CellVoltage[i] > maxCellVoltage)
                        {
                            maxCellVoltage = Light.CellVoltage[i];
                        }

                        if (Light.CellVoltage[i] < minCellVoltage)
                        {
                            minCellVoltage = Light.CellVoltage[i];
                        }
                    }

                    stringBuilder.AppendLine($"   Cell delta       {maxCellVoltage - minCellVoltage}  mV");
                    stringBuilder.AppendLine($"   Cell minimum     {minCellVoltage} mV");
                    stringBuilder.AppendLine($"   Cell maximum     {maxCellVoltage} mV");

                    for (var i = 0; i < cellVoltageCount; i++)
                    {
                        var cellVoltage = Light.CellVoltage[i];
                        // A one-based, two-digit index: i = 0 prints as "01" and i = 9 as "10".
                        var cellIndex = (i + 1).ToString("D2");

                        stringBuilder.AppendLine($"   Cell {cellIndex}          {cellVoltage} mV");
                    }
                }

                #endregion

                #region Charging

                stringBuilder.AppendLine();
                stringBuilder.AppendLine("Charger");
                stringBuilder.AppendLine($" AC connected       {(Light.IsOnAC ? "YES" : "NO")}");
                stringBuilder.AppendLine($" PSU voltage        {(int)Light.DcinVolt} mV");
                stringBuilder.AppendLine($" State              {Light.FormatChargerStateToString()}");
                stringBuilder.AppendLine($" Last Error         {Light.FormatChargerLastErrorToString()}");
                stringBuilder.AppendLine($" Blocked for        {Light.ChargerBlockedFor} s");
                
                #endregion

                #region Radio

                stringBuilder.AppendLine();
                stringBuilder.AppendLine("Radio");
                stringBuilder.AppendLine($" Signal strength    {Light.Rssi} dBm");
                stringBuilder.AppendLine($" Crystal deviation  {Light.RfDeviation:0.00} ppm");
                stringBuilder.AppendLine($" Input Select       {inputSelect}");
                stringBuilder.AppendLine($" CRMX installed     {(Light.IsCrmxInstalled ? "YES" : "NO")}");

                if (Light.IsCrmxInstalled)
                {
                    stringBuilder.AppendLine($" CRMX Signal        {Light.CrmxSignalLevel}");
                }
                
                #endregion
                
                stringBuilder.AppendLine();
                stringBuilder.AppendLine();
            }
            catch (System.Exception e)
            {
                // The exception goes to Tiamat.ShitHappens, and the builder keeps whatever was
                // appended before the failure.
                Tiamat.ShitHappens(e);
            }
            finally
            {
                // The download button is shown only when both the light and the bridge pass
                // CheckFirmwareVersion(5, 11, 0).
                var mcuVersionSupported = Light.CheckFirmwareVersion(5, 11, 0);
                var bridgeVersionSupported = BridgeData.Current.CheckFirmwareVersion(5, 11, 0);
                var versionSupported = mcuVersionSupported && bridgeVersionSupported;

                _serviceInfoDownloadLogButton.IsVisible = versionSupported;
                    
                _serviceInfoLabel.Text = stringBuilder.ToString();
            }
        }
        
        #endregion
        
        #region Update

        private PwmData CreatePwmData()
        {
            // Reads all three cached PWM values through .Value and hands them to PwmData together
            // with the Fresnel flag.
            var highSpeed = CachedLight.PwmHighSpeed.Value;
            var fps = CachedLight.PwmFps.Value;
            var freq = CachedLight.PwmFreq.Value;

            // Fresnel products get a PWM data set flagged for Fresnel. PwmFps and
            // PwmFreq must hold values.
            var isFresnel = Light.IsFresnel();

            var pwmData = new PwmData(isFresnel, highSpeed, fps, freq);
            return pwmData;
        }
        
        private void UpdateLight(ILight light)
        {
            // Only swaps the reference. Callers follow it with UpdateControls, and CachedLight
            // then resolves to the new light's entry.
            Light = light;
        }

        /// <summary>
        /// Refreshes the page from Light and its cache. It runs from the constructor, every timer
        /// tick (queued to the main thread), after a reset, rename or unbond, and after moving to
        /// another light. Both the product lookup and the firmware checks are repeated on each run.
        /// </summary>
        private void UpdateControls()
        {
            var product = ProductRepository.GetProduct(Light.ProdId, Light.HwRev);
            
            // Leo is detected by its product id. The flag hides the AC failure row and is passed
            // to the battery view.
            var isLeo = Light.ProdId == ProductId.LEO_FRESNEL_43;

            _image.Update(Light);
            
            _dmxController.IsTitan = Light.ProdId == ProductId.TITAN1_38;
            
            _acFailureRow.IsVisible = !isLeo;

            _turnBy180Control.IsToggled = CachedLight.TurnBy180.Value;
            // True only when the product is known and its total pixel count is not 1. Together
            // with CheckFirmwareVersion(5, 10, 16), it gates the 180° row.
            var pixelCountAll = product != null && product.PixelCountAll != 1;
            _turnBy180Row.IsVisible = (pixelCountAll && Light.CheckFirmwareVersion(5, 10, 16));
            // The label and the control are given the row's visibility so all three change
            // together.
            _turnBy180Label.IsVisible = _turnBy180Control.IsVisible = _turnBy180Row.IsVisible;

            _pwmRow.IsVisible = Light.HasPwm();
            
            // The row is shown only when both the bridge and the light pass their
            // CheckFirmwareVersion_5_14_0 checks.
            _enableBlueModeRow.IsVisible = BridgeData.Current.CheckFirmwareVersion_5_14_0() && Light.CheckFirmwareVersion_5_14_0();
            _enableBlueModeButton.IsToggled = CachedLight.EnableBlueModeByIR.Value;

            _fresnelBatteryPriorityComboBox.Value = CachedLight.IntExtBattMode.Value;
            _fresnelBatteryPriorityRow.IsVisible = Light.IsLeoFresnel(); 
            _fresnelBatteryPriorityLabel.IsVisible = _fresnelBatteryPriorityComboBox.IsVisible = _fresnelBatteryPriorityRow.IsVisible;
            
            _fresnelFanModeComboBox.Value = CachedLight.FanMode.Value;
            _fresnelFanModeRow.IsVisible = Light.IsFresnel();
            _fresnelFanModeLabel.IsVisible = _fresnelFanModeComboBox.IsVisible = _fresnelFanModeRow.IsVisible;

            _fresnelExtBatteryStatus.SetImage(ExternalBatteryStateHelper.StateToImage(CachedLight.ExtBattStatus.Value));
            // Shown only for a Leo Fresnel whose cached external battery state is not UNDEFINED;
            // the image itself is set whatever the state.
            _fresnelExtBatteryStatus.IsVisible = Light.IsLeoFresnel() && CachedLight.ExtBattStatus.Value != intext_batt_type_e.UNDEFINED;
            _unbondBluetoothButton.IsVisible = CachedLight.BluetoothBonded.Value;
            
            _nameLabel.Text = Light.Name;
            _subtitleLabel.FormattedText = LightStatusTextFormatter.Get(Light);

            var onAc = Light.IsOnAC;
            var batteryLevel = Light.BatteryLevel;
            var charging = Light.IsCharging;
            _batteryLevelView.Update(onAc, charging, batteryLevel, isLeo);

            _temperatureIcon.TemperatureHeightFactor = TemperatureIndicator.GetTemperatureHeightFactor(Light.LedTemperature, Light.ProdId);
            _temperatureIcon.Color = TemperatureIndicator.GetTemperatureColor(Light.LedTemperature, Light.ProdId);
            _temperatureIcon.IsVisible = TemperatureIndicator.IsHot(Light.LedTemperature, Light.ProdId);

            // True when the cached alarm silent state is A_SILENT_ALWAYS and the cached light is
            // armed. It switches the lock button's text to unlock.
            var isSyntheticSilentOn = CachedLight.AlarmSilent.Value == silent_state_t.A_SILENT_ALWAYS &&
                                      CachedLight.IsArmed.Value;
            
            // Theft Alarm Button
            var hasTheftAlarm = Light.HasTheftAlarm();
            // The image and selection are refreshed only while the button is visible, that is for
            // lights with a theft alarm or a Nyx with a power station.
            _theftAlarmButton.IsVisible = hasTheftAlarm || Light.IsNyxWithPowerStation();
            if (_theftAlarmButton.IsVisible)
            {
                _theftAlarmButton.ImageName = CachedLight.IsArmed.Value ? "icon_alarm_armed.png" : "icon_alarm_disarmed.png";
                _theftAlarmButton.IsSelected = CachedLight.IsArmed.Value;
            }
            // Needs both firmware checks and one of the two alarm-capable kinds of light.
            _lockUIRow.IsVisible = BridgeData.Current.CheckFirmwareVersion_5_14_0() && Light.CheckFirmwareVersion_5_14_0() && (hasTheftAlarm || Light.IsNyxWithPowerStation());
            // The lock button is disabled while the theft alarm button is selected.
            _lockUIButton.IsEnabled = !_theftAlarmButton.IsSelected;
            _lockUIButton.Text = isSyntheticSilentOn
                ? Localization.Current.todo_unlock_control_panel
                : Localization.Current.todo_lock_control_panel;
            
            _standbyButton.IsSelected = CachedLight.IsStandby.Value;

            // Exactly one of the power and standby buttons is shown: power while the light is off,
            // standby and the firmware label while it is on.
            if (!Light.IsPoweredOn)
            {
                _powerButton.IsVisible = true;
                _firmwareLabel.IsVisible = false;
                _standbyButton.IsVisible = false;
            }
            else
            {
                _standbyButton.IsVisible = true;
                _firmwareLabel.IsVisible = true;
                _powerButton.IsVisible = false;
            }

            _runtimeComboBox.Value = CachedLight.Runtime.Value;
            _identifyButton.IsSelected = Light.IsIdentifyActive;
            _firmwareLabel.Text = "V" + FirmwareVersion.CreateFromVersionNumber(Light.FirmwareVersionBuildNumber).VersionStringUser;
            _batteryCyclesLabel.Text = $"{Localization.Current.lights_battery_cycles} {Light.BatteryWear}";
            _dbmLabel.Text = Light.FormatDbmString();

            _masterPinWarningBanner.IsVisible = Light.IsOwnerPinDefault;
            _crmxUnpairButton.IsEnabled = Light.IsCrmxPaired;
            _crmxUnpairButton.IsVisible = Light.IsCrmxInstalled;
            // The text depends on IsEnabled, so it has to be set after IsEnabled above.
            _crmxUnpairButton.Text = _crmxUnpairButton.IsEnabled 
                    ? Localization.Current.reset_lights_crmx_unpair
                    : Localization.Current.lights_crmx_not_paired;

            // UpdateDmxControls gets the product already looked up above, and UpdatePwmControls
            // redraws the PWM button from the cache.
            UpdateSetsControls();
            UpdateDmxControls(product);
            UpdatePwmControls();
            
            // The fan row needs both firmware checks and a Fresnel light; the control, label and
            // row share one visibility value.
            _dmxFan.IsVisible = _dmxFanLabel.IsVisible = _dmxFanRow.IsVisible = BridgeData.Current.CheckFirmwareVersion_5_14_0() && Light.CheckFirmwareVersion_5_14_0() && Light.IsFresnel();
            _dmxFan.Fan = CachedLight.FanByDmx.Value;
            
            _outputGainControl.IsVisible = _outputGainLabel.IsVisible = _outputGainRow.IsVisible = Light.HasOutputGain();
            _outputGainControl.IsToggled = CachedLight.OutputGain.Value;
            
            // Rebuilds the report on each refresh while its label is visible, so the numbers
            // follow the incoming light data.
            if (_serviceInfoLabel.IsVisible)
            {
                BuildServiceInfoText();
            }
        }

        private void UpdatePwmControls()
        {
            // Re-reads the cached values through CreatePwmData, so the button reflects the last
            // values sent or reset.
            var pwmData = CreatePwmData();
            _pwmButton.Update(pwmData, true, true, true);
        }
        
        /// <summary>
        /// With a known product, it takes the pixel counts, the input source icons and the input
        /// select mode from the product and the cache. With an unknown product, it shows the
        /// warning banner, hides the input select combo and falls back to 1, 1, 1 pixels and XLR.
        /// </summary>
        private void UpdateDmxControls(Product product)
        {
            _dmxController.HasFan = Light.IsFresnel();
            
            var quart = 1;
            var half = 1;
            var all = 1;

            var rawMode = DmxInputSelect.XLR;
            if (product != null)
            {
                _productWarningBanner.IsVisible = false;

                quart = product.PixelCountQuarter;
                half =  product.PixelCountHalf;
                all = product.PixelCountAll;

                _dmxController.UpdateInputSourceIcons(product.HasXLR, Light.IsCrmxInstalled);
                
                _dmxInputSelectImageComboBox.IsVisible = true;

                // The cached raw input select value is decoded into the mode the controller
                // expects.
                rawMode = DmxInputSelect.FromInputSelectRaw(CachedLight.DmxInputSelect.Value).InputSelect;
            }
            else
            {
                _productWarningBanner.IsVisible = true;
                _productWarningBanner.Text = $"Unknown lamp: prodid={Light.ProdId}, hwrev={Light.HwRev}";

                _dmxInputSelectImageComboBox.IsVisible = false;
            }
            
            // Always called, so an unknown product still resets the controller to single-pixel
            // counts.
            _dmxController.SetPixelsCount(quart, half, all);
            
            // SINGLE_0 on the light wins. Otherwise the cached strobe is used only for products
            // with more than one pixel, and a product with PixelCountAll of 1 gets
            // default(DmxStrobe).
            var dmxStrobe = Light.DmxStrobe == DmxStrobe.SINGLE_0
                    ? DmxStrobe.SINGLE_0
                    : all > 1
                        ? CachedLight.DmxStrobe.Value
                        : default(DmxStrobe);
            
            // Passes the cached address, pixels, strobe chosen above, fan, table, decoded input
            // mode, failure, dimmer curve and AC failure, in that order.
            _dmxController.UpdateDmxData(CachedLight.DmxAddress.Value, 
                CachedLight.DmxPixels.Value,
                dmxStrobe, 
                CachedLight.FanByDmx.Value,
                CachedLight.DmxTable.Value,
                rawMode,
                CachedLight.DmxFail.Value,
                CachedLight.DmxDimmer.Value,
                CachedLight.DmxAcFailure.Value);
        }

        /// <summary>
        /// Reconciles the set views with the light's set addresses. An address with a known target
        /// gets a new view or updates its existing one. Views whose address is gone, or has no
        /// target, are removed from both the list and the stack.
        /// </summary>
        private void UpdateSetsControls()
        {
            // Only positive addresses count; zero and negative entries are skipped.
            var lightSetAddresses = Light.SetAddr.Where(x => x > 0).ToArray();

            var addedAddresses = new List<int>();
            
            foreach (var address in lightSetAddresses)
            {
                var target = DataService.Instance.FindTarget(x => x.SetAddress == address);
                var view = _setViews.FirstOrDefault(x => x.Target.SetAddress == address);

                if (target != null)
                {
                    if (view == null)
                    {
                        var newView = new OneLightSetView(target, Light);
                        _setViews.Add(newView);
                        _setsStack.Children.Add(newView);
                    }
                    else
                    {
                        view.Update(Light);
                    }
                    
                    // Only addresses with a found target are recorded, so a view whose target
                    // disappears is removed below. A duplicate address is recorded twice, which
                    // changes nothing.
                    addedAddresses.Add(address);
                }
            }
            
            // Removal is collected first and done in a second loop, because _setViews cannot be
            // changed while it is being enumerated.
            var viewsToRemove = new List<OneLightSetView>();
            foreach (var view in _setViews)
            {
                if (addedAddresses.Contains(view.Target.SetAddress))
                {
                    continue;
                }
                
                viewsToRemove.Add(view);
            }

            foreach (var view in viewsToRemove)
            {
                _setViews.Remove(view);
                _setsStack.Children.Remove(view);
            }
            
            // The whole section, title included, is hidden when the light belongs to no known set.
            _setsStack.IsVisible = _setViews.Count > 0;
        }
        
        #endregion
        
        #region Constants
        
        /// <summary>
        /// Refresh period in milliseconds while the service info panel is open.
        /// </summary>
        private static readonly int SERVICE_INFO_INTERVAL = 1000;
        
        /// <summary>
        /// Refresh period in milliseconds otherwise, and the period used whenever the page appears.
        /// </summary>
        private static readonly int GENERAL_INTERVAL = 2000;
        
        #endregion
        
        #region Fields
        
        /// <summary>
        /// The period the timer was last set to; ChangeTimerInterval compares against it to skip
        /// redundant Change calls.
        /// </summary>
        private int _currentInterval = GENERAL_INTERVAL;
        
        /// <summary>
        /// Cache storage owned by this page instance. CachedLight indexes it by the current light,
        /// and the reset handler clears it.
        /// </summary>
        private readonly LightsCacheStorage _cacheStorage2 = new LightsCacheStorage();

#endregion
    }
}
