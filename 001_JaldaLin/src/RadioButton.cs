/*
 * A radio-style row: a small circular button in a fixed column beside a wrapping label. Tapping
 * anywhere raises Clicked, and the caller sets State, which drives IsSelected and the circle's
 * fill.
 */
#nullable enable
namespace JaldaLin;

public class RadioButton : Grid
{
    private readonly Microsoft.Maui.Controls.Button _button;
    private readonly Label                          _title;

    public string Title
    {
        set => _title.Text = value;
    }

    protected FormattedString FormattedTitle
    {
        set => _title.FormattedText = value;
    }

    private RadioButtonState _state;

    public RadioButtonState State
    {
        get => _state;
        // Only Selected and Unselected change IsSelected and the fill; any other value leaves both
        // as they were.
        set
        {
            _state = value;

            if (State == RadioButtonState.Selected)
                IsSelected = true;
            else if (State == RadioButtonState.Unselected)
                IsSelected = false;

            UpdateState();
        }
    }

    public event EventHandler? Clicked;

    public bool IsSelected { get; private set; }

    public RadioButton()
    {
        // A fixed 30-unit column holds the 20-unit circle; the title takes the rest.
        ColumnDefinitions.Add(new ColumnDefinition { Width = 30.0 });
        ColumnDefinitions.Add(new ColumnDefinition { Width            = GridLength.Star });

        // A corner radius of half the 20-unit size makes the circle; input transparency lets taps
        // reach the grid's recognizer.
        _button = new Microsoft.Maui.Controls.Button
        {
            BackgroundColor              = Colors.Transparent,
            HorizontalOptions            = LayoutOptions.Center,
            VerticalOptions              = LayoutOptions.Center,
            BorderColor                  = Colors.Gray,
            CornerRadius                 = 10,
            WidthRequest                 = 20,
            HeightRequest                = 20,
            BorderWidth                  = 2.5,
            InputTransparent             = true
        };

        _title = new SelmerelLabel
        {
            VerticalOptions       = LayoutOptions.Center,
            LineBreakMode         = LineBreakMode.WordWrap,
            HorizontalOptions     = LayoutOptions.Fill,
        };
        Grid.SetColumn(_title, 1);

        Children.Add(_button);
        Children.Add(_title);

        var tapGestureRecognizer = new TapGestureRecognizer();
        tapGestureRecognizer.Tapped += TapGestureHandler;

        GestureRecognizers.Add(tapGestureRecognizer);
    }

    /// <summary>
    /// Tapping only raises the event; selection changes only when the caller sets State.
    /// </summary>
    private void TapGestureHandler(object? sender, EventArgs e)
    {
        Clicked?.Invoke(sender, e);
    }

    private void UpdateState()
    {
        switch (State)
        {
            case RadioButtonState.Selected:
                _button.BackgroundColor   = SelmerelColors.AccentColor;
                break;

            case RadioButtonState.Unselected:
                _button.BackgroundColor   = Colors.Transparent;
                break;
        }
    }
}
