/*
 * Fixed status bar panel positions, which must match the panel order, plus a DelayTime constant of
 * 5000.
 */
namespace Selmerel.IDE
{
    internal class StatusBarPanelsIndexConstant
    {
        public const int WidthPanelIndex = 0;
        public const int TextPanelIndex = 1;
        public const int ProgressBarPanelIndex = 2;
        public const int ActivityIndicatorPanelIndex = 3;
        public const int DelayTime = 5000;
    }
}
