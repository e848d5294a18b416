/*
 * Converts brightness between a 0 to 1 fraction and percent strings, 0 to 100 integers and 0 to
 * 255 integers.
 */
using System;

namespace JaldaLin
{
    public class BrightnessConvert
    {
        /// <summary>
        /// The fraction is scaled to percent and shown with no decimals, so 0.456 gives "46%".
        /// </summary>
        public static string ToString(double brightness) => string.Format("{0:f0}%", brightness * 100.0);

        public static double MultiplyByDouble(double brightness, double other) => brightness * other;

        public static double StringToDouble(string brightness)
        {
            // An unparsable string leaves the value at 0, and anything above 100 is capped at 1.0,
            // so "75%" gives 0.75 and "150%" gives 1.0.
            brightness = brightness.Replace("%", string.Empty);
            double valueD;
            double.TryParse(brightness, out valueD);
            if (valueD > 100)
                return 1.0;
            else
                return valueD / 100.0;
        }

        public static float Int100ToFloat(int brightness) => brightness <= 100 ? brightness / 100f : 1f;
        public static int DoubleToInt100(double brightness) => (int)Math.Round(brightness * 100.0);
        /// <summary>
        /// Math.Round rounds halves to even, so 0.5 becomes 127.5 and then 128.
        /// </summary>
        public static int DoubleToInt255(double brightness) => (int)Math.Round(brightness * 255.0);
        public static double Limit(double brightness) => Math.Max(0.0, Math.Min(1.0, brightness));
    }
}
