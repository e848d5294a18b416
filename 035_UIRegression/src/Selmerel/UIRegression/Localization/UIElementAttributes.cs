/*
 * Holds the attribute names and state values read from UI elements, such as window visual state,
 * collapsed and expanded state, the offscreen flag and the kinds of identifier a control can be
 * found by.
 */
namespace Selmerel.UIRegression.Localization
{
    internal class UIElementAttributes
    {
        //Common Attributes
        public const string ItemStatus = "ItemStatus";

        //Window attributes
        public const string WindowVisualState = "Window.WindowVisualState";
        public const string WindowVisualStateNormal = "Normal";
        public const string CollapsedState = "Collapsed";
        public const string ExpandedState = "Expanded";

        //Control properties
        public const string IsOffscreen = "IsOffscreen";

        public const string AutomationId = "AutomationId";
        public const string Name = "Name";
        public const string FrameworkId = "FrameworkId";
        /// <summary>
        /// Values of the FrameworkId attribute that tell a Windows Forms control from a WPF one.
        /// </summary>
        public const string WinForm = "WinForm";
        public const string WPF = "WPF";
    }
}
