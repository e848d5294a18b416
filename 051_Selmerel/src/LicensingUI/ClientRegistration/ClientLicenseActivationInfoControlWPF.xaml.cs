/*
 * Shows the current server name, the serial number and, when an organization is given, its name.
 * It then offers actions that depend on the activation state: online or offline activation for an
 * unactivated client, and deactivation for an activated one. Every button only asks the owning
 * ActivationControl to switch views or raise its events, so no license state changes here. Org,
 * ShowDisconnect and ActivationControl are read by the load handler, so they must be set before
 * the control loads.
 */
using System;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Licensing;
using Selmerel.Localization;

namespace Selmerel.LicensingUI.ClientRegistration
{
    public partial class ClientLicenseActivationInfoControlWPF : BaseUserControlWPF
    {
        public ClientLicenseActivationInfoControlWPF()
        {
            InitializeComponent();
            Loaded += ClientLicenseActivationInfoControl_Load;
            Unloaded += ClientLicenseActivationInfoControlWPF_Unloaded;
        }

        public ClientLicenseActivationControlWPF ActivationControl { get; set; }

        public bool ShowDisconnect { get; set; }

        public Organization Org { get; set; }

        /// <summary>
        /// The list of handlers here and in UnsubscribeEvents must match. Any handler left out of
        /// the unsubscribe list stays attached and fires again after a reload.
        /// </summary>
        private void SubscribeEvents()
        {
            buttonActivateOffline.Click += buttonActivateOffline_Click;
            buttonActivateOnline.Click += buttonActivateOnline_Click;
            buttonDeactivate.Click += buttonDeactivate_Click;
            buttonDisconnect.Click += buttonDisconnect_Click;
            buttonClose.Click      += buttonClose_Click;
        }
        
        private void UnsubscribeEvents()
        {
            buttonActivateOffline.Click -= buttonActivateOffline_Click;
            buttonActivateOnline.Click  -= buttonActivateOnline_Click;
            buttonDeactivate.Click      -= buttonDeactivate_Click;
            buttonDisconnect.Click      -= buttonDisconnect_Click;
            buttonClose.Click           -= buttonClose_Click;
        }

        private void ClientLicenseActivationInfoControlWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            UnsubscribeEvents();
        }
        
        private void ClientLicenseActivationInfoControl_Load(object sender, EventArgs e)
        {
            SubscribeEvents();

            // Server and serial number are read once per load. A change only shows after the
            // owner's ShowInfo builds a new instance.
            labelServerName.Content = JaldaLinContext.Client.Servers.Current.Name;
            labelLicenseValue.Content = JaldaLinContext.Client.LicenseManager.SerialNumber;
            
            // With an organization set, only its name row becomes visible. The clients row is
            // collapsed in both branches, though its text is still filled in, for example "3 / 10"
            // for 3 used of 10 allowed clients.
            if (Org != null)
            {
                labelOrg.Visibility = Visibility.Visible;
                labelClients.Visibility = Visibility.Collapsed;
                labelOrgValue.Visibility = Visibility.Visible;
                labelClientsValue.Visibility = Visibility.Collapsed;
                labelOrgValue.Content = Org.OrganizationName;
                labelClientsValue.Content = Org.UsedClients + " / " + Org.MaxClients;
            }
            else
            {
                labelOrg.Visibility = Visibility.Collapsed;
                labelClients.Visibility = Visibility.Collapsed;
                labelOrgValue.Visibility = Visibility.Collapsed;
                labelClientsValue.Visibility = Visibility.Collapsed;
            }
            
            // Activation state decides which of the two complementary button sets is shown. It is
            // not watched for changes after load.
            if (JaldaLinContext.Client.LicenseManager.IsClientActivated)
            {
                SetupActivated();
            }
            else
            {
                SetupUnactivated();
            }

            // Exactly one exit button is visible. Disconnect routes to the owner's Skip and raises
            // OnSkip, while Close routes to Success and raises OnSuccess.
            buttonDisconnect.Visibility = ShowDisconnect ? Visibility.Visible : Visibility.Collapsed;
            buttonClose.Visibility = ShowDisconnect ? Visibility.Collapsed : Visibility.Visible;
        }

        private void buttonActivateOffline_Click(object sender, EventArgs e)
        {
            ActivationControl.ShowActivateOffline();
        }

        private void buttonActivateOnline_Click(object sender, EventArgs e)
        {
            ActivationControl.ShowActivateOnline();
        }

        /// <summary>
        /// For an activated client, only deactivation is offered.
        /// </summary>
        private void SetupActivated()
        {
            labelDescription.Text = Localizable.Strings.LicenseActivatedClient;
            buttonDeactivate.Visibility = Visibility.Visible;
            buttonActivateOffline.Visibility = Visibility.Collapsed;
            buttonActivateOnline.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// For an unactivated client, both activation paths are offered and deactivation is hidden.
        /// </summary>
        private void SetupUnactivated()
        {
            labelDescription.Text = Localizable.Strings.LicenseUnactivatedClient;
            buttonDeactivate.Visibility = Visibility.Collapsed;
            buttonActivateOffline.Visibility = Visibility.Visible;
            buttonActivateOnline.Visibility = Visibility.Visible;
        }

        private void buttonDeactivate_Click(object sender, EventArgs e)
        {
            ActivationControl.ShowDeactivate();
        }

        /// <summary>
        /// Disconnect is visible only when the owner's ShowSkip was true at creation.
        /// </summary>
        private void buttonDisconnect_Click(object sender, EventArgs e)
        {
            ActivationControl.Skip();
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            ActivationControl.Success();
        }
    }
}
