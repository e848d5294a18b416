/*
 * Hosts a license activation control in a WPF window and passes ShowSkip, AllowRestartAfterChange
 * and Org straight through to it. Handlers for the control's success and skip events are attached
 * on Loaded and detached on Unloaded. Either event sets DialogResult to true, and Skipping tells
 * the caller which of the two happened.
 */
using Selmerel.BaseControls;
using Selmerel.Licensing;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System;
using System.Windows;

namespace Selmerel.LicensingUI.ClientRegistration
{
    public partial class FormClientLicenseActivationWPF : BaseWindowWpf
    {
        public FormClientLicenseActivationWPF()
        {
            InitializeComponent();

            this.Loaded += FormClientLicenseActivation_Load;
            this.Unloaded += FormClientLicenseActivationWPF_Unloaded;

            this.Icon = IconManager.GetIcon(Localizable.Images.LicenseManager);
        }

        private void FormClientLicenseActivationWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removing the handlers mirrors the subscriptions made on Loaded, so the control keeps
            // no references to this window's handlers after unload.
            clientLicenseActivationControl1.OnSuccess -= ClientLicenseActivationControl1_OnSuccess;
            clientLicenseActivationControl1.OnSkip -= ClientLicenseActivationControl1_OnSkip;
        }

        public bool ShowSkip
        {
            get { return clientLicenseActivationControl1.ShowSkip; }
            set { clientLicenseActivationControl1.ShowSkip = value; }
        }

        public bool AllowRestartAfterChange
        {
            get { return clientLicenseActivationControl1.AllowRestartAfterChange; }
            set { clientLicenseActivationControl1.AllowRestartAfterChange = value; }
        }

        public Organization Org
        {
            get { return clientLicenseActivationControl1.Org; }
            set { clientLicenseActivationControl1.Org = value; }
        }

        /// <summary>
        /// Only the skip handler sets this. It stays false after a success, and both outcomes give
        /// DialogResult true.
        /// </summary>
        public bool Skipping { get; set; }

        private void ClientLicenseActivationControl1_OnSkip()
        {    
            Skipping       = true;
            DialogResult   = true;
        }

        private void ClientLicenseActivationControl1_OnSuccess()
        {
            DialogResult = true;
        }

        private void FormClientLicenseActivation_Load(object sender, EventArgs e)
        {
            // Subscribing on Loaded pairs with the removal on Unloaded.
            clientLicenseActivationControl1.OnSuccess += ClientLicenseActivationControl1_OnSuccess;
            clientLicenseActivationControl1.OnSkip    += ClientLicenseActivationControl1_OnSkip;
        }
    }
}
