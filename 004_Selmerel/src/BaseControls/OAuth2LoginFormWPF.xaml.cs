/*
 * Shows a window with an embedded browser that opens the authorization URL and watches each
 * address change. When the address without its query matches the callback URL, the window parses
 * that address into Response and closes. If the window closes any other way, Response stays null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AvaloniaUI.WebView;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.BaseControls
{
    /// <summary>
    /// Interaction logic for OAuth2LoginFormWPF.xaml
    /// </summary>
    public partial class OAuth2LoginFormWPF : BaseWindowWpf
    {
        /// <summary>
        /// Created in the constructor and used as the whole window content.
        /// </summary>
        private readonly WebViewBrowserControlWPF _browserControl;

        protected override bool CloseOnEscape => true;

        private delegate void ShowErrorDelegate(string text);

        public OAuth2LoginFormWPF(string authUrl, string callbackUrl, bool ignoreCertificateErrors)
        {
            try
            {
                InitializeComponent();
                AuthorizeUrl = authUrl;
                CallbackUrl = callbackUrl;
                MinHeight = 800;
                MinWidth = 1200;
                // The address handler is attached before Navigate so that no early redirect is
                // missed.
                _browserControl = new WebViewBrowserControlWPF();
                _browserControl.ShowTitle = true;
                _browserControl.OnAddressChangeEvent += _browserControl_OnAddressChangeEvent;
                _browserControl.Navigate(AuthorizeUrl);

                Content = _browserControl;
            }
            catch (Exception ex)
            {
                // Construction errors are shown to the user instead of being thrown, so the window
                // can still be opened without a working browser.
                InfoBoxWPF.ShowError(ex, ex.Message);
            }
        }

        public AuthenticationResponse Response { get; set; }
        public string AuthorizeUrl { get; set; }

        public string CallbackUrl { get; set; }

        private void CloseFormAndBrowser()
        {
            // Dispatcher.Invoke runs Close on the window's thread, whichever thread raised the
            // address event.
            Dispatcher.Invoke(Close);
        }

        private void _browserControl_OnAddressChangeEvent(object sender, WebViewBrowserControlWPF.AddressChangedEventArgs e)
        {
            try
            {
                var uri = new Uri(e.Address);

                if (uri.AbsoluteUri.Split("?")[0] !=  CallbackUrl)
                    return;

                Response = new AuthenticationResponse(uri);

                CloseFormAndBrowser();
            }
            catch (Exception ex)
            {
            }
        }

        protected void ShowError(string text)
        {
            // When called from another thread, the method calls itself again through the
            // dispatcher so the message box is shown on the UI thread.
            if (!Dispatcher.CheckAccess())
                Dispatcher.Invoke(new ShowErrorDelegate(ShowError), text);
            else
                InfoBoxWPF.ShowError(text);
        }

        public void ClearBrowserCache()
        {
        }
    }
}
