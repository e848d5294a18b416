/*
 * Mutable color settings holding RGB, CCT, green/magenta, hue and saturation together, with a flag
 * for HSI. CCT starts at 5500; all other values start at their defaults.
 */
namespace JaldaLin
{
    public class ColorData
    {
        public float color_r { get; set; }
        public float color_g { get; set; }
        public float color_b { get; set; }
        public bool color_is_hsi { get; set; }
        public float color_cct { get; set; } = 5500;
        public float color_green { get; set; }//gm
        public int color_hue { get; set; }//hue
        public float color_saturation { get; set; }//saturation

        /// <summary>
        /// Copies all eight value-type properties into a new instance, so later changes to the copy
        /// leave the original untouched.
        /// </summary>
        public ColorData Clone()
        {
            return new ColorData
            {
                color_r = color_r,
                color_g = color_g,
                color_b = color_b,
                color_is_hsi = color_is_hsi,
                color_cct = color_cct,
                color_green = color_green,
                color_hue = color_hue,
                color_saturation = color_saturation
            };
        }
    }
}
