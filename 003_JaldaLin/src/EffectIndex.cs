/*
 * Integer codes for effects and for effect preferences. Effect codes run from 0 to 16, then random
 * ones from 101, plus LAYERS.
 */
namespace JaldaLin
{
    public static class EffectIndex
    {
        /// <summary>
        /// A color count n maps to STATIC n-1 and FADE n+3; three colors give 2 and 6.
        /// </summary>
        public const int STATIC_ONE_COLOR = 0;
        public const int STATIC_TWO_COLORS = 1;
        public const int STATIC_THREE_COLORS = 2;
        public const int STATIC_FOUR_COLORS = 3;
        public const int FADE_ONE_COLOR = 4;
        public const int FADE_TWO_COLORS = 5;
        public const int FADE_THREE_COLORS = 6;
        public const int FADE_FOUR_COLORS = 7;
        public const int RUNNING_SIMPLE = 8;
        public const int RUNNING_DOUBLE = 9;
        public const int RUNNING_TWO_COLORS = 10;
        public const int RUNNING_FLAG = 11;
        public const int RUNNING_DOUBLE_FLAG = 12;
        public const int SPIRAL_FOUR_COLORS = 13;
        public const int SPIRAL_TWO_COLORS = 14;
        public const int RAINBOW = 15;
        public const int FIRE = 16;
        /// <summary>
        /// Codes 17 to 100 are unused, and the random codes skip values such as 103 and 142.
        /// </summary>
        public const int RND_FADING_1 = 101; // RND Fading Color #1
        public const int RND_FADING_2 = 102; // RND Fading Color #2
        public const int RND_FADING_4 = 104; // RND Fading Color #4
        public const int RND_MOVING_1 = 121; // RND Moving Color #1
        public const int RND_MOVING_2 = 122; // RND Moving Color #2
        public const int RND_MOVING_STROBE = 123; // RND Moving Strobe
        public const int RND_MOVING_WITH_BG_SIMPLE = 141; // RND Moving with BG Color
        public const int RND_MOVING_WITH_BG_STROBE = 143; // RND Moving with BG Strobe        
        /// <summary>
        /// LAYERS at 999 sits past every other effect code.
        /// </summary>
        public const int LAYERS = 999;
    }

    public static class EffectPref
    {
        /// <summary>
        /// Strobe values 2 and 3 share numbers with SPEED_HIDE_COMPLETELY and SPEED_NO_FADE, so an
        /// int alone does not show its group.
        /// </summary>
        public const int STROBE_LOCK = 2;
        public const int STROBE_NEUTRAL = 3;

        public const int SPEED_SHOW_COMPLETELY = 0;
        public const int SPEED_ONLY_FADE_IN = 1;
        public const int SPEED_HIDE_COMPLETELY = 2;
        public const int SPEED_NO_FADE = 3;
    }
}
