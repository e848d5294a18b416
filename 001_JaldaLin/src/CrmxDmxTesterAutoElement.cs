/*
 * Provides a DMX level control row: a 0–255 slider filling the remaining width beside a square
 * label showing the slider's current whole value. Slider movement refreshes the label and is
 * raised again as ValueChanged. A double tap is raised again as SliderDoubleTapped, with this
 * element as sender.
 */
namespace JaldaLin;

public class CrmxDmxTesterAutoElement : Grid
{
    class ElementLabel : SelmerelLabel
    {
        public ElementLabel()
        {
            HorizontalOptions = LayoutOptions.Center;
            VerticalOptions = LayoutOptions.Center;
        }
    }

    readonly CustomSlider _slider;
    readonly ElementLabel _valueLabel;

    public event EventHandler ValueChanged;

    public event EventHandler SliderDoubleTapped;

    public CrmxDmxTesterAutoElement()
    {
        double height = SelmerelSizes.StandardHeight;

        HeightRequest = height;

        ColumnDefinitions =
        [
            new() { Width = GridLength.Star },
            new() { Width = new(height) }
        ];

        _slider = new CustomSlider { Minimum = 0, Maximum = 255 };
        _slider.ValueChanged += SliderValueChangedHandler;
        _slider.DoubleTapped += SliderDoubleTappedHandler;

        this.Children_Add(_slider, 0, 0);

        _valueLabel = new ElementLabel();

        this.Children_Add(_valueLabel, 1, 0);
    }

    public byte Value
    {
        // The cast truncates the slider's double, so 200.9 reads as 200; the 0–255 slider range
        // keeps the result within a byte.
        get { return (byte)_slider.Value; }
        set
        {
            _slider.Value = value;
            UpdateValueLabel();
        }
    }

    void SliderValueChangedHandler(object sender, double e)
    {
        UpdateValueLabel();
        ValueChanged?.Invoke(this, EventArgs.Empty);
    }

    void SliderDoubleTappedHandler()
    {
        SliderDoubleTapped?.Invoke(this, EventArgs.Empty);
    }

    void UpdateValueLabel()
    {
        _valueLabel.Text = $"{Value}";
    }
}
