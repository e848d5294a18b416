/*
 * Static palette whose accent, sidebar and link colors depend on the flag given to Init, while all
 * other colors are fixed. The properties are computed on every read, so values read after Init
 * reflect the chosen palette, and reads before any Init call use the first branch. Colors come
 * from Color.FromUint values, or a Color built from three components.
 */
using Microsoft.Maui.Graphics;

namespace JaldaLin
{
    public static class SelmerelColors
    {
        private static bool _next;
        
        /// <summary>
        /// Affects only later reads; values already read and stored elsewhere keep the old palette.
        /// </summary>
        public static void Init(bool next)
        {
            _next = next;
        }

        public static Color AccentColor => !_next ? Color.FromUint(0xFF419BF9) : Colors.Crimson;

        public static Color SidebarBackgroundColor => !_next ? Color.FromUint(0xFFFFFFFF) : Color.FromUint(0xFFFFDDDD);

        public static Color LinkColor => !_next ? Colors.Blue : Colors.Firebrick;

        public static Color DarkGrayColor => Color.FromUint(0xFF333333);

        public static Color GrayColor => Color.FromUint(0xFF444444);

        public static Color SilverColor => Color.FromUint(0xFFC0C0C0);

        public static Color DarkSilverColor => Color.FromUint(0xFFA0A0A0);

        public static Color LowColor => Color.FromUint(0xFFD00000);

        public static Color MediumColor => Color.FromUint(0xFFCE7900);

        public static Color HighColor => Color.FromUint(0xFF00A72F);

        public static Color DefaultBackgroundColor => Color.FromUint(0xFF232323);

        public static Color EntryBackgroundColor => Color.FromUint(0xFF191919);

        public static Color Black => Color.FromUint(0xFF000000);

        public static Color White => Color.FromUint(0xFFFFFFFF);

        public static Color Transparent => Color.FromUint(0x00FFFFFF);

        public static Color WhiteTextColor => Color.FromUint(0xFFD0D0D0);

        /// <summary>
        /// Alias of WhiteTextColor, so both change together.
        /// </summary>
        public static Color TextColor => WhiteTextColor;

        public static Color ComboBoxSeparatorColor => Color.FromUint(0xFF505050);

        public static Color BluetoothColor => new Color(49, 113, 174);
    }
}
