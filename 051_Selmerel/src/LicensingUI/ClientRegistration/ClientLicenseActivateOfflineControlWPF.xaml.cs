/*
 * Shows the client's serial number and activation hash so they can be copied, then takes a code
 * typed by the user and activates the client license with it offline. Button handlers are attached
 * when the control loads and detached when it unloads. The owning ActivationControl is set by the
 * owner when it creates this view. That owner handles both a successful activation and the Back
 * button.
 */
using System;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.LicensingUI.ClientRegistration
{
    public partial class ClientLicenseActivateOfflineControlWPF : BaseUserControlWPF
    {
        public ClientLicenseActivateOfflineControlWPF()
        {
            InitializeComponent();
            Loaded += ClientLicenseActivateOfflineControl_Load;
            Unloaded += ClientLicenseActivateOfflineControlWPF_Unloaded;
        }

        /// <summary>
        /// Detaching here pairs with the attaching in the Load handler. WPF can raise Loaded again
        /// when a control is re-added to the tree, and without this each click would then run its
        /// handler twice.
        /// </summary>
        private void ClientLicenseActivateOfflineControlWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            buttonActivateOffline.Click -= buttonActivateOffline_Click;
            buttonCopy.Click -= buttonCopy_Click;
            buttonBack.Click -= buttonBack_Click;
        }

        public ClientLicenseActivationControlWPF ActivationControl { get; set; }

        private void ClientLicenseActivateOfflineControl_Load(object sender, EventArgs e)
        {
            buttonActivateOffline.Click += buttonActivateOffline_Click;
            buttonCopy.Click += buttonCopy_Click;
            buttonBack.Click += buttonBack_Click;
            RefreshValues();
        }

        /// <summary>
        /// Fills the two read-only fields on every load, so they always reflect the license
        /// manager's current serial number and activation hash.
        /// </summary>
        private void RefreshValues()
        {
            string activationHashCode = JaldaLinContext.Client.LicenseManager.GetClientActivationHashCode();
            textBoxKey.Text = JaldaLinContext.Client.LicenseManager.SerialNumber;
            textBoxHash.Text = activationHashCode;
        }

        private void buttonActivateOffline_Click(object sender, EventArgs e)
        {
            ActivateLicense(textBoxCode.Text);
        }

        /// <summary>
        /// The button's original content is saved, and the button is disabled and relabeled while
        /// the call runs, which blocks a second click. On success the owner is told and the button
        /// stays disabled. On failure an error box appears and the button is restored for another
        /// try.
        /// </summary>
        private void ActivateLicense(string key)
        {
            object content = buttonActivateOffline.Content;
            buttonActivateOffline.IsEnabled = false;
            buttonActivateOffline.Content = Localization.Localizable.Strings.Activating;
            if (JaldaLinContext.Client.LicenseManager.ActivateClientActivationCode(textBoxCode.Text))
            {
                ActivationControl.Success();
            }
            else
            {
                InfoBoxWPF.ShowError(Localization.Localizable.Strings.ActivatingOfflineError);
                buttonActivateOffline.Content = content;
                buttonActivateOffline.IsEnabled = true;
            }
        }

        private void buttonCopy_Click(object sender, EventArgs e)
        {
            // Builds one block of text in this order: the Key12 label, the serial number, the Hash
            // label, then the hash. The parts are joined with no separator beyond what the
            // localized labels contain.
            Clipboard.SetText(
                Localization.Localizable.Strings.Key12 +
                textBoxKey.Text +
                Localization.Localizable.Strings.Hash +
                textBoxHash.Text);
        }

        private void buttonBack_Click(object sender, EventArgs e)
        {
            // Back only returns to the info view, which replaces this control in the owner's
            // panel. No license state changes.
            ActivationControl.ShowInfo();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            this.labelActivateDescription.Text = Localizable.Controls.ClientLicenseActivateOfflineControlOfflineText;
        }
    }
}
