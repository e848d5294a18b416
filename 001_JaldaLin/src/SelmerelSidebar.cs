/*
 * Builds the app's sidebar as a two-row grid. The top row overlays the app version label and the
 * centered logo; the bottom row is a scroll view around the SidebarContainer that holds every
 * sidebar section. Showing the sidebar notifies the container and reports
 * Tiamat.Events.Sidebar_Appeared. Online-state and data messages both refresh the container's
 * views the same way. The logo's multi-tap gesture can start the player on iOS after a
 * confirmation.
 */
using System.Threading.Tasks;
using JaldaLin.Pages;
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui;

namespace JaldaLin
{
    public class SelmerelSidebar : Sidebar, INavigationOnlineElement, INavigationDataElement
    {
        private readonly SidebarContainer _container;

        public SelmerelSidebar(Grid parent) : base(parent)
        {
            // Reset padding.
            Padding = new Thickness(0, 0, 0, 0);

            // Local container to center Selmerel logo and container.
            var containerParent = new Grid();
            // Row 0 sizes to its content, which is the logo and the version label sharing that
            // cell. Row 1 takes the remaining height for the scroll view.
            containerParent.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            containerParent.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var versionLabel = new SelmerelLabel
            {
                FontAttributes = FontAttributes.Bold,
                Opacity = 0.6,
                HorizontalTextAlignment = TextAlignment.Start,
                Margin = SelmerelSizes.Spacing
            };
            // Placed in the same cell as the logo, so the label overlays the logo row, aligned to
            // the start edge.
            ViewExtensions.Children_Add(containerParent, versionLabel, 0, 0);

            // Selmerel logo.
            var gestureRecognizer = new MultiTapGestureRecognizer(OnLogoTapHandler, 10);
            var logo = new Image
            {
                GestureRecognizers = { gestureRecognizer },
                Source = ResourceHelper.GetImageSource("logo_with_name.png"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = SelmerelSizes.SidebarSelmerelLogo,
            };
            ViewExtensions.Children_Add(containerParent, logo, 0, 0);

            // Container.
            _container = new SidebarContainer();

            // The scroll view lets the container's expanded sections grow past the visible height.
            var scrollView = new ScrollView
            {
                Padding = new Thickness(SelmerelSizes.Spacing),
                BackgroundColor = SelmerelColors.SidebarBackgroundColor,
                Content = _container
            };
            ViewExtensions.Children_Add(containerParent, scrollView, 0, 1);

            Content = containerParent;

            // Info.
            versionLabel.Text = AppInfo.GetAppVersionString(true);
        }

        /// <summary>
        /// Acts only on iOS. StartPlayer runs only if the user presses OK, and the message warns
        /// that this cannot be reversed without reinstalling.
        /// </summary>
        static private async void OnLogoTapHandler()
        {
            if (SystemInfo.Current.IsIOS)
            {
                string message = LocalizationTodo.TODO("You are about to activate the Selmerel Exhibition Player. This is non-reversible. Once the Exhibition Player has been activated, " +
                "you must uninstall and re-install the JaldaLin in order to use the App to control lights. Press OK to confirm if you wish to proceed.");

                var confirmationOk = await SelmerelNavigation.Current.CreateAlert()
                    .SetTitle(Localization.Current.general_jaldalin)
                    .SetMessage(message)
                    .DisplayConfirmationOkCancel();
                if (confirmationOk)
                {
                    AppNavigation.Current.StartPlayer(null, true);
                }
            }
        }
        
        protected override async void OnShown()
        {
            base.OnShown();

            // Android only: Add delay to prevent blink UI glitch.
            if (SystemInfo.Current.IsAndroid)
            {
                // The base call runs first. On Android, a 100 ms wait comes before the container
                // is notified and the event is tracked.
                await Task.Delay(100);
            }

            _container.OnSidebarShown();
            Tiamat.Track(Tiamat.Events.Sidebar_Appeared);
        }

        /// <summary>
        /// Both message interfaces route here, so any online-state or data message refreshes every
        /// section the container has built.
        /// </summary>
        public void Refresh()
        {
            _container?.RefreshViews();
        }

        /// <summary>
        /// The online flag is ignored; the refresh is the same either way.
        /// </summary>
        void INavigationOnlineElement.OnMessage(bool online)
        {
            Refresh();
        }

        void INavigationDataElement.OnMessage()
        {
            Refresh();
        }
    }
}
