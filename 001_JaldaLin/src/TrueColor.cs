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

        /// <summary>
        /// CIE lightness L* of the colour, from 0 to 1.
        /// </summary>
        public float GetLightness()
        {
            var y = GetXYZ()[1];
            var l = y > 216f / 24389f ? 116f * (float)Math.Cbrt(y) - 16f : 24389f / 27f * y;
            return Clamp(l / 100f);
        }

        /// <summary>
        /// Scales the colour to the given CIE lightness (0..1), keeping its chromaticity; a black
        /// colour becomes a grey of that lightness.
        /// </summary>
        public void SetLightness(float lightness)
        {
            var l = Clamp(lightness) * 100f;
            var targetY = l > 8f ? (float)Math.Pow((l + 16f) / 116f, 3) : l * 27f / 24389f;
            var y = GetXYZ()[1];
            if (y <= 0f)
            {
                _r = _g = _b = Clamp(targetY);
            }
            else
            {
                var factor = targetY / y;
                _r = Clamp(_r * factor);
                _g = Clamp(_g * factor);
                _b = Clamp(_b * factor);
            }

            HSI_IsValid = false;
        }

        /// <summary>
        /// Correlated colour temperature in kelvin (McCamy's approximation from the CIE xy
        /// chromaticity).
        /// </summary>
        public float GetCCT()
        {
            var xy = GetXY();
            var n = (xy[0] - 0.3320f) / (0.1858f - xy[1]);
            return 449f * n * n * n + 3525f * n * n + 6823.3f * n + 5520.33f;
        }

        /// <summary>
        /// Distance of the colour from the Planckian locus in the CIE 1960 uv plane, positive above
        /// the locus (towards green), negative below (towards magenta).
        /// </summary>
        public float GetDuv()
        {
            var xy = GetXY();
            var d = -2f * xy[0] + 12f * xy[1] + 3f;
            var u = 4f * xy[0] / d;
            var v = 6f * xy[1] / d;
            var locus = PlanckianUV(GetCCT());
            var distance = (float)Math.Sqrt((u - locus[0]) * (u - locus[0]) + (v - locus[1]) * (v - locus[1]));
            return v >= locus[1] ? distance : -distance;
        }

        /// <summary>
        /// Sets the white of the colour temperature (kelvin), moved off the Planckian locus by duv
        /// (CIE 1960 uv, positive towards green), at the given CIE lightness (0..1).
        /// </summary>
        public void SetCCT(float cct, float duv, float lightness)
        {
            var t = Math.Max(1000f, Math.Min(20000f, cct));
            var p0 = PlanckianUV(t - 1f);
            var p1 = PlanckianUV(t + 1f);
            var tu = p1[0] - p0[0];
            var tv = p1[1] - p0[1];
            var len = (float)Math.Sqrt(tu * tu + tv * tv);
            var locus = PlanckianUV(t);
            // The normal turned to the left of the locus direction (rising temperature) points
            // towards green.
            var u = locus[0] - duv * tv / len;
            var v = locus[1] + duv * tu / len;

            var d = 2f * u - 8f * v + 4f;
            SetXYZFromXY(3f * u / d, 2f * v / d, 1f);
            SetLightness(lightness);
        }

        /// <summary>
        /// Sets the colour from gamma-encoded sRGB components (0..1).
        /// </summary>
        public void SetSRGB(float[] srgb)
        {
            SetRGB(new[] { SrgbToLinear(srgb[0]), SrgbToLinear(srgb[1]), SrgbToLinear(srgb[2]) }, true);
        }

        /// <summary>
        /// Sets the colour from CIE xy chromaticity and luminance Y; the colour is scaled down to
        /// fit when a component would pass 1. Throws for a chromaticity outside the sRGB gamut.
        /// </summary>
        public void SetCIE(float x, float y, float luminance)
        {
            SetXYZFromXY(x, y, luminance);
        }

        private void SetXYZFromXY(float x, float y, float luminance)
        {
            if (y <= 0f || x < 0f || x + y > 1f)
                throw new ArgumentException($"Invalid chromaticity x:{x}, y:{y}");

            var bigX = x * luminance / y;
            var bigZ = (1f - x - y) * luminance / y;
            var r = 3.2404542f * bigX - 1.5371385f * luminance - 0.4985314f * bigZ;
            var g = -0.9692660f * bigX + 1.8760108f * luminance + 0.0415560f * bigZ;
            var b = 0.0556434f * bigX - 0.2040259f * luminance + 1.0572252f * bigZ;

            const float tolerance = -0.001f;
            if (r < tolerance || g < tolerance || b < tolerance)
                throw new ArgumentException($"x:{x}, y:{y} is outside the colour gamut");

            var max = Math.Max(r, Math.Max(g, b));
            if (max > 1f)
            {
                r /= max;
                g /= max;
                b /= max;
            }

            _r = Clamp(r);
            _g = Clamp(g);
            _b = Clamp(b);
            HSI_IsValid = false;
        }

        private float[] GetXYZ()
        {
            return new[]
            {
                0.4124564f * _r + 0.3575761f * _g + 0.1804375f * _b,
                0.2126729f * _r + 0.7151522f * _g + 0.0721750f * _b,
                0.0193339f * _r + 0.1191920f * _g + 0.9503041f * _b
            };
        }

        /// <summary>
        /// CIE xy chromaticity; black gives the D65 white point.
        /// </summary>
        private float[] GetXY()
        {
            var xyz = GetXYZ();
            var sum = xyz[0] + xyz[1] + xyz[2];
            if (sum <= 0f)
                return new[] { 0.3127f, 0.3290f };

            return new[] { xyz[0] / sum, xyz[1] / sum };
        }

        /// <summary>
        /// The Planckian locus in the CIE 1960 uv plane (Krystek's approximation, 1000..15000 K).
        /// </summary>
        private static float[] PlanckianUV(float t)
        {
            double T = t;
            var u = (0.860117757 + 1.54118254e-4 * T + 1.28641212e-7 * T * T) / (1 + 8.42420235e-4 * T + 7.08145163e-7 * T * T);
            var v = (0.317398726 + 4.22806245e-5 * T + 4.20481691e-8 * T * T) / (1 - 2.89741816e-5 * T + 1.61456053e-7 * T * T);
            return new[] { (float)u, (float)v };
        }

        private static float SrgbToLinear(float v)
        {
            v = Clamp(v);
            return v <= 0.04045f ? v / 12.92f : (float)Math.Pow((v + 0.055) / 1.055, 2.4);
        }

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
