using System;

namespace JaldaLin
{
    /// <summary>
    /// Reads a light's LED temperature (°C) against its product's limit: above the limit the light
    /// throttles, within WarningMargin below it the light is approaching the limit.
    /// </summary>
    public static class TemperatureIndicator
    {
        public const int DefaultTemperatureLimit = 85;
        public const int WarningMargin = 10;

        public static int GetTemperatureLimit(int prodId)
        {
            return DefaultTemperatureLimit;
        }

        /// <summary>
        /// Degrees above the limit (negative while below it).
        /// </summary>
        public static double TemperatureOverheat(double temperature, int prodId)
        {
            return temperature - GetTemperatureLimit(prodId);
        }

        public static bool IsHot(double temperature, int prodId)
        {
            return TemperatureOverheat(temperature, prodId) >= -WarningMargin;
        }

        public static TemperatureColor GetTemperatureColor(double temperature, int prodId)
        {
            var overheat = TemperatureOverheat(temperature, prodId);
            if (overheat > 0)
                return TemperatureColor.High;
            if (overheat >= -WarningMargin)
                return TemperatureColor.Medium;
            return TemperatureColor.Low;
        }

        /// <summary>
        /// Fill of the thermometer icon: 0 at 0 °C, 1 at the limit and above.
        /// </summary>
        public static double GetTemperatureHeightFactor(double temperature, int prodId)
        {
            return Math.Clamp(temperature / GetTemperatureLimit(prodId), 0d, 1d);
        }
    }
}
