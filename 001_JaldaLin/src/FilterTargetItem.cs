/*
 * A square filter tile that draws a target through SkiaTargetIcon and carries an integer Value
 * that identifies it to the filter handler. Selected reads and writes the icon's IsSelected, so
 * the highlight lives in the icon.
 */
namespace JaldaLin;

public class FilterTargetItem : Grid, IFilterItem
{
    private readonly SkiaTargetIcon _icon;
    private readonly Action<IFilterItem>? _clickedHandler;

    public int Value { get; }
    public bool Selected {
        get => _icon.IsSelected;
        set => _icon.IsSelected = value;
    }

    public FilterTargetItem(ITarget target, int value, double size, Action<IFilterItem>? clickedHandler = null, bool withTitle = true)
    {
        WidthRequest = HeightRequest = size;
        _icon = new SkiaTargetIcon {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            BorderSize = SelmerelSizes.EffectRendererBorder,
            WithTitle =  withTitle,
            TitleText = target.Name,
            IsFillFrame = true,
            IsIconStretched = true,
            BackgroundColor = SelmerelColors.Black,
        };
        Children.Add(_icon);

        Value = value;
        _clickedHandler = clickedHandler;
        _icon.SetTarget(target);
        // Without a handler no tap recognizer is attached, so the tile is display-only, as in
        // LightFilterBar.
        if (clickedHandler != null)
        {
            var tapRecognizer = new TapGestureRecognizer();
            tapRecognizer.Tapped += Tapped;
            GestureRecognizers.Add(tapRecognizer);
        }
    }

    /// <summary>
    /// Passes the tile itself to the handler, so the handler can read Value and set Selected.
    /// </summary>
    private void Tapped(object? sender, EventArgs e)
    {
        _clickedHandler?.Invoke(this);
    }
}
