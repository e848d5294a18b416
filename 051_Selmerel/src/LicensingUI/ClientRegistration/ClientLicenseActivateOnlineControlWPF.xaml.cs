/*
 * Activates the client license online through the license manager and reports the outcome. If
 * allowed, it then asks the user to restart and shuts the application down. The owner sets
 * ActivationControl and AllowRestartAfterChange when it creates this view. Click handlers are
 * attached on Loaded and removed on Unloaded.
 */
using System;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.LicensingUI.ClientRegistration
{
    public partial class ClientLicenseActivateOnlineControlWPF : BaseUserControlWPF
    {
        public ClientLicenseActivateOnlineControlWPF()
        {
            InitializeComponent();
            Loaded += ClientLicenseActivateOnlineControl_Load;
            Unloaded += ClientLicenseActivateOnlineControlWPF_Unloaded;
        }

        private void ClientLicenseActivateOnlineControlWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            buttonActivateOnline.Click -= buttonActivateOnline_Click;
            buttonBack.Click           -= buttonBack_Click;
        }

        public ClientLicenseActivationControlWPF ActivationControl { get; set; }
        /// <summary>
        /// Copied from the owner at creation. When true, a successful activation ends in the
        /// owner's RestartClient, which shows a message and shuts down the application.
        /// </summary>
        public bool AllowRestartAfterChange { get; set; }

        private void ClientLicenseActivateOnlineControl_Load(object sender, EventArgs e)
        {
            buttonActivateOnline.Click += buttonActivateOnline_Click;
            buttonBack.Click           += buttonBack_Click;
        }

        private void buttonActivateOnline_Click(object sender, EventArgs e)
        {
            ActivateLicense();
        }

        /// <summary>
        /// The button is disabled and relabeled during the call, then restored in finally whatever
        /// the outcome. On success the steps run in order: a message, the owner's Success, then an
        /// optional restart. Any exception from activation, the message box or the owner's
        /// callbacks is shown as an error instead.
        /// </summary>
        void ActivateLicense()
        {
            var content = buttonActivateOnline.Content;
            buttonActivateOnline.IsEnabled = false;
            buttonActivateOnline.Content   = Localizable.Strings.Activating;

            var licenseManager = JaldaLinContext.Client.LicenseManager;

            try
            {
                licenseManager.ActivateClientOnline();
                InfoBoxWPF.ShowMessage(this, Localizable.Strings.ActivatingSuccess);
                ActivationControl.Success();
                if (AllowRestartAfterChange)
                {
                    ActivationControl.RestartClient();
                }
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
            finally
            {
                buttonActivateOnline.Content   = content;
                buttonActivateOnline.IsEnabled = true;
            }

            // Runs after both success and failure. It swaps in a fresh info view, which reads the
            // activation state again.
            ActivationControl.ShowInfo();
        }

        private void buttonBack_Click(object sender, EventArgs e)
        {
            ActivationControl.ShowInfo();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            this.labelActivateDescription.Text = Localizable.Controls.ClientLicenseActivateOnlineControlActivationText;
        }
    }
}
