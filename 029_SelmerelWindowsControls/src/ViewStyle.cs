/*
 * Enum choosing SingleBand or MultiBand, values 0 and 1.
 */
namespace Selmerel.WindowsControls
{
    public enum ViewStyle
    {
        SingleBand,
        MultiBand
    }
}
