/*
 * Maps small integer indexes to BPM ranges and adds an extension method that turns an index into
 * display text.
 */
namespace JaldaLin
{
    public static class BpmIndex
    {
        public const int INDEX_OFF = 0;
        public const int INDEX_30_65 = 1;
        public const int INDEX_55_95 = 2;
        public const int INDEX_85_180 = 3;
        public const int INDEX_38_100 = 4;
        public const int INDEX_55_150 = 5;

        /// <summary>
        /// The bounds span 0..5. Index order is not range order: index 4 (38-100) comes after index
        /// 3 (85-180).
        /// </summary>
        public const int INDEX_MIN = INDEX_OFF;
        public const int INDEX_MAX = INDEX_55_150;

        public static string ToBpmString(this int bpm)
        {
            // Index 0 returns the localized "off" text. Any value outside 0..5 returns "--"
            // instead of throwing.
            switch (bpm)
            {
                case INDEX_OFF: return Localization.Current.general_off;
                case INDEX_30_65: return "30-65 BPM";
                case INDEX_55_95: return "55-95 BPM";
                case INDEX_85_180: return "85-180 BPM";
                case INDEX_38_100: return "38-100 BPM";
                case INDEX_55_150: return "55-150 BPM";
                default: return "--";
            }
        }
    }
}
