/*
 * Two-state switch made of two side-by-side text radio buttons, off and on. A click on the
 * unselected one either asks Toggling subscribers to decide or, if none, toggles at once and
 * raises Toggled.
 */
#nullable enable
namespace JaldaLin;

public class SwitchButton : Grid
{
    private readonly TextRadioButton    _offButton;
    private readonly TextRadioButton    _onButton;
    private bool                        _isToggled;

    public event EventHandler? Toggling;
    public event EventHandler? Toggled;

    public bool IsToggled
    {
        get => _isToggled; 
        set => SetIsToggled(value);
    }

    /// <summary>
    /// Null clears both buttons and reports false, for a state that is neither on nor off.
    /// </summary>
    public void SetIsToggled(bool? isToggled)
    {
        if (isToggled.HasValue)
        {
            _isToggled            = isToggled.Value; 
            _onButton.IsSelected  = _isToggled;
            _offButton.IsSelected = !_isToggled;
        }
        else
        {
            _isToggled            = false;
            _onButton.IsSelected  = false; 
            _offButton.IsSelected = false;
        }
    }

    public SwitchButton() : this(Localization.Current.general_off, Localization.Current.general_on)
    {
    }

    public SwitchButton(string offText, string onText)
    {
        ColumnSpacing = 0;

        ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
        ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

        _offButton            = new TextRadioButton { Text=offText };
        _offButton.Clicked   += ButtonClickedHandler;

        _onButton             = new TextRadioButton { Text=onText };
        _onButton.Clicked    += ButtonClickedHandler;

        this.Children_Add(_offButton, 0, 0);
        this.Children_Add(_onButton , 1, 0);

        // Starts switched off, so the off button is selected.
        IsToggled             = false;
    }

    private void ButtonClickedHandler(object? sender, EventArgs e)
    {
        var isOnButton = (TextRadioButton)sender!;

        // Clicks on the already selected side are ignored.
        if (isOnButton.IsSelected)
        {
            return;
        }

        var ison = _onButton == isOnButton;

        // With a Toggling subscriber, nothing changes here and Toggled is not raised; the
        // subscriber must set IsToggled itself.
        var toggling = Toggling;
        if (toggling is not null)
        {
            toggling.Invoke(this, EventArgs.Empty);
        }
        else
        {
            IsToggled = ison;
            Toggled?.Invoke(this, EventArgs.Empty);
        }
    }
}
