/*
 * Builds one list cell for a light as a three-row, seven-column grid. Its child views bind to a
 * LightVM binding context. Taps on those views become commands that the owner assigns to the
 * public command fields. Each handler passes the current binding context, cast to LightVM, to its
 * command, so the cell keeps no state beyond its bindings. A static formatter builds a light's
 * styled status text, choosing in priority order between powered off, AC failure and the active
 * DMX input source. The remaining converters map an ILight to its identify state or to the
 * temperature icon's colour, height factor and visibility.
 */
using System.Windows.Input;

namespace JaldaLin;

/// <summary>
/// The grid is itself the layout, and its BindingContext is the LightVM that the child bindings
/// below read.
/// </summary>
public class LightItemTemplate: Grid
{
    /// <summary>
    /// picSize is 20, so the first row is 20 times the scale factor high and the other two rows are
    /// 20 each. The first column is textRow + picSize = 60 wide, the battery status column 40, and
    /// the identify column and temperature icon 60.
    /// </summary>
    const int picSize = 20, textRow = 40, standByButtonWidth = 60;

    /// <summary>
    /// The owner of the cell assigns these after construction. Each stays null until set, and a
    /// null command turns its tap into a no-op because every handler invokes it with ?.
    /// </summary>
    public ICommand? LightSelectedCommand, LightLongPressCommand,
        IdentifySelectedCommand, IdentifyLongPressCommand,
        CellClickedCommand, StandbyOrPowerOnButtonClickedCommand, TemperatureClickedCommand;

    /// <summary>
    /// The caller supplies addInfoConverter, which turns the bound Light into the bold italic text
    /// of the third row.
    /// </summary>
    public LightItemTemplate(IValueConverter addInfoConverter)
    {
        RowSpacing = 8;
        ColumnSpacing = 4;
        BackgroundColor = SelmerelColors.GrayColor;

        // 3 Rows: light name, connection status, additional info

        RowDefinitions = new RowDefinitionCollection
        {
            new RowDefinition { Height = new GridLength(picSize * SelmerelPref.ScaleFactor) },
            new RowDefinition { Height = new GridLength(picSize) },
            new RowDefinition { Height = new GridLength(picSize) },
        };

        // 7 Columns: product image, light name, power status, temperature, battery type, battery status, identify button
        ColumnDefinitions = new ColumnDefinitionCollection
        {
            new ColumnDefinition { Width = new GridLength(textRow + picSize) },   // Light Picker
            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },    // Light Name
            new ColumnDefinition { Width = GridLength.Auto },                              // Light Status
            new ColumnDefinition { Width = GridLength.Auto },                              // Light Temperature
            new ColumnDefinition { Width = GridLength.Auto },                           // Battery Type
            new ColumnDefinition { Width = new GridLength(textRow) },            // Battery Status
            new ColumnDefinition { Width = new GridLength(standByButtonWidth) }             // Identify Button
        };

        // The product image binds to IsSelected, BluetoothPowered and IsEsp32. Its own click and
        // long-press go to LightSelectedCommand and LightLongPressCommand rather than to the cell
        // tap.
        var imageView = new LightImageView(false);
        imageView.SetBinding(ProductImageView.ProdKeyProperty, nameof(LightVM.ProdKey));
        imageView.SetBinding(ProductImageView.IsSelectedProperty, nameof(LightVM.IsSelected));
        imageView.SetBinding(ProductImageView.IsConnectedProperty, nameof(LightVM.BluetoothPowered));
        imageView.SetBinding(ProductImageView.CanBluetoothProperty, nameof(LightVM.IsEsp32));
        imageView.Clicked += ImageClickedHandler;
        imageView.LongPress += ImageLongPressHandler;

        // The name, device and info labels share this one trigger instance, so all three dim
        // together to a luminosity of 0.44 whenever IsOnline is false.
        var connectionTrigger = new DataTrigger(typeof(Label))
        {
            Binding = new Binding(nameof(LightVM.IsOnline)),
            Value = false,
            Setters = { new Setter { Property = Label.TextColorProperty, Value = SelmerelColors.TextColor.WithLuminosity(0.44f) } }
        };

        // InputTransparent lets taps on the text fall through to the touch-enabled BoxView
        // underneath, so tapping a label counts as a cell click.
        var nameLabel = new SelmerelLabel { InputTransparent = true, Triggers = { connectionTrigger } };
        nameLabel.SetBinding(Label.TextProperty, nameof(LightVM.Name));

        var deviceLabel = new SelmerelMicroLabel
        {
            InputTransparent = true,
            VerticalOptions = LayoutOptions.Start,
            Triggers = { connectionTrigger }
        };
        // This binds to the whole Light object, so the converter rebuilds the formatted text
        // whenever Light changes, with the text colour passed as the converter parameter.
        deviceLabel.SetBinding(Label.FormattedTextProperty, new Binding(nameof(LightVM.Light),
                                converter: new FormattedConnectionStatusConverter(), converterParameter: SelmerelColors.TextColor));

        var infoLabel = new SelmerelMicroLabel
        {
            InputTransparent = true,
            FontAttributes = FontAttributes.Bold | FontAttributes.Italic,
            HorizontalTextAlignment = TextAlignment.End,
            VerticalTextAlignment = TextAlignment.End,
            Triggers = { connectionTrigger }
        };
        infoLabel.SetBinding(Label.TextProperty, nameof(LightVM.Light), converter: addInfoConverter);

        // The alarm, standby and power-on buttons all sit in column 2 and span all three rows;
        // their visibility bindings decide which of them appear.
        var alarmIcon = new SelmerelImageButton("icon_alarm_armed.png", false, false)
        {
            WidthRequest = 50,
            Aspect = Aspect.AspectFill
        };

        alarmIcon.SetBinding(IsVisibleProperty, nameof(LightVM.Alarm));
        // Disabling the alarm icon makes it show state only, without raising a click.
        alarmIcon.IsEnabled = false;

        var standByButton = new SelmerelImageButton("icon_power_standby_small.png", false, false)
        {
            WidthRequest = 50,
            Aspect = Aspect.AspectFill
        };
        // Visible while IsStandBy is true. It shares StandbyOrPowerOnButtonClickedHandler with the
        // power-on button, so the command receives the same LightVM from either button.
        standByButton.SetBinding(IsVisibleProperty, nameof(LightVM.IsStandBy));
        standByButton.Clicked += StandbyOrPowerOnButtonClickedHandler;

        var poweredOnButton = new SelmerelImageButton("icon_poweron_small.png", false, false)
        {
            WidthRequest = 50,
            Aspect = Aspect.AspectFill
        };
        // BoolInvertConverter makes this button visible only while IsPoweredOn is false.
        poweredOnButton.SetBinding(IsVisibleProperty, nameof(LightVM.IsPoweredOn), converter: new BoolInvertConverter());
        poweredOnButton.Clicked += StandbyOrPowerOnButtonClickedHandler;

        // Visibility binds to the cell's own BindingContext with source set to this, so the
        // converter sees the whole LightVM rather than a single property. A context that is not a
        // LightVM fails the pattern and hides the image.
        var batteryTypeImage = new SelmerelImage
        {
            Margin = new Thickness(SelmerelSizes.Spacing / 2, SelmerelSizes.Spacing),
            InputTransparent = true,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
        }
        .Bind(VisualElement.IsVisibleProperty, BindableObject.BindingContextProperty.PropertyName, converter: new FuncConverter<LightVM, bool>(static vm =>
        {
            // Shown only for a LightVM whose IsLeoFresnel is true and whose ExtBatteryType is
            // neither BATTERY_INFO_MAX nor SONY_V_MOUNT_BATTERY.
            return vm is { IsLeoFresnel: true, ExtBatteryType: not intext_batt_type_e.BATTERY_INFO_MAX and not intext_batt_type_e.SONY_V_MOUNT_BATTERY };
        }), source: this);

        batteryTypeImage.SetBinding(Image.SourceProperty, nameof(LightVM.ExtBatteryType),
                converter: new FuncConverter<intext_batt_type_e, ImageSource?>(static type =>
                {
                    // A null or empty image name yields a null ImageSource, leaving the image
                    // blank instead of loading a resource.
                    string? image = ExternalBatteryStateHelper.StateToImage(type);
                    return string.IsNullOrEmpty(image) ? null : ResourceHelper.GetImageSource(image);

                }));

        var batteryState = new BatteryView()
        {
            WidthRequest = SelmerelSizes.StandardHeight,
            HeightRequest = SelmerelSizes.StandardHeight,
        };
        batteryState.SetBinding(BatteryView.BatteryUpdateProperty, nameof(LightVM.BatteryData));

        // Starts hidden. The visibility binding below shows it only when
        // TemperatureIndicator.IsHot reports the LED temperature as hot for that product.
        var temperatureIcon = new TemperatureIcon()
        {
            IsVisible = false,
            WidthRequest = standByButtonWidth,
        };

        // All three temperature bindings take the whole Light, because colour, height factor and
        // visibility each need both LedTemperature and ProdId.
        temperatureIcon.SetBinding(TemperatureIcon.ColorProperty, nameof(LightVM.Light), converter: new TemperatureToColorConverter());
        temperatureIcon.SetBinding(TemperatureIcon.TemperatureHeightFactorProperty, nameof(LightVM.Light), converter: new LightToTemperatureFactorConverter());
        temperatureIcon.SetBinding(IsVisibleProperty, nameof(LightVM.Light), converter: new TemperatureToVisibilityConverter());
        temperatureIcon.Clicked += TemperatureIconClickedHandler;


        // The selected state mirrors IsIdentifyActive, and the transparent unselected colour
        // leaves the icon with no background while identify is off.
        var identifyButton = new SelmerelImageButton("icon_identify_small.png", true, false)
        {
            AutomationId = "light_item_template_identify",
            UnselectedColor = Colors.Transparent
        };
        identifyButton.SetBinding(SelmerelImageButton.IsSelectedProperty, nameof(LightVM.IsIdentifyActive));
        identifyButton.Clicked += IdentifyButtonClickedHandler;
        identifyButton.LongPress += IdentifyButtonLongPressHandler;

        // Acts as the full-cell tap target and the selection highlight: its background is the
        // accent colour while IsPicked is true and transparent otherwise.
        var cellClickedTouchEffect = new BoxView { AutomationId = "light_item_template" }
            .Bind(VisualElement.BackgroundColorProperty, nameof(LightVM.IsPicked), converter: new FuncConverter<bool, Color>(isPicked =>
                isPicked ? SelmerelColors.AccentColor : Colors.Transparent
            ));

        // The touch effect attaches to the BoxView, not the grid, so only taps that reach the
        // BoxView raise CellClickedCommand.
        new SelmerelTouch()
            .AddClickedHandler(TouchEffectClickedHandler)
            .Attach(cellClickedTouchEffect);

        // Added first so it is drawn beneath every later child and receives only the taps they let
        // through.
        this.Children_Add(cellClickedTouchEffect, 0, 0);
        this.Children_Add(imageView, 0, 0);
        this.Children_Add(nameLabel, 1, 0);
        this.Children_Add(deviceLabel, 1, 1);
        this.Children_Add(infoLabel, 1, 2);
        this.Children_Add(alarmIcon, 2, 0);
        this.Children_Add(standByButton, 2, 0);
        this.Children_Add(poweredOnButton, 2, 0);
        this.Children_Add(temperatureIcon, 3, 0);
        this.Children_Add(batteryTypeImage, 4, 0);
        this.Children_Add(batteryState, 5, 0);
        this.Children_Add(identifyButton, 6, 0);

        //First column image must span til 3 rows
        Grid.SetRowSpan(imageView, 3);

        // Spans rows 1 and 2 and overlaps the info label in row 2. The device text stays at the
        // top through VerticalOptions Start, while the info text aligns to the bottom end.
        Grid.SetRowSpan(deviceLabel, 2);

        // Alarm icon must span 3 rows
        Grid.SetRowSpan(alarmIcon, 3);

        // Standby button must span 3 rows
        Grid.SetRowSpan(standByButton, 3);

        // Poweredon button must span 3 rows
        Grid.SetRowSpan(poweredOnButton, 3);

        // Temperature icon must span 3 rows
        Grid.SetRowSpan(temperatureIcon, 3);

        // Battery Icon must span 3 rows
        Grid.SetRowSpan(batteryState, 3);

        // Battery Type Icon must span 3 rows
        Grid.SetRowSpan(batteryTypeImage, 3);

        // Identify Icon must span 3 rows
        Grid.SetRowSpan(identifyButton, 3);

        // Selection indicator must span 5 columns
        Grid.SetRowSpan(cellClickedTouchEffect, 3);
        // Covers columns 0 to 4, so taps in the battery status and identify columns are not cell
        // clicks.
        Grid.SetColumnSpan(cellClickedTouchEffect, 5);
    }

    /// <summary>
    /// as LightVM yields null when the context is another type, and the command still executes with
    /// that null; the standby and temperature handlers below return early instead.
    /// </summary>
    private void IdentifyButtonClickedHandler() => IdentifySelectedCommand?.Execute(BindingContext as LightVM);
    private void IdentifyButtonLongPressHandler() => IdentifyLongPressCommand?.Execute(BindingContext as LightVM);
    private void ImageClickedHandler() => LightSelectedCommand?.Execute(BindingContext as LightVM);
    private void ImageLongPressHandler() => LightLongPressCommand?.Execute(BindingContext as LightVM);
    private void StandbyOrPowerOnButtonClickedHandler()
    {
        // No command runs unless the context is a LightVM.
        if (BindingContext is not LightVM lightVM)
        {
            return;
        }

        StandbyOrPowerOnButtonClickedCommand?.Execute(lightVM);
    }
    private void TouchEffectClickedHandler() => CellClickedCommand?.Execute(BindingContext as LightVM);
    private void TemperatureIconClickedHandler()
    {
        if (BindingContext is not LightVM lightVM)
        {
            return;
        }

        TemperatureClickedCommand?.Execute(lightVM);
    }
}

/// <summary>
/// Builds the status line as spans that share micro, bold italic styling. The first span is always
/// present, and later spans add detail.
/// </summary>
public static class LightStatusTextFormatter
{
    /// <summary>
    /// Uses the default text colour.
    /// </summary>
    public static FormattedString Get(ILight light) => Get(light, SelmerelColors.TextColor);

    public static FormattedString Get(ILight light, Color textColor)
    {
        var formattedText = new FormattedString();

        var lightsInputSpan = new Span
        {
            TextColor = textColor,
            FontAttributes = FontAttributes.Bold | FontAttributes.Italic,
            FontSize = SelmerelSizes.Micro
        };

        formattedText.Spans.Add(lightsInputSpan);

        // Checks run in priority order: powered off wins over AC failure, which wins over the
        // input source.
        if (!light.IsPoweredOn)
        {
            lightsInputSpan.Text = Localization.Current.lights_powered_off;
        }
        else if (!light.IsOnAC && light.AcFailure != DmxAcFailure.UNDEFINED && light.AcFailure != DmxAcFailure.NOT_SET && light.AcFailure != DmxAcFailure.Delayed)
        {
            // Reached only when the light is powered, is not on AC, and AcFailure is something
            // other than UNDEFINED, NOT_SET or Delayed.
            string actionText = Localization.Current.lights_ac_failed;
            lightsInputSpan.Text = actionText;

            string actionTexInAcFailure = "";

            // Only three failure modes have text. Any other value leaves the action empty, so the
            // second span reads just ", ".
            switch (light.AcFailure)
            {
                case DmxAcFailure.EMERGENCY_LIGHT_0:
                    actionTexInAcFailure = Localization.Current.dmx_settings_on_failure_emergency_light;
                    break;
                case DmxAcFailure.BLACKOUT_2:
                    actionTexInAcFailure = Localization.Current.dmx_settings_on_failure_blackout;
                    break;
                case DmxAcFailure.POWER_OFF_3:
                    actionTexInAcFailure = Localization.Current.dmx_settings_on_failure_power_off;
                    break;
            }

            // The uppercased action is appended after the AC-failed text, for example ", "
            // followed by the uppercased blackout text.
            actionTexInAcFailure = actionTexInAcFailure.ToUpper();

            var acFailureActionSpan = new Span
            {
                Text = ", " + actionTexInAcFailure,
                TextColor = textColor,
                FontAttributes = FontAttributes.Bold | FontAttributes.Italic,
                FontSize = SelmerelSizes.Micro
            };

            formattedText.Spans.Add(acFailureActionSpan);
        }
        else
        {
            // Decodes the raw input select value to find the current source. A source not listed
            // in the switch leaves the first span without text.
            var inputSelectInfo = DmxInputSelect.FromInputSelectRaw(light.InputSelectRaw);

            switch (inputSelectInfo.CurrentSource)
            {
                case DmxInputSelect.CRMX:
                    lightsInputSpan.Text = Localization.Current.lights_input_crmx + ": ";

                    // The detail span starts red and stays red for every CRMX problem state; only
                    // the healthy case below switches it back to textColor.
                    var crmxSpan = new Span
                    {
                        TextColor = Colors.Red,
                        FontAttributes = FontAttributes.Bold | FontAttributes.Italic,
                        FontSize = SelmerelSizes.Micro
                    };

                    // Order matters: not installed comes first, then updating (unpaired but
                    // connected with DMX), then standby, not paired, no signal and no DMX. For
                    // example, an installed light that is unpaired and connected with DMX while in
                    // standby shows updating.
                    if (!light.IsCrmxInstalled)
                    {
                        crmxSpan.Text = Localization.Current.lights_input_crmx_not_supported;
                    }
                    else if (!light.IsCrmxPaired && light.IsCrmxConnected && light.IsCrmxDmxAvailable)
                    {
                        crmxSpan.Text = Localization.Current.lights_input_crmx_updating;
                    }
                    else if (light.IsStandby)
                    {
                        crmxSpan.Text = Localization.Current.lights_input_crmx_standby;
                    }
                    else if (!light.IsCrmxPaired)
                    {
                        crmxSpan.Text = Localization.Current.lights_input_crmx_not_paired;
                    }
                    else if (!light.IsCrmxConnected)
                    {
                        crmxSpan.Text = Localization.Current.lights_input_crmx_no_signal;
                    }
                    else if (!light.IsCrmxDmxAvailable)
                    {
                        crmxSpan.Text = Localization.Current.lights_input_crmx_no_dmx;
                    }
                    else
                    {
                        // Healthy CRMX means installed, paired, connected, with DMX and not in
                        // standby. A signal level of 75 gives the signal text followed by "75%".
                        crmxSpan.TextColor = textColor;
                        crmxSpan.Text = $"{Localization.Current.lights_input_crmx_signal} {light.CrmxSignalLevel}%";
                    }

                    formattedText.Spans.Add(crmxSpan);

                    break;
                case DmxInputSelect.SELMEREL_WIRELESS_DMX:
                    lightsInputSpan.Text = Localization.Current.lights_input_selmerel_wireless_dmx;
                    break;
                case DmxInputSelect.XLR:
                    lightsInputSpan.Text = Localization.Current.lights_input_xlr_dmx;
                    break;
                case DmxInputSelect.STANDALONE:
                    lightsInputSpan.Text = Localization.Current.lights_input_standalone;
                    break;
                case DmxInputSelect.REMOTE:
                // Art-Net control is shown the same as app control.
                case DmxInputSelect.ARTNET:
                    lightsInputSpan.Text = Localization.Current.lights_input_app_control;
                    break;
                case DmxInputSelect.DETECTING:
                    lightsInputSpan.Text = Localization.Current.lights_input_detecting_input_source;
                    break;
            }
        }

        return formattedText;
    }
}

/// <summary>
/// Returns IsIdentifyActive for an ILight and null for any other value.
/// </summary>
public class LightToIsSelectedConverter: IValueConverter
{
    public object? Convert(object value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
    {
        return value is not ILight light
            ? null
            : light.IsIdentifyActive;
    }

    /// <summary>
    /// ConvertBack throws here and in the temperature converters below, so they work only in
    /// one-way bindings.
    /// </summary>
    public object? ConvertBack(object value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}


////////////////////////
// Temperature indicator
public class LightToTemperatureFactorConverter: IValueConverter
{
    /// <summary>
    /// Returns the temperature icon's height factor, which TemperatureIndicator computes from
    /// LedTemperature and ProdId; a non-ILight yields null.
    /// </summary>
    public object? Convert(object value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
    {
        return value is not ILight light
            ? null
            : TemperatureIndicator.GetTemperatureHeightFactor(light.LedTemperature, light.ProdId);
    }

    public object? ConvertBack(object value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}

public class TemperatureToColorConverter: IValueConverter
{
    public object? Convert(object value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
    {
        // Returns the icon colour, computed from the same two inputs as the height factor.
        return value is not ILight light
            ? null
            : TemperatureIndicator.GetTemperatureColor(light.LedTemperature, light.ProdId);

    }

    public object? ConvertBack(object value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}

public class TemperatureToVisibilityConverter: IValueConverter
{
    public object? Convert(object value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
    {
        // Returns the bool from IsHot, which the temperature icon uses as its visibility; a
        // non-ILight yields null.
        return value is not ILight light
            ? null
            : TemperatureIndicator.IsHot(light.LedTemperature, light.ProdId);
    }

    public object? ConvertBack(object value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
