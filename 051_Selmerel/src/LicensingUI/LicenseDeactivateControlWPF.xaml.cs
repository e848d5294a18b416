/*
 * Shows the deactivate view, whose button asks the current server to deactivate its license and
 * then reports the outcome. On success the parent registration control shows a message and
 * restarts the client; on a false result or an exception an error box appears. The button is
 * disabled with a progress caption during the call and restored in finally. Handlers are attached
 * on Loaded and removed on Unloaded, so reloading the control does not duplicate them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.LicensingUI
{
    /// <summary>
    /// Interaction logic for LicenseDeactivateControlWPF.xaml
    /// </summary>
    public partial class LicenseDeactivateControlWPF : UserControl
    {
        public LicenseDeactivateControlWPF()
        {
            InitializeComponent();
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
            if (JaldaLinContext.ProductType == ProductType.ClientFull)
            {
                labelTitle.Content = Localizable.Strings.DeactivateLicense;
            }
            else
            {
                labelTitle.Content = Localizable.Strings.DeactivateServerLicense;
            }
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            buttonBack.Click -= buttonBack_Click;
            buttonDeactivate.Click -= buttonDeactivate_Click;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            buttonBack.Click += buttonBack_Click;
            buttonDeactivate.Click += buttonDeactivate_Click;
        }

        public LicenseRegistrationControlWPF LicenseRegistrationControl { get; set; }


        /// <summary>
        /// The server call is synchronous, so the UI thread is blocked until DeactivateLicense
        /// returns.
        /// </summary>
        private void buttonDeactivate_Click(object sender, EventArgs e)
        {
            var txt = buttonDeactivate.Content;
            buttonDeactivate.IsEnabled = false;
            buttonDeactivate.Content = Localizable.Strings.Deactivating;
            var lm = JaldaLinContext.Client.LicenseManager;

            try
            {
                // Without a current server the handler exits through finally alone, skipping the
                // ShowInfo call below.
                if (JaldaLinContext.Client.Servers.Current is not { } server) return;

                var isSucc = server.DeactivateLicense();

                if (isSucc)
                {
                    InfoBoxWPF.Show(Localizable.Strings.DeactivatingSuccess);

                    LicenseRegistrationControl.ShowMessageAndRestartClient();
                }
                else
                {
                    InfoBoxWPF.ShowError(Localizable.Strings.DeactivatingError);
                }
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
            finally
            {
                buttonDeactivate.Content = txt;
                buttonDeactivate.IsEnabled = true;
            }

            // Also reached after a successful deactivation, following ShowMessageAndRestartClient.
            LicenseRegistrationControl.ShowInfo();
        }

        private void buttonBack_Click(object sender, EventArgs e)
        {
            LicenseRegistrationControl.ShowInfo();
        }
    }
}
