/*
 * Holds tooltip text constants; the close-button text also names its keyboard shortcut.
 */
namespace Selmerel.IDE.BaseWPF
{
    class CustomToolTips
    {
        public const string DocumentWindowCloseButtonCustomToolTip = "Close (Ctrl + F4)";
    }

}
