/*
 * Shows one bridge as a single-row grid with six columns: a colour strip, the product image, a
 * multi-line info label, a logo button, a battery gauge or busy spinner, and an arrow button.
 * Refreshes are driven by the ChangedAt timestamp bound from the binding context. When that value
 * moves to a new value other than MinValue, or when the binding context itself becomes a
 * BridgeViewModel, the strip, the info text and the image are rebuilt from that view model.
 * Battery visibility and the image's connected flag also follow their own bindings. Taps and arrow
 * clicks publish BridgeAction messages that carry the bound Bridge.
 */
using System.Diagnostics;
namespace JaldaLin;

public class BridgeView : Grid
{
    /// <summary>
    /// ChangedAt works as a refresh signal rather than as displayed data. Its default of
    /// DateTime.MinValue is treated as "no change" by SetChangedAt, and MAUI runs the callback only
    /// when the new value differs from the current one.
    /// </summary>
    public static readonly BindableProperty ChangedAtProperty = BindableProperty.Create(nameof(ChangedAt), typeof(DateTime), typeof(BridgeView), DateTime.MinValue, propertyChanged: OnChangedAtChanged, defaultBindingMode: BindingMode.OneWay);

    public DateTime ChangedAt
    {
        get => (DateTime)GetValue(ChangedAtProperty);
        set => SetValue(ChangedAtProperty, value);
    }

    /// <summary>
    /// BindableProperty needs a static callback, so this one casts the bindable to its owning view
    /// and passes the new timestamp on.
    /// </summary>
    private static void OnChangedAtChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var bridgeView = (BridgeView)bindable;
        var changedAt = (DateTime)newValue;
        bridgeView.SetChangedAt(changedAt);
    }

    /// <summary>
    /// When true the row acts as a header: no tap layer is added, the arrow is hidden and the
    /// tap-to-connect and tap-to-pair hints are suppressed.
    /// </summary>
    private readonly bool _header;
    private readonly BoxView _sticker;
    private readonly ProductImageView _image;
    private readonly SelmerelLabel _extra;
    private readonly SelmerelImageButton _crmx;
    private readonly BatteryView _battery;
    private readonly ActivityIndicator _activity;
    private readonly SelmerelImageButton _arrow;

    public BridgeView() : this(false)
    {
    }

    /// <summary>
    /// Column widths are derived from StandardHeight, and only the row height is multiplied by
    /// ScaleFactor. For example, with StandardHeight 40 and ScaleFactor 1 the row is 100 high, the
    /// logo column is 52 wide and the arrow column is 32 wide.
    /// </summary>
    public BridgeView(bool header)
    {
        _header = header;

        var h = SelmerelSizes.StandardHeight;
        var height = h * 2.5 * SelmerelPref.ScaleFactor;

        BackgroundColor = SelmerelColors.GrayColor;
        Padding = new Thickness(0, 0);
        HeightRequest = height;
        RowSpacing = 0;
        ColumnSpacing = 2;
        RowDefinitions = new RowDefinitionCollection
                         {
                             new() { Height = GridLength.Star }, //
                         };
        ColumnDefinitions = new ColumnDefinitionCollection
                            {
                                new() { Width = 8 },                    // 0 - sticker
                                new() { Width = h * 1.3 },               // 1 - logo
                                new() { Width = GridLength.Star },        // 2 - info
                                new() { Width = GridLength.Auto },        // 3 - crmx
                                new() { Width = h * 1 },                 // 4 - battery
                                new() { Width = h * 0.8 },               // 5 - arrow
                            };

        _sticker = new BoxView
                  {
                      HorizontalOptions = LayoutOptions.Fill,
                      VerticalOptions = LayoutOptions.Fill,
                      BackgroundColor = Colors.Transparent,
                  };
        this.Children_Add(_sticker, 0, 0);

        _image = new ProductImageView(true)
                 {
                     WidthRequest = h * 1.3,
                 };
        // Keeps IsConnected live from State between ChangedAt refreshes. UpdateImage also sets it
        // directly, so both paths must agree on the Connected flag.
        _image.SetBinding(ProductImageView.IsConnectedProperty, "State", converter: new FuncConverter<BridgeState, bool>(s => s.HasFlag(BridgeState.Connected)));
        this.Children_Add(_image, 1, 0);

        _extra = new SelmerelLabel();
        this.Children_Add(_extra, 2, 0);

        _battery = new BatteryView
                   {
                       HeightRequest = SelmerelSizes.StandardHeight,
                       InputTransparent = true,
                       VerticalOptions = LayoutOptions.Fill,
                       HorizontalOptions = LayoutOptions.Fill,
                       IsVisible = false,
                   };
        // The battery gauge shares column 4 with the activity indicator and is shown only while
        // BatteryUpdate is non-null.
        _battery.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(BridgeRuntime.BatteryUpdate), converter: new FuncConverter<BatteryUpdateData, bool>(data => data != null)));
        _battery.SetBinding(BatteryView.BatteryUpdateProperty, nameof(BridgeRuntime.BatteryUpdate));
        this.Children_Add(_battery, 4, 0);

        _activity = new ActivityIndicator
                    {
                        Color = Colors.White,
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center,
                    };
        this.Children_Add(_activity, 4, 0);

        // The arrow's visibility is decided in FormatExtra on every refresh.
        _arrow = new SelmerelImageButton("ic_action_collapse.png")
                 {
                     HeightRequest = SelmerelSizes.StandardHeight,
                     WidthRequest = h * 0.8,
                     Rotation = 90,
                     HorizontalOptions = LayoutOptions.Center,
                     VerticalOptions = LayoutOptions.Center,
                 };
        _arrow.Clicked += ArrowClickedHandler;
        this.Children_Add(_arrow, 5, 0);

        // For non-header rows, a BoxView spanning columns 0 to 4 is added after the image, label,
        // battery and spinner, so it sits above them and receives taps there. The logo button is
        // added later in column 3 and stays above it, and the arrow in column 5 is outside the
        // span.
        if (!header)
        {
            var button = new BoxView
                         {
                             AutomationId = "bridge_view",
                         };
            this.Children_Add(button, 0, 0);
            Grid.SetColumnSpan(button, 5);
            var recognizer = new TapGestureRecognizer();
            recognizer.Tapped += TappedHandler;
            button.GestureRecognizers.Add(recognizer);
        }

        // The logo button's width is 68% of the full row height; a row height of 100 gives 68.
        var crmxHeight = height*0.68;
        _crmx = new SelmerelImageButton("crmx_logo.png", false, false)
                {
                    HeightRequest = SelmerelSizes.StandardHeight,
                    WidthRequest = crmxHeight,
                    VerticalOptions = LayoutOptions.Center,
                };
        _crmx.Clicked += CrmxClickedHandler;
        this.Children_Add(_crmx, 3, 0);

        // The binding is set only after every child field is assigned, because the change callback
        // reaches FormatExtra, which uses _crmx, _arrow and _activity.
        this.SetBinding(ChangedAtProperty, nameof(BridgeRuntime.ChangedAt));
    }

    /// <summary>
    /// Holds the last timestamp acted on, so that repeated values are ignored.
    /// </summary>
    private DateTime _lastChangedAt;

    /// <summary>
    /// For the sequence T1, T1, MinValue, T2 only T1 and T2 trigger a rebuild. _lastChangedAt is
    /// updated before the context check, so when the context is not a BridgeViewModel the same
    /// timestamp is not acted on again later.
    /// </summary>
    private void SetChangedAt(DateTime changedAt)
    {
        var sameChangedAt = _lastChangedAt == changedAt;
        var isNoChange    = changedAt.Equals(DateTime.MinValue);
        if (sameChangedAt || isNoChange)
        {
            // Redundant change.
            return;
        }

        _lastChangedAt = changedAt;
        var context = BindingContext;
        if (context is not BridgeViewModel bridge)
        {
            Debugger.Break();
            return;
        }

        UpdateSticker(bridge);
        FormatExtra(bridge);
        UpdateImage(bridge);
    }

    /// <summary>
    /// Rebuilds without the duplicate check, which covers a new context that arrives with an
    /// unchanged ChangedAt; a null or foreign context is ignored here.
    /// </summary>
    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();
        var context = BindingContext;
        if (context is not BridgeViewModel bridge)
        {
            return;
        }

        UpdateSticker(bridge);
        FormatExtra(bridge);
        UpdateImage(bridge);
    }

    private void UpdateSticker(BridgeViewModel bridge)
    {
        var targetColor = Colors.Transparent;
        _sticker.BackgroundColor = targetColor;
    }

    /// <summary>
    /// Copies connection and capability data onto the image. IsConnected must use the same
    /// Connected test as the State binding set in the constructor.
    /// </summary>
    private void UpdateImage(BridgeViewModel bridge)
    {
        _image.IsConnected       = bridge.Runtime.State.HasFlag(BridgeState.Connected);
        _image.ConnectionMethod  = bridge.ConnectionMethod;
        _image.CanBluetooth      = bridge.CanBluetooth;
        _image.CanWifi           = bridge.CanWifi;
        _image.ProdKey = bridge.ProdKey;
    }

    /// <summary>
    /// Builds a fresh FormattedString on each call and replaces the label text. It starts with the
    /// bold title, then adds optional lines, each preceded by a newline span: version and
    /// connection method, network address, label, saved PIN, and a status line. It also sets the
    /// visibility of the logo, the arrow and the spinner.
    /// </summary>
    private void FormatExtra(BridgeViewModel bridge)
    {
        var state = bridge.Runtime.State;
        var readingFirmwareInfo = state.HasFlag(BridgeState.ReadingFirmware);
        var available           = state.HasFlag(BridgeState.Connected);
        var disconnecting       = state.HasFlag(BridgeState.Disconnecting);
        var tappable            = state.HasFlag(BridgeState.Tappable);
        var paired              = state.HasFlag(BridgeState.Paired);

        var longConnecting = bridge.LongConnecting;

        var firmwareVersion = BridgeData.Current.FirmwareVersion;
        BridgeData.Current.CheckFirmwareVersion_5_12_0();
        // A connected bridge without a valid firmware version yet is displayed as still reading
        // firmware: the version and connection lines are omitted, the spinner runs and the
        // "reading firmware version" status is chosen further down.
        var firmwareInvalid = available && !firmwareVersion.Valid;
        if (firmwareInvalid)
        {
            available = false;
            readingFirmwareInfo = true;
        }

        _crmx.IsVisible = false;
        // Outside header mode the arrow shows while firmware is being read, or when the bridge is
        // neither disconnecting nor paired. For example, a paired bridge that is not reading
        // firmware hides it.
        _arrow.IsVisible = !_header && (readingFirmwareInfo || !disconnecting && !paired);
        // The spinner also runs in the forced invalid-firmware case set above.
        _activity.IsRunning = disconnecting || readingFirmwareInfo;
        var formattedString = new FormattedString();
        var title = BridgeName.GetDisplayTitle(bridge.Name);
        formattedString.Spans.Add(new Span
                                  {
                                      Text = title,
                                      TextColor = Colors.Silver,
                                      FontAttributes = FontAttributes.Bold,
                                      FontSize = SelmerelSizes.Small,
                                  });
        if (available)
        {
            formattedString.Spans.Add(new Span
                                      {
                                          FontSize = SelmerelSizes.Micro,
                                          Text = Environment.NewLine,
                                      });
            formattedString.Spans.Add(new Span
                                      {
                                          FontSize = SelmerelSizes.Micro,
                                          Text = " V" + firmwareVersion.VersionStringUser,
                                          TextColor = Colors.Silver,
                                      });
            formattedString.Spans.Add(new Span
                                      {
                                          FontSize = SelmerelSizes.Micro,
                                          Text = Environment.NewLine,
                                      });
            formattedString.Spans.Add(new Span
                                      {
                                          FontSize = SelmerelSizes.Micro,
                                          Text = $"Connected via {bridge.Runtime.ConnectionMethod.ToUserString()}",
                                          TextColor = Colors.Silver,
                                      });
        }

        // The address line depends on the last connection method, not the current state, so it can
        // appear on a disconnected row as well.
        if (bridge.Bridge.LastConnectionMethod == BridgeConnectionMethod.Wifi_STA)
        {
            var networkAddress = bridge.Bridge.NetworkAddress ?? "";
            if (!string.IsNullOrEmpty(networkAddress))
            {
                formattedString.Spans.Add(new Span
                                          {
                                              FontSize = SelmerelSizes.Micro,
                                              Text = Environment.NewLine,
                                          });
                formattedString.Spans.Add(new Span
                                          {
                                              FontSize = SelmerelSizes.Micro,
                                              Text = networkAddress,
                                          });
            }
        }

        if (!string.IsNullOrEmpty(bridge.Label))
        {
            formattedString.Spans.Add(new Span
                                      {
                                          FontSize = SelmerelSizes.Micro,
                                          Text = Environment.NewLine,
                                      });
            formattedString.Spans.Add(new Span
                                      {
                                          Text = bridge.Label,
                                          TextColor = Colors.Silver,
                                      });
        }

        if (bridge.SaveRadioPin)
        {
            // The 0000 format pads the PIN to four digits, so 42 is shown as 0042.
            var savedRadioPinText = $"{Localization.Current.sidebar_radio_pin}:{bridge.SavedRadioPin:0000}";
            formattedString.Spans.Add(new Span
                                      {
                                          FontSize = SelmerelSizes.Micro,
                                          Text = Environment.NewLine,
                                      });
            formattedString.Spans.Add(new Span
                                      {
                                          Text = savedRadioPinText,
                                      });
        }

        var secondLine = string.Empty;
        var secondLineColor = Colors.Silver;
        // Status priority when not available: disconnecting first, then the tap hints (only for
        // tappable, non-header rows), then the firmware and connecting messages. If none applies,
        // no status line is added.
        if (!available)
        {
            if (disconnecting)
            {
                secondLine = Localization.Current.todo_disconnecting;
            }
            else if (tappable && !_header)
            {
                if (paired)
                {
                    secondLine = Localization.Current.sidebar_tap_to_pair;
                }
                else
                {
                    secondLine = Localization.Current.sidebar_tap_to_connect;
                    var connectionMethod = bridge.Bridge.LastConnectionMethod.ToUserString();
                    if (!string.IsNullOrEmpty(connectionMethod))
                    {
                        // The suffix is added only when the last method has a non-empty user
                        // string, for example "tap to connect (via X)".
                        secondLine += $" (via {connectionMethod})";
                    }
                }
            }
            else if (readingFirmwareInfo)
            {
                if (firmwareInvalid)
                {
                    secondLine = Localization.Current.todo_reading_firmware_version;
                }
                else
                {
                    if (paired)
                    {
                        secondLine = Localization.Current.todo_setting_up_security;
                    }
                    else if (bridge.Runtime.ConnectionMethod == BridgeConnectionMethod.Unknown)
                    {
                        secondLine = Localization.Current.sidebar_connecting;
                    }
                    else
                    {
                        secondLine = $"Connecting via {bridge.Runtime.ConnectionMethod.ToUserString()}...";
                    }

                    // The one-minute hint goes on its own line and is only reachable in the
                    // reading-firmware branch without invalid firmware.
                    if (longConnecting)
                    {
                        secondLine = $"{secondLine}\n({Localization.Current.todo_this_take_one_minute})";
                    }
                }
            }
        }

        if (!string.IsNullOrEmpty(secondLine))
        {
            formattedString.Spans.Add(new Span
                                      {
                                          FontSize = SelmerelSizes.Micro,
                                          Text = Environment.NewLine,
                                      });
            formattedString.Spans.Add(new Span
                                      {
                                          Text = secondLine,
                                          TextColor = secondLineColor,
                                      });
        }

        _extra.FormattedText = formattedString;
    }

    /// <summary>
    /// Returns null when the context is not a BridgeViewModel; the handlers below then send actions
    /// with a null bridge.
    /// </summary>
    private Bridge? GetContext()
    {
        var bridge = BindingContext as BridgeViewModel;
        return bridge?.Bridge;
    }

    private void ArrowClickedHandler()
    {
        SelmerelMessaging.Current.Send(new BridgeAction(GetContext(), BridgeActionType.UserActions));
    }

    /// <summary>
    /// A tap on the overlay requests the default action, while the arrow requests the list of user
    /// actions.
    /// </summary>
    private void TappedHandler(object sender, EventArgs e)
    {
        SelmerelMessaging.Current.Send(new BridgeAction(GetContext(), BridgeActionType.UserDefault));
    }

    private void CrmxClickedHandler()
    {
        CrmxNavigation.Main();
    }
}
