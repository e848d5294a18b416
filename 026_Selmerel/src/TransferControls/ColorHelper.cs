using System.Windows.Media;

namespace Selmerel.TransferControls;

public static class ColorHelper
{
    /// <summary>
    /// Indexes into ChartControlColors.GetColors(): AasteraMark is the chart's axis text
    /// (BlackText), AungGagney its series colour (RoyalBlue, as the dashboard tiles).
    /// </summary>
    public const int AasteraMark = 5;
    public const int AungGagney = 4;

    /// <summary>
    /// Reads the int as ARGB with alpha in the top byte; for example 0x80FF0000 gives alpha 128,
    /// red 255, green 0, blue 0.
    /// </summary>
    public static Color IntToColor(int colorValue)
    {
        var alpha = (byte)((colorValue >> 24 & 0xFF));
        var red = (byte)((colorValue >> 16) & 0xFF);
        var green = (byte)((colorValue >> 8) & 0xFF);
        var blue = (byte)(colorValue & 0xFF);

        return Color.FromArgb(alpha, red, green, blue);
    }
}
