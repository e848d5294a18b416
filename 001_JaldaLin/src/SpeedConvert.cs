using System;

namespace JaldaLin
{
    /// <summary>
    /// Speeds are stored as 16-bit times in hundredths of a second (0 means stopped) and shown on
    /// 8-bit sliders (0..255). The slider scale is logarithmic between 0.09 s (0) and 561 s (255),
    /// so each step changes the time by the same ratio.
    /// </summary>
    public static class SpeedConvert
    {
        public const int Min16bit = 9;
        public const int Max16bit = 56100;
        public const double Max8bit = 255;

        private static readonly double _ratio = Math.Log((double)Max16bit / Min16bit);

        /// <summary>
        /// Slider position for a time: 9 gives 0, 56100 gives 255; times outside are clamped.
        /// </summary>
        public static double To8bit(int speed16bit)
        {
            var t = Math.Min(Math.Max(speed16bit, Min16bit), Max16bit);
            return Math.Round(Max8bit * Math.Log((double)t / Min16bit) / _ratio);
        }

        /// <summary>
        /// Time for a slider position: 0 gives 9, 255 gives 56100.
        /// </summary>
        public static int To16bit(double speed8bit)
        {
            var v = Math.Min(Math.Max(speed8bit, 0), Max8bit);
            return (int)Math.Round(Min16bit * Math.Exp(_ratio * v / Max8bit));
        }

        /// <summary>
        /// 1.5 seconds gives 150.
        /// </summary>
        public static int To16BitFromSeconds(double seconds)
        {
            return (int)Math.Round(seconds * 100.0);
        }

        /// <summary>
        /// 150 gives "1.50s"; a minute or more also shows minutes: 12345 gives "2m 3.45s".
        /// </summary>
        public static string ToStringFrom16Bit(int speed16bit)
        {
            int minutes = speed16bit / 6000;
            double seconds = (speed16bit % 6000) / 100.0;

            return minutes > 0 ? $"{minutes}m {seconds:0.00}s" : $"{seconds:0.00}s";
        }
    }
}
