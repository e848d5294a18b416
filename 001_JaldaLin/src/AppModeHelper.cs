/*
 * Decides whether an action must stop for lack of a device connection. A virtual device never
 * counts as offline; otherwise the result is the negation of SystemInfo.Current.IsOnline.
 */
#nullable enable

namespace JaldaLin
{
    public static class AppModeHelper
    {
        /// <summary>
        /// Checks if the app is running without connection to Selmerel device(s)
        /// </summary>
        public static bool CheckForOfflineMode()
        {
            if (SystemInfo.Current.VirtualDevice)
            {
                return false;
            }

            bool offlineMode = !SystemInfo.Current.IsOnline;
            
            // The alert is already shown here, so callers only need to return when this is true.
            if (offlineMode)
            {
                ShowOfflinePopup();
            }
            
            return offlineMode;
        }

        private static void ShowOfflinePopup()
        {
            SelmerelNavigation.Current.DisplayAlert(Localization.Current.not_connected_dialog_desc);
        }
    }
}
