using System;
using Microsoft.Maui.Graphics;

namespace JaldaLin
{
    /// <summary>
    /// A light colour: red, green and blue from 0 to 1, and, where the colour was set as HSI, the
    /// HSI values it came from (CCT in kelvin, green/magenta shift, hue in degrees, saturation and
    /// brightness from 0 to 1). Setting RGB or HSV marks the HSI values as no longer valid when
    /// asked to.
    /// </summary>
    public class TrueColor : IEquatable<TrueColor>
    {
        private float _r;
        private float _g;
        private float _b;

        public bool HSI_IsValid { get; set; }
        public float HSI_CCT { get; set; } = 5500;
        public float HSI_Green { get; set; }
        public int HSI_HUE { get; set; }
        public float HSI_Saturation { get; set; }
        public float HSI_Brightness { get; set; }

        public TrueColor()
        {
        }

        public TrueColor(float r, float g, float b)
        {
            _r = Clamp(r);
            _g = Clamp(g);
            _b = Clamp(b);
        }

        public TrueColor(TrueColor color)
        {
            SetFromTrueColor(color);
        }

        public bool IsBlack => _r <= 0f && _g <= 0f && _b <= 0f;

        public void SetFromTrueColor(TrueColor color)
        {
            _r = color._r;
            _g = color._g;
            _b = color._b;
            HSI_IsValid = color.HSI_IsValid;
            HSI_CCT = color.HSI_CCT;
            HSI_Green = color.HSI_Green;
            HSI_HUE = color.HSI_HUE;
            HSI_Saturation = color.HSI_Saturation;
            HSI_Brightness = color.HSI_Brightness;
        }

        /// <summary>
        /// A new array { r, g, b }, each 0..1; writing to it leaves the colour unchanged.
        /// </summary>
        public float[] GetRGB()
        {
            return new[] { _r, _g, _b };
        }

        public void SetRGB(float[] rgb, bool invalidateHsi)
        {
            _r = Clamp(rgb[0]);
            _g = Clamp(rgb[1]);
            _b = Clamp(rgb[2]);

            if (invalidateHsi)
                HSI_IsValid = false;
        }

        /// <summary>
        /// { hue 0..360, saturation 0..1, value 0..1 }.
        /// </summary>
        public float[] GetHSV()
        {
            var max = Math.Max(_r, Math.Max(_g, _b));
            var min = Math.Min(_r, Math.Min(_g, _b));
            var delta = max - min;

            float hue = 0;
            if (delta > 0)
            {
                if (max == _r)
                    hue = 60f * (((_g - _b) / delta) % 6f);
                else if (max == _g)
                    hue = 60f * ((_b - _r) / delta + 2f);
                else
                    hue = 60f * ((_r - _g) / delta + 4f);
            }

            if (hue < 0)
                hue += 360f;

            var saturation = max <= 0 ? 0 : delta / max;
            return new[] { hue, saturation, max };
        }

        public void SetHSV(float[] hsv)
        {
            var rgb = HsvToRgb(hsv[0], hsv[1], hsv[2]);
            _r = rgb[0];
            _g = rgb[1];
            _b = rgb[2];
        }

        /// <summary>
        /// Stores the HSI values and, when updateRgb is set, the RGB they give: the white of the
        /// colour temperature shifted by green, mixed with the full hue by saturation, scaled by
        /// brightness.
        /// </summary>
        public void SetHSI(float cct, float green, int hue, float saturation, float brightness, bool updateRgb)
        {
            HSI_CCT = cct;
            HSI_Green = green;
            HSI_HUE = hue;
            HSI_Saturation = saturation;
            HSI_Brightness = brightness;
            HSI_IsValid = true;

            if (!updateRgb)
                return;

            var white = CctToRgb(cct, green);
            var pure = HsvToRgb(hue, 1f, 1f);
            _r = Clamp((white[0] + (pure[0] - white[0]) * saturation) * brightness);
            _g = Clamp((white[1] + (pure[1] - white[1]) * saturation) * brightness);
            _b = Clamp((white[2] + (pure[2] - white[2]) * saturation) * brightness);
        }

        /// <summary>
        /// 0xRRGGBB, no alpha.
        /// </summary>
        public int GetRGBInt()
        {
            return (ToByte(_r) << 16) | (ToByte(_g) << 8) | ToByte(_b);
        }

        /// <summary>
        /// Opaque 0xFFRRGGBB with the components gamma-encoded for the screen (sRGB).
        /// </summary>
        public uint GetSRGBUInt()
        {
            return 0xFF000000u
                   | ((uint)ToByte(LinearToSrgb(_r)) << 16)
                   | ((uint)ToByte(LinearToSrgb(_g)) << 8)
                   | (uint)ToByte(LinearToSrgb(_b));
        }

        public Color ToColor()
        {
            return TrueColorFactoryX.ToColor(this);
        }

        public bool Equals(TrueColor other)
        {
            if (other is null)
                return false;

            return GetRGBInt() == other.GetRGBInt()
                   && HSI_IsValid == other.HSI_IsValid
                   && (!HSI_IsValid
                       || (HSI_CCT == other.HSI_CCT && HSI_Green == other.HSI_Green && HSI_HUE == other.HSI_HUE
                           && HSI_Saturation == other.HSI_Saturation && HSI_Brightness == other.HSI_Brightness));
        }

        public override bool Equals(object obj) => Equals(obj as TrueColor);

        public override int GetHashCode() => HashCode.Combine(GetRGBInt(), HSI_IsValid);

        public static bool operator ==(TrueColor a, TrueColor b) => a is null ? b is null : a.Equals(b);

        public static bool operator !=(TrueColor a, TrueColor b) => !(a == b);

        public override string ToString() => HSI_IsValid
            ? $"RGB:{GetRGBInt():X6}, HSI:{HSI_CCT}K/{HSI_Green}/{HSI_HUE}/{HSI_Saturation}/{HSI_Brightness}"
            : $"RGB:{GetRGBInt():X6}";

        private static float Clamp(float v) => v < 0f ? 0f : v > 1f ? 1f : v;

        private static int ToByte(float v) => (int)Math.Round(Clamp(v) * 255f);

        private static float LinearToSrgb(float v)
        {
            v = Clamp(v);
            return v <= 0.0031308f ? 12.92f * v : (float)(1.055 * Math.Pow(v, 1 / 2.4) - 0.055);
        }

        internal static float[] HsvToRgb(float hue, float saturation, float value)
        {
            hue %= 360f;
            if (hue < 0)
                hue += 360f;

            var c = value * saturation;
            var x = c * (1 - Math.Abs(hue / 60f % 2 - 1));
            var m = value - c;

            float r, g, b;
            if (hue < 60) { r = c; g = x; b = 0; }
            else if (hue < 120) { r = x; g = c; b = 0; }
            else if (hue < 180) { r = 0; g = c; b = x; }
            else if (hue < 240) { r = 0; g = x; b = c; }
            else if (hue < 300) { r = x; g = 0; b = c; }
            else { r = c; g = 0; b = x; }

            return new[] { Clamp(r + m), Clamp(g + m), Clamp(b + m) };
        }

        /// <summary>
        /// White of a colour temperature (1000..40000 K, blackbody approximation), normalised to
        /// its brightest component; green above 0 adds green, below 0 adds magenta.
        /// </summary>
        internal static float[] CctToRgb(float cct, float green)
        {
            var t = Math.Max(1000f, Math.Min(40000f, cct)) / 100f;

            double r, g, b;
            if (t <= 66)
            {
                r = 255;
                g = 99.4708025861 * Math.Log(t) - 161.1195681661;
                b = t <= 19 ? 0 : 138.5177312231 * Math.Log(t - 10) - 305.0447927307;
            }
            else
            {
                r = 329.698727446 * Math.Pow(t - 60, -0.1332047592);
                g = 288.1221695283 * Math.Pow(t - 60, -0.0755148492);
                b = 255;
            }

            var rgb = new[] { Clamp((float)r / 255f), Clamp((float)g / 255f), Clamp((float)b / 255f) };

            if (green > 0)
            {
                rgb[0] *= 1 - green;
                rgb[2] *= 1 - green;
            }
            else if (green < 0)
            {
                rgb[1] *= 1 + green;
            }

            var max = Math.Max(rgb[0], Math.Max(rgb[1], rgb[2]));
            if (max > 0)
            {
                rgb[0] /= max;
                rgb[1] /= max;
                rgb[2] /= max;
            }

            return rgb;
        }
    }
}
