namespace JaldaLin
{
    /// <summary>
    /// Named colours (each call gives a new instance, so changing one never changes the table)
    /// and the conversion to and from the stored ColorData.
    /// </summary>
    public static class TrueColorFactory
    {
        public static TrueColor BLACK => new TrueColor(0f, 0f, 0f);
        public static TrueColor WHITE => new TrueColor(1f, 1f, 1f);
        public static TrueColor RED => new TrueColor(1f, 0f, 0f);
        public static TrueColor ORANGE => new TrueColor(1f, 0.5f, 0f);
        public static TrueColor YELLOW => new TrueColor(1f, 1f, 0f);
        public static TrueColor OLIVE => new TrueColor(0.5f, 0.5f, 0f);
        public static TrueColor GREEN => new TrueColor(0f, 1f, 0f);
        public static TrueColor CYAN => new TrueColor(0f, 1f, 1f);
        public static TrueColor BLUE => new TrueColor(0f, 0f, 1f);
        public static TrueColor VIOLET => new TrueColor(0.5f, 0f, 1f);
        public static TrueColor MAGENTA => new TrueColor(1f, 0f, 1f);
        public static TrueColor PINK => new TrueColor(1f, 0f, 0.5f);

        public static TrueColor COLOR2700K => FromCct(2700);
        public static TrueColor COLOR3200K => FromCct(3200);
        public static TrueColor COLOR4000K => FromCct(4000);
        public static TrueColor COLOR5500K => FromCct(5500);
        public static TrueColor COLOR6500K => FromCct(6500);

        /// <summary>
        /// Full-brightness white of the colour temperature, as HSI with no saturation.
        /// </summary>
        public static TrueColor FromCct(float cct)
        {
            var color = new TrueColor();
            color.SetHSI(cct, 0f, 0, 0f, 1f, true);
            return color;
        }

        public static TrueColor FromColorData(ColorData data)
        {
            var color = new TrueColor(data.color_r, data.color_g, data.color_b);

            if (data.color_is_hsi)
            {
                var rgb = color.GetRGB();
                var brightness = System.Math.Max(rgb[0], System.Math.Max(rgb[1], rgb[2]));
                color.SetHSI(data.color_cct, data.color_green, data.color_hue, data.color_saturation, brightness, false);
            }

            return color;
        }

        public static ColorData ToColorData(TrueColor color)
        {
            var rgb = color.GetRGB();
            var data = new ColorData
            {
                color_r = rgb[0],
                color_g = rgb[1],
                color_b = rgb[2],
                color_is_hsi = color.HSI_IsValid
            };

            if (color.HSI_IsValid)
            {
                data.color_cct = color.HSI_CCT;
                data.color_green = color.HSI_Green;
                data.color_hue = color.HSI_HUE;
                data.color_saturation = color.HSI_Saturation;
            }

            return data;
        }
    }
}
