/*
 * Shows the update-license view, whose button asks the current server to refresh its license
 * through UpdateLicense(true) and judges the result by its IsValid flag. A valid result shows a
 * success message and lets the parent registration control restart the client. An invalid result
 * shows the message returned with it, and exceptions are shown as errors. The button is disabled
 * during the call and restored in finally, and handlers are attached on Loaded and removed on
 * Unloaded.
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
    /// Interaction logic for LicenseExtendControlWPF.xaml
    /// </summary>
    public partial class LicenseExtendControlWPF : UserControl
    {
        public LicenseExtendControlWPF()
        {
            InitializeComponent();
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
            // The title element here takes Text rather than Content, and it is set once from the
            // product type.
            if (JaldaLinContext.ProductType == ProductType.ClientFull)
            {
                labelTitle.Text = Localizable.Strings.UpdateLicense;
            }
            else
            {
                labelTitle.Text = Localizable.Strings.UpdateServerLicense;
            }
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            buttonBack.Click -= buttonBack_Click;
            buttonUpdate.Click -= buttonExtend_Click;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            buttonBack.Click += buttonBack_Click;
            buttonUpdate.Click += buttonExtend_Click;
        }

        public LicenseRegistrationControlWPF LicenseRegistrationControl { get; set; }


        private void buttonExtend_Click(object sender, EventArgs e)
        {
            var txt = buttonUpdate.Content;
            buttonUpdate.IsEnabled = false;
            buttonUpdate.Content = Localizable.Strings.Updating;
            var lm = JaldaLinContext.Client.LicenseManager;

            try
            {
                // Without a current server the handler exits through finally alone, skipping the
                // ShowInfo call at the end.
                if (JaldaLinContext.Client.Servers.Current is not { } server) return;

                // The returned status carries both the validity flag and the message shown when
                // the license is not valid.
                var activateStatus = server.UpdateLicense(true);

                if (activateStatus.IsValid)
                {
                    InfoBoxWPF.Show(Localizable.Strings.UpdateLicenseSuccess);

                    LicenseRegistrationControl.ShowMessageAndRestartClient();
                }
                else
                {
                    InfoBoxWPF.ShowError(activateStatus.Message);
                }
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
            finally
            {
                buttonUpdate.Content = txt;
                buttonUpdate.IsEnabled = true;
            }

            // Reached after success, a failed update or a caught exception, so the parent always
            // returns to its info view here.
            LicenseRegistrationControl.ShowInfo();
        }

        private void buttonBack_Click(object sender, EventArgs e)
        {
            LicenseRegistrationControl.ShowInfo();
        }
    }
}
