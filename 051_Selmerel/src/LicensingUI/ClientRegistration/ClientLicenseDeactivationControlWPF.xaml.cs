/*
 * Deactivates the client license through the license manager, then asks the user to restart and
 * shuts the application down. The deactivate button is wired on Loaded to the handler named
 * buttonActivateOnline_Click, which runs DeactivateLicense. The handler is removed again on
 * Unloaded. The owner sets ActivationControl when it creates this view.
 */
using System;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.LicensingUI.ClientRegistration
{
    public partial class ClientLicenseDeactivationControlWPF : BaseUserControlWPF
    {
        public ClientLicenseDeactivationControlWPF()
        {
            InitializeComponent();
            Loaded += ClientLicenseDeactivationControl_Load;
            Unloaded += ClientLicenseDeactivationControlWPF_Unloaded;
        }

        private void ClientLicenseDeactivationControlWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            buttonDeactivate.Click -= buttonActivateOnline_Click;
            
            buttonBack.Click           -= buttonBack_Click;
        }

        public ClientLicenseActivationControlWPF ActivationControl { get; set; }

        private void ClientLicenseDeactivationControl_Load(object sender, EventArgs e)
        {
            buttonDeactivate.Click     += buttonActivateOnline_Click;
            buttonBack.Click           += buttonBack_Click;
        }

        private void buttonActivateOnline_Click(object sender, EventArgs e)
        {
            DeactivateLicense();
        }

        /// <summary>
        /// The button is disabled and relabeled during the call. On success a message is shown and
        /// the owner's Success raises OnSuccess. Any exception is shown as an error instead. The
        /// finally block restores the button and calls RestartClient, so the restart message and
        /// shutdown happen whether deactivation succeeded or threw.
        /// </summary>
        void DeactivateLicense()
        {
            var content = buttonDeactivate.Content;
            buttonDeactivate.IsEnabled = false;
            buttonDeactivate.Content = Localizable.Strings.Deactivating;

            var licenseManager = JaldaLinContext.Client.LicenseManager;

            try
            {
                licenseManager.DeactivateClient();
                InfoBoxWPF.Show(Localizable.Strings.DeactivatingSuccess);
                ActivationControl.Success();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
            finally
            {
                buttonDeactivate.Content = content;
                buttonDeactivate.IsEnabled = true;
                ActivationControl.RestartClient();
            }

            // Runs after the finally block and swaps in a fresh info view.
            ActivationControl.ShowInfo();
        }

        private void buttonBack_Click(object sender, EventArgs e)
        {
            // Back returns to the info view without touching the license.
            ActivationControl.ShowInfo();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            this.label1.Text = Localizable.Controls.ClientLicenseDeactivationControlDeactivationText;
        }
    }
}
