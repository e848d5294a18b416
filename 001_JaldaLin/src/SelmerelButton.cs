/*
 * Flat bold button with app colours and size, plus an IsEnabled of its own that greys the text
 * when disabled.
 */
#nullable enable
namespace JaldaLin;

public class SelmerelButton : Button
{
    public SelmerelButton(bool wordWrap = false)
    {
        BackgroundColor = SelmerelColors.GrayColor;
        FontSize = SelmerelSizes.Small;
        CornerRadius = 0;
        TextColor = SelmerelColors.White;
        FontAttributes = FontAttributes.Bold;
        HeightRequest = SelmerelSizes.StandardHeight;

        // Without wrapping, text is kept on one line and gets a negative padding of 10 on every
        // side.
        if (wordWrap)
        {
            LineBreakMode = LineBreakMode.WordWrap;
        }
        else
        {
            LineBreakMode = LineBreakMode.NoWrap;
            Padding = new Thickness(-10);
        }

        Effects.Add(new SelmerelButtonEffect());
    }

    public object? Tag { get; set; }

    private static void OnIsEnabledPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is not SelmerelButton button)
            return;

        var value = (bool)newValue;

        button.SetIsEnabled(value);
    }

    /// <summary>
    /// Forwards the value to the base IsEnabled and switches the text colour between white and dark
    /// silver.
    /// </summary>
    private void SetIsEnabled(bool value)
    {
        base.IsEnabled       = value;
        TextColor            = value ? SelmerelColors.White : SelmerelColors.DarkSilverColor;
    }


    /// <summary>
    /// Hides Button.IsEnabled with its own two-way bindable property, so only access through this
    /// type runs the colour change.
    /// </summary>
    public bool IsEnabled
    {
        get => (bool)GetValue(IsEnabledProperty);
        set => SetValue(IsEnabledProperty, value);
    }

    public static readonly BindableProperty IsEnabledProperty =
        BindableProperty.Create(
                                nameof(IsEnabled),
                                typeof(bool),
                                typeof(SelmerelButton),
                                defaultValue: true,
                                defaultBindingMode: BindingMode.TwoWay,
                                propertyChanged: OnIsEnabledPropertyChanged);
}
