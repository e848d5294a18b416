/*
 * Drives the auto mode of the DMX tester: the user picks a Fade or RGB chase pattern and a 0–255
 * speed. Each change, and every appearance of the tab, builds a package from the current pattern
 * and speed and hands it to a throttler created with this tab. OnSend is the public path that
 * transmits the auto settings, and it first pushes the parent popup's heartbeat back.
 */
namespace JaldaLin;

public class CrmxDmxTesterAutoTab : SelmerelTab
{
    readonly CrmxDmxTesterPopup _parent;

    readonly RadioButton _fadeButton;
    readonly RadioButton _rgbButton;
    readonly CrmxDmxTesterAutoElement _speed;

    readonly CrmxDmxTesterAutoThrottler _throttler;

    public CrmxDmxTesterAutoTab(CrmxDmxTesterPopup parent)
    {
        _parent = parent;

        ElementGrid grid = new(10, 2, elementSpacing: 5) { Padding = SelmerelSizes.Spacing };

        int row = 0;

        DoubleLabel patternLabel = new DoubleLabel { Title = Localization.Current.todo_crmx_pattern };

        // Fade starts selected and speed starts at 255, so the first send on appearing carries
        // rgbChase false and speed 255.
        _fadeButton = new() { State = RadioButtonState.Selected, Title = Localization.Current.todo_crmx_fade };
        _fadeButton.Clicked += ButtonClickedHandler;

        _rgbButton = new RadioButton { State = RadioButtonState.Unselected, Title = Localization.Current.todo_crmx_rgb_chase };
        _rgbButton.Clicked += ButtonClickedHandler;

        grid.AddElementControls(row++, patternLabel, _fadeButton, _rgbButton);

        row++;

        var speedLabel = new SelmerelLabel { Text = Localization.Current.todo_crmx_speed };

        grid.AddElementControls(row++, speedLabel);

        _speed = new CrmxDmxTesterAutoElement { Value = 255 };
        _speed.ValueChanged += SpeedValueChangedHandler;
        _speed.SliderDoubleTapped += SpeedDoubleTappedHandler;

        grid.AddElementControls(row++, _speed);

        CustomScrollView2 scrollView = new CustomScrollView2 { Content = grid };

        Content = scrollView;

        _throttler = new CrmxDmxTesterAutoThrottler(this);
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        Send();
    }

    /// <summary>
    /// The two radio buttons act as one exclusive pair: the clicked one is selected, the other is
    /// cleared, and then the new pattern is sent.
    /// </summary>
    void ButtonClickedHandler(object sender, EventArgs e)
    {
        RadioButton button = (RadioButton)sender;

        button.State = RadioButtonState.Selected;

        if (button == _fadeButton)
        {
            _rgbButton.State = RadioButtonState.Unselected;
        }
        else
        {
            _fadeButton.State = RadioButtonState.Unselected;
        }

        Send();
    }

    void SpeedValueChangedHandler(object sender, EventArgs e)
    {
        Send();
    }

    async void SpeedDoubleTappedHandler(object sender, EventArgs e)
    {
        CrmxDmxTesterAutoElement element = sender as CrmxDmxTesterAutoElement;

        // The popup is bounded to 0–255, so casting its result to byte below keeps the value
        // intact; a result other than OK leaves the speed and the output unchanged.
        IntegerValueEntryPopup popup = new IntegerValueEntryPopup(element.Value, 0, 255)
        {
            Title = Localization.Current.todo_crmx_speed
        };

        PopupResult result = await SelmerelNavigation.Current.ShowPopup(popup);

        if (result != PopupResult.OK) return;

        element.Value = (byte)popup.Result;

        Send();
    }

    void Send()
    {
        bool rgbChase = _rgbButton.IsSelected;
        byte speed = _speed.Value;

        CrmxDmxTesterAutoThrottlerPackage package = new CrmxDmxTesterAutoThrottlerPackage { RgbChase = rgbChase, Speed = speed };

        _throttler.Send(package);
    }

    /// <summary>
    /// The heartbeat delay is reset first, so a heartbeat follows only after a full period with no
    /// other sends.
    /// </summary>
    public void OnSend(bool rgbChase, int speed)
    {
        _parent.ScheduleHeartBeat();

        CrmxDmxTester.SendAuto(rgbChase, speed);
    }
}
