/*
 * A selectable radio button contract and its two states.
 */
namespace JaldaLin
{
    public interface IRadioButton
    {
        bool IsSelected { get; set; }
    }

    public enum RadioButtonState
    {
        Selected,
        Unselected
    }
}
