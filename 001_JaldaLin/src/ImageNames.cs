/*
 * Holds the file names of image resources as static strings so callers share one spelling of each,
 * plus a helper that builds product image names from a numeric id.
 */
namespace JaldaLin
{
    public static class ImageNames
    {
        /// <summary>
        /// These are static readonly rather than const, so calling assemblies read each value from
        /// this class at run time instead of embedding a copy.
        /// </summary>
        public static readonly string chaser_dancer = "chaser_dancer.png";
        public static readonly string chaser_one_random_beam = "chaser_one_random_beam.png";
        public static readonly string chaser_two_random_beams = "chaser_two_random_beams.png";
        public static readonly string chaser_four_random_beams = "chaser_four_random_beams.png";
        public static readonly string chaser_random_beams_02 = "chaser_random_beams_02.png";
        public static readonly string chaser_random_beams_012 = "chaser_random_beams_012.png";
        public static readonly string chaser_one_spot = "chaser_one_spot.png";
        public static readonly string chaser_two_spots = "chaser_two_spots.png";
        public static readonly string chaser_four_spots = "chaser_four_spots.png";
        public static readonly string chaser_moving = "chaser_moving.png";
        public static readonly string flash = "flash.png";
        public static readonly string flash_mini = "flash_mini.png";
        public static readonly string tap_icon_big = "tap_icon_big.png";
        public static readonly string direct_control_function_icon2 = "direct_control_function_icon2.png";
        public static readonly string ic_tile_brightness_high = "ic_tile_brightness_high.png";
        public static readonly string target_set_size_0 = "target_set_size_0.png";
        public static readonly string target_set_size_1 = "target_set_size_1.png";
        public static readonly string target_set_size_2 = "target_set_size_2.png";
        public static readonly string target_set_size_3 = "target_set_size_3.png";
        public static readonly string target_set_size_4 = "target_set_size_4.png";
        public static readonly string target_set_size_5 = "target_set_size_5.png";
        public static readonly string target_all = "target_all.png";
        public static readonly string __not__used__target_groups = "target_groups.png";
        public static readonly string target_tapping = "target_tapping.png";

        /// <summary>
        /// Formats the id straight into the name with no range check: 12 gives product_12.png and
        /// -1 gives product_-1.png, and nothing here checks that the file exists.
        /// </summary>
        public static string GetProductImageName(int productId)
        {
            return $"product_{productId}.png";
        }
    }
}
