/*
 * Registers a product key entered offline together with a name and organization, then activates it
 * on the current server. The click handler validates the three text boxes, then checks locally
 * through PackageHelper that the key is allowed for this product and product type. It then calls
 * SetLicenseKey, ActivateLicenseAsync and UpdateLicense in that order, stopping at the first one
 * that fails. A fully valid license triggers the host's restart message and client shutdown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.LicensingUI.Registration;
using static Selmerel.Localization.Localizable;
using Selmerel.Packaging;
using Selmerel.WindowsControls;

namespace Selmerel.LicensingUI
{
    /// <summary>
    /// Interaction logic for LicenseRegisterOfflineControl.xaml
    /// </summary>
    public partial class LicenseRegisterOfflineControlWPF : BaseUserControlWPF
    {
        public LicenseRegisterOfflineControlWPF()
        {
            InitializeComponent();
            // These labels come from LicenseStringConstants, which builds them from the
            // application name.
            this.labelActivate.Text = LicenseStringConstants.LabelActivateText;
            this.labelActivateDescription.Text = LicenseStringConstants.LabelActivateDescriptionText;
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            buttonActivateKey.Click -= buttonActivateKey_Click;
            buttonBackKey.Click -= buttonBack_Click;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            buttonActivateKey.Click += buttonActivateKey_Click;
            buttonBackKey.Click += buttonBack_Click;
        }

        #region Properties
        public LicenseRegistrationControlWPF LicenseRegistrationControl { get; set; }
        #endregion

        #region Click Events
        private async void buttonActivateKey_Click(object sender, EventArgs e)
        {
            // The checks run in field order: key, then name, then organization. Only the first
            // empty field is reported, and IsNullOrEmpty accepts text that is only whitespace.
            if (string.IsNullOrEmpty(textKey.Text))
            {
                InfoBoxWPF.ShowError(Strings.UnlockKeyRequirement);
                return;
            }

            if (string.IsNullOrEmpty(textBoxKeyName.Text))
            {
                InfoBoxWPF.ShowError(Strings.UnlockNameRequirement);
                return;
            }

            if (string.IsNullOrEmpty(textBoxKeyOrganization.Text))
            {
                InfoBoxWPF.ShowError(Strings.UnlockOrganizationRequirement);
                return;
            }

            // The caption is saved before the button is disabled so it can be put back.
            var txt = buttonActivateKey.Content;
            buttonActivateKey.IsEnabled = false;
            buttonActivateKey.Content = Strings.Unlocking;
            var server = JaldaLinContext.Client.Servers.Current;
            // With no server the button is restored by hand, because the try/finally that normally
            // does this has not started yet.
            if (server is null)
            {
                buttonActivateKey.Content = txt;
                buttonActivateKey.IsEnabled = true;
                return;
            }

            try
            {
                // This is a local check made before any server call. An exception from it is
                // treated as a malformed key and reported as InvalidKey, not shown in detail.
                if (!PackageHelper.IsLicenseAllowed(JaldaLinContext.Client.LicenseManager, textKey.Text, JaldaLinContext.Product, JaldaLinContext.ProductType))
                {
                    InfoBoxWPF.ShowError(Strings.InvalidLicenseOnProductError);
                    LicenseRegistrationControl.ShowInfo();
                    return;
                }
            }
            catch
            {
                InfoBoxWPF.ShowError(Strings.InvalidKey);
                LicenseRegistrationControl.ShowInfo();
                return;
            }

            try
            {
                var model = new LicenseKeyRegistrationModel
                {
                    Key = textKey.Text,
                    Organization = textBoxKeyOrganization.Text,
                    User = textBoxKeyName.Text,
                    RestartTenant = false
                };

                // Activation uses a separate model. Both models pass RestartTenant false, unlike
                // the online activation screen.
                var activateModel = new LicenseKeyActivateModel
                {
                    Key = "",
                    RestartTenant = false
                };

                // Example of the chain: if SetLicenseKey is true, ActivateLicenseAsync is true and
                // UpdateLicense(true).IsValid is false, the user sees the message from the
                // returned status instead of a fixed string. A false result at an earlier step
                // shows InvalidLicenseError or ActivatingError.
                if (server.SetLicenseKey(model))
                {
                    if (await server.ActivateLicenseAsync(activateModel))
                    {
                        var licenseStatus = server.UpdateLicense(true);
                        if (licenseStatus.IsValid)
                        {
                            InfoBoxWPF.ShowMessage(this, Strings.ActivatingSuccess);
                            LicenseRegistrationControl.ShowMessageAndRestartClient();
                        }
                        else
                        {
                            InfoBoxWPF.ShowError(licenseStatus.Message);
                        }
                    }
                    else
                    {
                        InfoBoxWPF.ShowError(Strings.ActivatingError);
                    }
                }
                else
                {
                    InfoBoxWPF.ShowError(Strings.InvalidLicenseError);
                }
            }
            catch (Exception ex)
            {
                // When registration or activation throws, the server is asked to restart before
                // the error is shown.
                server.ServerRestart();
                InfoBoxWPF.ShowError(ex);
            }
            finally
            {
                buttonActivateKey.Content = txt;
                buttonActivateKey.IsEnabled = true;
            }

            // This point is reached after success, after a failure result or after a caught
            // exception, and returns to the info screen.
            LicenseRegistrationControl.ShowInfo();
        }

        private void buttonBack_Click(object sender, EventArgs e)
        {
            LicenseRegistrationControl.ShowInfo();
        }

        private void LicenseRegisterOfflineControl_Load(object sender, EventArgs e)
        {
            this.labelActivate.Text =
                string.Format(Strings.UnlockP0, JaldaLinContext.Product.GetDescription());
            this.labelActivateDescription.Text = string.Format(Strings.UnlockDescP0, JaldaLinContext.Product.GetDescription());
        }
        #endregion

    }
}
