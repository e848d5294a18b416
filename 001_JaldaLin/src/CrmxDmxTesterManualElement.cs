/*
 * Shows one manual channel row: a square label with the DMX address, a 0–255 slider, and a square
 * label with the slider's current whole value. The owning tab assigns Address and Value. Slider
 * movement refreshes the value label and raises ValueChanged, and a double tap raises
 * SliderDoubleTapped. Both events pass this element as sender, so the handler can read its
 * address.
 */
namespace JaldaLin;

public class CrmxDmxTesterManualElement : Grid
{
    class ElementLabel : SelmerelLabel
    {
        public ElementLabel()
        {
            HorizontalOptions = LayoutOptions.Center;
            VerticalOptions = LayoutOptions.Center;
        }
    }

    readonly ElementLabel _addressLabel;

    readonly CustomSlider _slider;
    readonly ElementLabel _valueLabel;

    public event EventHandler ValueChanged;

    public event EventHandler SliderDoubleTapped;

    public CrmxDmxTesterManualElement()
    {
        double height = SelmerelSizes.StandardHeight;

        HeightRequest = height;

        ColumnDefinitions =
        [
            new() { Width = new(height) },
            new() { Width = GridLength.Star },
            new() { Width = new(height) }
        ];

        _addressLabel = new ElementLabel();

        this.Children_Add(_addressLabel, 0, 0);

        _slider = new CustomSlider { Minimum = 0, Maximum = 255 };
        _slider.ValueChanged += SliderValueChangedHandler;
        _slider.DoubleTapped += SliderDoubleTappedHandler;

        this.Children_Add(_slider, 1, 0);

        _valueLabel = new ElementLabel();

        this.Children_Add(_valueLabel, 2, 0);
    }

    int _address;

    /// <summary>
    /// Address is only stored and displayed here; it does not limit the slider. The tab sets it to
    /// 0 on hidden rows.
    /// </summary>
    public int Address
    {
        get { return _address; }
        set
        {
            _address = value;

            _addressLabel.Text = $"{_address}";
        }
    }

    public byte Value
    {
        // Truncating cast: a slider value of 63.7 reads back as 63.
        get { return (byte)_slider.Value; }
        set
        {
            _slider.Value = value;
            UpdateValueLabel();
        }
    }

    void SliderDoubleTappedHandler()
    {
        SliderDoubleTapped?.Invoke(this, EventArgs.Empty);
    }

    void SliderValueChangedHandler(object sender, double e)
    {
        UpdateValueLabel();
        ValueChanged?.Invoke(this, EventArgs.Empty);
    }

    void UpdateValueLabel()
    {
        _valueLabel.Text = $"{Value}";
    }
}
