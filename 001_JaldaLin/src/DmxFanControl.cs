/*
 * Off/on selector for the fan, built from two radio-style buttons in two equal columns. A click
 * sets Fan, refreshes which button looks selected and raises FanChanged. Setting Fan from code
 * only refreshes the selection and does not raise the event. IsActive and IsSending together
 * decide whether the buttons can be pressed.
 */
using Colors = Microsoft.Maui.Graphics.Colors;

namespace JaldaLin;

public class DmxFanControl : Grid
{
    private readonly TextRadioButton _offButton;
    private readonly TextRadioButton _onButton;
    private bool _isSending = false;
    public event Action<DmxFan> FanChanged = _ => { };

    private bool _active = true;
    /// <summary>
    /// When inactive, both buttons are disabled and neither shows as selected, whatever Fan holds.
    /// </summary>
    public bool IsActive
    {
        get => _active;
        set
        {
            _active = value;
            _offButton.IsEnabled = value;
            _onButton.IsEnabled = value;
            UpdateSelectedButton();
        }
    }

    /// <summary>
    /// Disables both buttons while sending. Afterwards, they are re-enabled only if the control is
    /// active, and the selection is left as it is.
    /// </summary>
    public bool IsSending
    {
        get => _isSending;
        set
        {
            _offButton.IsEnabled = !value && _active;
            _onButton.IsEnabled = !value && _active;
            _isSending = value;
        }
    }

    private void UpdateSelectedButton()
    {
        // A button shows as selected only while the control is active.
        _offButton.IsSelected = Fan == DmxFan.OFF && _active;
        _onButton.IsSelected = Fan == DmxFan.ON && _active;
    }

    private DmxFan _fan;
    public DmxFan Fan
    {
        get => _fan;
        set
        {
            _fan = value;
            UpdateSelectedButton();
        }
    }

    public DmxFanControl()
    {
        HeightRequest = SelmerelSizes.StandardHeight;
        ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

        _offButton = new TextRadioButton
        {
            Text = Localization.Current.general_off
        };
        _offButton.Clicked += OffButtonClickedHandler;
        Children.Add(_offButton);

        _onButton = new TextRadioButton
        {
            Text = Localization.Current.general_on
        };
        _onButton.Clicked += OnButtonClickedHandler;
        // The on button goes in column 1. The off button, added without a position, sits in column
        // 0.
        this.Children_Add(_onButton, 1, 0);

        UpdateSelectedButton();
    }

    private void OnButtonClickedHandler(object sender, EventArgs e)
    {
        Fan = DmxFan.ON;

        UpdateSelectedButton();
        // FanChanged is raised only from clicks, after Fan holds the new value.
        FanChanged.Invoke(Fan);
    }

    private void OffButtonClickedHandler(object sender, EventArgs e)
    {
        Fan = DmxFan.OFF;

        UpdateSelectedButton();
        FanChanged.Invoke(Fan);
    }
}
