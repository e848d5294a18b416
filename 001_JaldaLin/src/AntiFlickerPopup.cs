/*
 * Shows a popup for choosing an anti-flicker frame rate and PWM frequency, plus an optional
 * high-speed switch. Picking a frame rate looks up a base frequency in `_fpsMap`, rebuilds the
 * frequency scroller around it and selects its middle value. Typing a custom frequency sets the
 * frame rate to the -1 entry. Each change, including switch toggles, builds a fresh `PwmData` from
 * the current controls and passes it to `Changed`.
 */
namespace JaldaLin;

public class AntiFlickerPopup : SelmerelPopup
{
    public Action<PwmData>? Changed { get; set; }
    private readonly FpsScroller _fps;
    private readonly FreqScroller _freq;
    private readonly SwitchWithLabel _highSpeed;

    /// <summary>
    /// The keys also fill the frame-rate scroller. `FpsChangedHandler` indexes this map with the
    /// selected frame rate, so that value must be one of these keys.
    /// </summary>
    private readonly Dictionary<float, float> _fpsMap = new()
    {
        { -1, 599.4f },
        { 23.976f, 1198.8f },
        { 24, 1200 },
        { 25, 1200 },
        { 29.97f, 1198.8f },
        { 30f, 1200 },
        { 50f, 1200 },
        { 59.94f, 1198.8f },
        { 60f, 1200},
        { 70f, 1190},
    };

    public AntiFlickerPopup(PwmData data)
    {
        Title = Localization.Current.antiflicker_title;

        var stack = new StackLayout
        {
            Orientation = StackOrientation.Vertical,
        };

        var descr = new SelmerelMicroLabel
        {
            Text = Localization.Current.antiflicker_description,
            LineBreakMode = LineBreakMode.WordWrap
        };

        _fps = new FpsScroller
        {
            VerticalOptions = LayoutOptions.Center,
            Data = [.. _fpsMap.Keys],
            SelectedValue = data.Fps,
        };

        _fps.SelectionChanged += FpsChangedHandler;

        var fpsLabel = new SelmerelMicroLabel
        {
            Text = Localization.Current.general_fps,
            HorizontalOptions = LayoutOptions.Center,
        };

        _freq = new FreqScroller
        {
            IsEntryVisible = true,
            VerticalOptions = LayoutOptions.Center,
        };

        _freq.EntryFocused += EntryFocusedHandler;
        _freq.EntryUnfocused += EntryUnfocusedHandler;

        // The frequency list is built before the selected value is assigned. `SelectionChanged` is
        // hooked only afterwards, so this setup does not reach `FreqChangedHandler`.
        _freq.SetFrequency(data.Freq, 2410);
        _freq.SelectedValue = data.Freq;
        _freq.SelectionChanged += FreqChangedHandler;
        _freq.CustomValueSelected += FreqCustomValueSelectedHandler;

        var hzLabel = new SelmerelMicroLabel
        {
            Text = Localization.Current.general_hz,
            HorizontalOptions = LayoutOptions.Center,
        };

        stack.Children.Add(descr);
        stack.Children.Add(fpsLabel);
        stack.Children.Add(_fps);
        stack.Children.Add(hzLabel);
        stack.Children.Add(_freq);

        // A null `HighSpeed` hides the switch and leaves it out of the stack. `OnChanged` then
        // reports false for both its visibility and its toggle state.
        var hs = data.HighSpeed ?? false;

        _highSpeed = new SwitchWithLabel(Localization.Current.antiflicker_highspeed_pwm, hs);
        _highSpeed.Label.FontSize = SelmerelSizes.Micro;
        _highSpeed.IsVisible = data.HighSpeed != null;

        if (data.HighSpeed != null)
        {
            _highSpeed.Label.TextColor = Colors.White;
            _highSpeed.Switch.Toggled += HighSpeedToggledHandler;
            stack.Children.Add(_highSpeed);
        }

        Content = stack;

        AddOKButton(CloseHandler);
    }

    private void EntryUnfocusedHandler()
    {
        OnKeyboardHide();
    }

    private void EntryFocusedHandler()
    {
        OnKeyboardShow();
    }

    private void CloseHandler(object? sender, EventArgs e)
    {
        SelmerelNavigation.Current.ClosePopup(this);
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        // Only the two selection handlers are detached. Once the popup has disappeared, scroller
        // selections no longer reach `Changed`.
        _fps.SelectionChanged -= FpsChangedHandler;
        _freq.SelectionChanged -= FreqChangedHandler;
    }

    private void HighSpeedToggledHandler(object? sender, ToggledEventArgs e)
    {
        OnChanged();
    }

    private void FreqChangedHandler()
    {
        OnChanged();
    }

    private void FreqCustomValueSelectedHandler()
    {
        // Selects the map entry keyed -1, which pairs with 599.4.
        _fps.SelectedValue = -1;
        OnChanged();
    }

    private void FpsChangedHandler()
    {
        // Throws `KeyNotFoundException` if the selected value is not a key of `_fpsMap`.
        var freq = _fpsMap[_fps.SelectedValue];

        _freq.SetFrequency(freq, 1205);

        var all = _freq.Data;
        // Takes the middle of the rebuilt list. For example, with 5 values `Length / 2` is 2, the
        // third value.
        var mid = all[all.Length / 2];
        _freq.SelectedValue = mid;

        OnChanged();
    }

    private void OnChanged()
    {
        // Each call reads all controls afresh, so the reported data always reflects the latest
        // frame rate, frequency and switch state together.
        var data = new PwmData(_highSpeed.IsVisible, _highSpeed.Switch.IsToggled, _fps.SelectedValue, _freq.SelectedValue);

        Changed?.Invoke(data);
    }
}

internal class FloatScroller : Scroller<float>
{
    protected override float ParseEntryText(string text)
    {
        // The out value is returned whether or not parsing succeeded.
        EntryHelper.TryParseFloatValue(text, out float result);
        return result;
    }

    protected FloatScroller() : base(3, true) { }
}
