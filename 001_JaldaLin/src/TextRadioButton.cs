#nullable enable
namespace JaldaLin;

/// <summary>
/// Selected draws the accent colour and unselected draws gray.
/// </summary>
public class TextRadioButton : SelmerelButton, IRadioButton
{
    #region PRIVATE METHODS

    /// <summary>
    /// Runs only on a change. The initial false state relies on the gray background set by
    /// SelmerelButton, which matches the unselected colour.
    /// </summary>
    private static void OnIsSelectedChanged(BindableObject bindable, object oldValue, object newValue)
    {
        (bindable as TextRadioButton)!.UpdateIsSelected();
    }

    #endregion

    public static readonly BindableProperty IsSelectedProperty =
            BindableProperty.Create(
                                    nameof(IsSelected),
                                    typeof(bool),
                                    typeof(TextRadioButton),
                                    false,
                                    BindingMode.TwoWay,
                                    propertyChanged: OnIsSelectedChanged);

    // PUBLIC PROPERTIES

    public bool IsSelected
    {
        get => (bool)GetValue(IsSelectedProperty);
        set => SetValue(IsSelectedProperty, value);
    }

    private void UpdateIsSelected()
    {
        BackgroundColor = IsSelected ? SelmerelColors.AccentColor : SelmerelColors.GrayColor;
    }

    public TextRadioButton() : base()
    {
    }


}
