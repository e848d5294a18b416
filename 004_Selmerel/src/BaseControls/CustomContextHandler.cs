using AvaloniaUI.WebView;
using Selmerel.Localization;

namespace Selmerel.BaseControls
{
    /// <summary>
    /// Handles the implementation of a right-click context menu.
    /// </summary>
    public class CustomContextHandler
    {
        /// <summary>
        /// Returns without doing anything, so this handler changes nothing about the context menu.
        /// </summary>
        public void OnBeforeContextMenu(NativeWebView webView)
        {
            return;
        }

    }
}
