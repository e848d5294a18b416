/*
 * Builds the sidebar's connection section as a vertical stack: in developer mode three extra
 * buttons come first, then the not-paired hint, the bridge list, the resume-update button and the
 * footer, in that fixed order. Refresh is the one place that decides which bridges to list and
 * passes the connection and pairing state on to the child views. It runs once at the end of
 * construction, when the sidebar opens and when a bridge message arrives through
 * INavigationBridgeElement, and it does nothing while the app is not in the foreground.
 */
using System.Linq;
using Microsoft.Maui.Controls;
using System.Collections.Generic;
using System.IO;
using Microsoft.Maui.ApplicationModel.DataTransfer;

namespace JaldaLin
{
    /// <summary>
    /// Diese Sicht zeigt in der Sidebar die Bridges an.
    /// Hier werden Einstellungen vorgenommen, um die Anmeldung einer Bridge zu ändern.
    /// </summary>
    public class SidebarConnectionView : StackLayout, INavigationBridgeElement
	{
		private const string TAG = "Connection/SidebarConnectionView";

        /// <summary>
        /// Hinweis, dass noch keine Bridges gepaart wurden
        /// </summary>
        private readonly SidebarNotPairedIntroView _intro;

        /// <summary>
        /// Liste aller Bridges
        /// </summary>
        private readonly BridgeCollectionView _bridges;

        /// <summary>
        /// button for mode 'can resume update'
        /// </summary>
        private readonly SidebarResumeUpdateButton _resumeUpdateButton;

        /// <summary>
        /// Die Fußzeile:
        /// 'manage' bridge,
        /// 'pair light' (auch fuer standalone),
        /// 'radio pin',
        /// tap paired lights
        /// </summary>
        private readonly SidebarConnectionFooterView _footer;

        public SidebarConnectionView()
        {
            Spacing = SelmerelSizes.Spacing;

            // DeveloperMode
            if (SystemInfo.Current.DeveloperMode)
            {
                var a = new SelmerelButton(false) { Text = "Developer Options" };
                a.Clicked += delegate { DevelopmentActions.Show(); };
                Children.Add(a);

                var b = new SelmerelButton(false) { Text = "Share log" };
                b.Clicked += delegate 
                {
                    // The share sheet is requested only when the log file exists; otherwise the
                    // tap does nothing.
                    var path = SelmerelFileTools.LoggerFileOutputFile;
                    if (File.Exists(path))
                    {
                        Microsoft.Maui.ApplicationModel.DataTransfer.Share.RequestAsync(new ShareFileRequest(new ShareFile(path)));
                    }
                };
                Children.Add(b);

                var c = new SelmerelButton(false) { Text = "Clear log", HeightRequest = SelmerelSizes.StandardHeight * 2 };
                c.Clicked += delegate
                {
                    Logger.Clear();
                    SelmerelNavigation.Current.DisplayAlert("Log cleared");
                };
				Children.Add(c);
            }

            _intro = new SidebarNotPairedIntroView();
            Children.Add(_intro);
            _bridges = new BridgeCollectionView();
            Children.Add(_bridges);
            _resumeUpdateButton = new SidebarResumeUpdateButton();
            Children.Add(_resumeUpdateButton);
            _footer = new SidebarConnectionFooterView();
            Children.Add(_footer);
            // All four child views are created above, so this first Refresh can set their
            // visibility and the footer state.
            Refresh();
        }

        /*
         * refresh
         */

        public void Refresh()
        {
            if (!SystemInfo.Current.IsForeground)
            {
                return;
            }

            List<BridgeViewModel> items = null;

            var isConnected = BridgeData.Current.IsConnected;
            if (isConnected)
            {
                // nur fuer die verbundene Bridge anzeigen
                var b = BridgeService.Current.MyStorage.Bridges.FirstOrDefault(b => b.State.HasFlag(BridgeState.Connected));
                // While connected, the list holds at most the first stored bridge whose State has
                // the Connected flag; if none has it, the list stays empty and the intro is shown
                // even though isConnected is true.
                items = new List<BridgeViewModel>();
                if (b != null)
                {
                    items.Add(b);
                }
            }
            else
            {
                // When not connected, every bridge the service returns is listed.
                items = BridgeService.Current.GetBridges().ToList();
            }

            var hasBridges = items.Count > 0;
            
            _intro.IsVisible = !hasBridges;
            _bridges.IsVisible = hasBridges;

            // A new list is assigned on every Refresh, so the layout rebuilds its items from it
            // each time.
            BindableLayout.SetItemsSource(_bridges, items);
            _resumeUpdateButton.Refresh();
            // Both footer fields must be set before _footer.Refresh, which reads them; Paired
            // follows hasBridges, so a connected state with no matching bridge also hides the
            // footer's manage link.
            _footer.Connected = isConnected;
            _footer.Paired = hasBridges;
            _footer.Refresh();
        }

        /*
         * events
         */

        public void SidebarOpenedHandler()
        {
            Refresh();
        }

        void INavigationBridgeElement.OnMessage()
        {
            Refresh();
        }
    }
}
