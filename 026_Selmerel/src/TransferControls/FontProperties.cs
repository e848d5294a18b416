/*
 * Combinable font style flags with distinct bits; None means no style set.
 */
namespace Selmerel.TransferControls
{
    [Flags]
    public enum FontProperties
    {
        None = 0,
        Bold = 1,
        Italic = 2,
        Underlined = 4,
        Overstrike = 8
    }
}
