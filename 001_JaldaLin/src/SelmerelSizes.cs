/*
 * Holds app-wide layout sizes. Init measures the main display and stores portrait screen
 * dimensions in device-independent units. The other members are fixed constants, values derived
 * from StandardHeight, or font sizes scaled by SelmerelPref.ScaleFactor and chosen by device
 * idiom.
 */
using Microsoft.Maui.Devices;

namespace JaldaLin
{
    public static class SelmerelSizes
    {
        public static double ScreenWidth { get; private set; }
        public static double ScreenHeight { get; private set; }


        /// <summary>
        /// Must run before ScreenWidth, ScreenHeight or ShowKeyboardTranslation are read, otherwise
        /// they stay 0. Example: 1080x2340 pixels at density 3 give 360x780. A landscape 2340x1080
        /// swaps to the same values. A zero density falls back to 1, and the fallback arguments are
        /// divided by that scale.
        /// </summary>
        public static void Init(double width = 0, double height = 0)
        {
            // Use the main display info for high resolution devices
            var displayInfo = DeviceDisplay.MainDisplayInfo;
            // Width (in pixels)
            var widthScale = displayInfo.Density > 0 ? displayInfo.Density : 1;
            var widthTemp = displayInfo.Width > 0 ? displayInfo.Width : width;
            var heightTemp = displayInfo.Height > 0 ? displayInfo.Height : height;

            var widthInDp = widthTemp / widthScale;
            var heightInDp = heightTemp / widthScale;

            // Get lower value - always use portrait
            if (widthInDp > heightInDp)
            {
                ScreenWidth = heightInDp;
                ScreenHeight = widthInDp;
            }
            else
            {
                ScreenWidth = widthInDp;
                ScreenHeight = heightInDp;
            }
        }

        static bool IsPhone => DeviceInfo.Current.Idiom == DeviceIdiom.Phone;
        /// <summary>
        /// Non-phone idioms use the next larger named size, and the result is multiplied by the
        /// preference scale factor.
        /// </summary>
        public static double Micro => Device.GetNamedSize(IsPhone ? NamedSize.Micro : NamedSize.Small, typeof(Label)) * SelmerelPref.ScaleFactor;
        public static double Small => Device.GetNamedSize(IsPhone ? NamedSize.Small : NamedSize.Medium, typeof(Label)) * SelmerelPref.ScaleFactor;
        public static double ShowKeyboardTranslation
        {
            // For example, a ScreenWidth of 360 gives a translation of 100.
            get { return ScreenWidth / 3.6; }
        }

        public static double StandardHeight => 44;
        public static double PopupPadding => IsPhone? 8 : StandardHeight;
        public static double StandardSpacing => 14;
        public static double EffectEditorHeight => StandardHeight;
        public static double EditorButtonHeight => StandardHeight;
        public static double RuntimePicker => IsPhone ? StandardHeight : 64;

        public static double Spacing => 6;
        public static double TitleBoxSize => 40;
        public static double EffectEditorBorderWidth => 8;
        public static double Header => 48;
        public static double FilterTileSize => 96;
        public static double FilterBarSize => 96;
        public static double EffectSelectorHeight => 60;
        public static double EffectGroupSelectorHeight => 100;
        public static double EffectGroupSelectorSpacing => EffectGroupSelectorHeight * 0.35;
        public static double EditorPadding => 4;
        /// <summary>
        /// A mutable static field, unlike the neighbouring getter-only properties, so any code can
        /// change it.
        /// </summary>
        public static float TileGridSpacing = 2;
        public static float EffectRendererBorder => 1.5f;
        public static float EffectRendererMargin => 4;


        public static double SidebarSelmerelLogo => 120;
        public static double PickerViewHeight => StandardHeight * 4;
    }
}
