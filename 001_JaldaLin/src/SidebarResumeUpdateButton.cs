/*
 * A tap logs TAG and hands off to BridgeService.ResumeUpdate; Refresh, called by the owning
 * sidebar view, decides visibility and text.
 */
using System;
using Microsoft.Maui.Controls;

namespace JaldaLin
{
    /// <summary>
    /// Der Knopf, der unten in Sidebar angezeigt wird, wenn ein Update unterbrochen wurde.
    /// </summary>
    public class SidebarResumeUpdateButton : SelmerelButton
    {
        private const string TAG = "Connection/SidebarResumeUpdateButton";

        public SidebarResumeUpdateButton() : base(false)
        {
            Clicked += ResumeUpdateButtonHandler;
        }

        /*
         * events
         */

        private void ResumeUpdateButtonHandler(object sender, EventArgs e)
        {
            Logger.Info(TAG);

            BridgeService.Current.ResumeUpdate();
        }

        /*
         * refresh
         */

        /// <summary>
        /// Aktualisiert die Anzeige
        /// </summary>
        public void Refresh()
        {
            var online = CoreService.Current.State == CoreServiceState.Online;
            FirmwareVersion version = null;

            // Shown only when the core service is online, a reminder timestamp above zero is
            // stored and the bridge service returns a target version; a null version hides it
            // again.
            var show = online && SelmerelPref.remind_box_update_timestamp > 0;

            if (show)
            {
                version = BridgeService.Current.GetBridgeLatestVersionForAutoUpdate();
                if (version == null)
                {
                    show = false;
                }
            }

            IsVisible = show;

            if (show)
            {
                // A version whose VersionStringUser is 2.1 gives "RESUME UPDATE (to 2.1)"; version
                // is non-null here because show was cleared otherwise.
                Text = "RESUME UPDATE (to " + version?.VersionStringUser + ")";
            }
        }
    }
}
