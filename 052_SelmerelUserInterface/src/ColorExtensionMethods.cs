using System;
using System.Drawing;
using System.Windows.Media;
using Brush = System.Windows.Media.Brush;

namespace Selmerel.UserInterface
{
    public static class ColorExtensionMethods
    {
        public static Brush ToBrush(this System.Drawing.Color value)
        {
            var color = value;
            return new SolidColorBrush(System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B));
        }

        /// <summary>
        /// converts a full 8 bit rgb value to a color. example: 4A008100 to a color
        /// </summary>
        /// <param name="rgb"></param>
        /// <returns></returns>
        public static System.Drawing.Color RGBToColor(this string rgb)
        {
            // the first two hex digits (8 bits) of the 8 bit rgb code are the transparency of the code which not all excel files have.
        if(rgb.Length > 6)
            {
                rgb = rgb.Substring(rgb.Length - 6);
            }

            // Shorter input such as "FFF" is rejected; non-hex digits make Convert.ToInt32 throw
            // FormatException.
            if (rgb.Length != 6)
                throw new ArgumentException("Invalid rgb value given");

            int red = 0;
            int green = 0;
            int blue = 0;

            // parse the 3 pairs of two digits into their decimal value.
            red = Convert.ToInt32(rgb.Substring(0, 2), 16);
            green = Convert.ToInt32(rgb.Substring(2, 2), 16);
            blue = Convert.ToInt32(rgb.Substring(4, 2), 16);

            // they return it with the A 255 because there are no colors which aren't fully opaque and system Color won't accept hex values in string format.
            return System.Drawing.Color.FromArgb(red, green, blue);
        }

        public static string ColorToRGB(this System.Drawing.Color color)
        {
            // we are parsing into hex values for the 2nd two pairs.
            string colorR = color.R.ToString("X2");
            string colorG = color.G.ToString("X2");
            string colorB = color.B.ToString("X2");

            return colorR + colorG + colorB;
        }

        public static System.Windows.Media.Color ColorToColor(this System.Drawing.Color color)
        {
            return System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
        }


        public static System.Drawing.Color ColorToColor(this System.Windows.Media.Color color)
        {
            return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        }
    }
}
