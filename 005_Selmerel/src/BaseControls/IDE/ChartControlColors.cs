using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Selmerel.BaseControls.IDE
{
    /// <summary>
    /// Fixed chart palette; the properties are settable, so changing one affects every later
    /// GetColors and GetColor call.
    /// </summary>
    public static class ChartControlColors
    {
        public static Color Blue { get; set; } = Color.FromArgb(57, 106, 177);
        public static Color RoyalBlue { get; set; } = Color.FromArgb(0, 156, 204);
        public static Color Orange { get; set; } = Color.FromArgb(245, 139, 31);
        public static Color Green { get; set; } = Color.FromArgb(62, 150, 81);
        public static Color Red { get; set; } = Color.FromArgb(204, 37, 41);
        public static Color GrayText { get; set; } = Color.FromArgb(102, 102, 102);
        public static Color BlackText { get; set; } = Color.FromArgb(0, 0, 0);

        public static List<Color> GetColors()
        {
            // GrayText is not in the cycle, so it is never returned by GetColor; the list holds
            // six colors in this order.
            return new List<Color> { Blue, Orange, Green, Red, RoyalBlue, BlackText };
        }


        /// <summary>
        /// GetColor returns a color at the specified index from the list of colors.
        /// The colors are displayed in order and they wrap back to the first color after reaching the last one on the list
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public static Color GetColor(int index)
        {
            var colors = GetColors();
            // With six colors, index 7 gives 1 (Orange). A negative index leaves a negative
            // remainder and makes the lookup throw.
            index = index % colors.Count(); // Wrap back to the first color after reaching the last.
            return colors[index];
        }
    }
}
