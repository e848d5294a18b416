using System.Globalization;

namespace JaldaLin
{
    /// <summary>
    /// Anti-flicker settings: PWM frequency in Hz, the camera frame rate it is matched to, and
    /// high-speed PWM, which is null where the light has no such setting.
    /// </summary>
    public class PwmData
    {
        public bool? HighSpeed { get; }
        public float Fps { get; }
        public float Freq { get; }

        public PwmData(bool hasHighSpeed, bool highSpeed, float fps, float freq)
        {
            HighSpeed = hasHighSpeed ? highSpeed : null;
            Fps = fps;
            Freq = freq;
        }

        /// <summary>
        /// Up to one decimal: 599.4 gives "599.4", 1200 gives "1200".
        /// </summary>
        public static string FormatFreq(float value)
        {
            return value.ToString("0.#", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Up to three decimals: 23.976 gives "23.976", 25 gives "25".
        /// </summary>
        public static string FormatFps(float value)
        {
            return value.ToString("0.###", CultureInfo.InvariantCulture);
        }

        public override string ToString() => $"HighSpeed:{HighSpeed}, Fps:{Fps}, Freq:{Freq}";
    }
}
