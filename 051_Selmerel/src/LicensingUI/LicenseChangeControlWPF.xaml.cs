/*
 * Provides the change-license view, where the user enters a new key, name and organization. A
 * click first checks that all three fields are non-empty. It then asks PackageHelper whether the
 * key is allowed for the current product and product type. Only then does it register the key on
 * the current server, activate it and re-read the license. A valid result hands over to the parent
 * registration control to restart the client; failures after validation show an error and return
 * to the parent's info view. The key box trims whitespace as the user types.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Selmerel.Core;
using Selmerel.Licensing;
using Selmerel.Localization;
using Selmerel.Packaging;
using Selmerel.WindowsControls;
using Color = System.Drawing.Color;

namespace Selmerel.LicensingUI
{
    /// <summary>
    /// Interaction logic for LicenseChangeControlWPF.xaml
    /// </summary>
    public partial class LicenseChangeControlWPF : UserControl
    {
        public LicenseChangeControlWPF()
        {
            InitializeComponent();
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
            // Set once at construction: ClientFull gets the client wording, and every other
            // product type gets the server wording.
            if (JaldaLinContext.ProductType == ProductType.ClientFull)
            {
                labelTitle.Content = Localizable.Strings.ChangeLicense;
            }
            else
            {
                labelTitle.Content = Localizable.Strings.ChangeServerLicense;
            }
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            buttonBackKey.Click -= buttonBack_Click;
            buttonActivateKey.Click -= buttonActivateKey_Click;

            textKey.TextChanged -= textKey_TextChanged;
        }


        /// <summary>
        /// Setting Text raises TextChanged again, but the second pass finds the text already
        /// trimmed and changes nothing, so the recursion stops there.
        /// </summary>
        private void textKey_TextChanged(object sender, TextChangedEventArgs e)
        {
            var pos = textKey.CaretIndex;
            var newText = textKey.Text.Trim();

            if (textKey.Text != newText)
            {
                textKey.Text = newText;
                // Clamped because trimming can shorten the text; for example, "ABC " with the
                // caret at 4 becomes "ABC" with the caret at min(4, 3) = 3.
                textKey.CaretIndex = Math.Min(pos, newText.Length);
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            buttonBackKey.Click += buttonBack_Click;
            buttonActivateKey.Click += buttonActivateKey_Click;

            textKey.TextChanged += textKey_TextChanged;
        }

        public LicenseRegistrationControlWPF LicenseRegistrationControl { get; set; }


        /// <summary>
        /// The field checks run before the button is disabled, so an empty field only shows its
        /// error and leaves the button and view unchanged.
        /// </summary>
        private async void buttonActivateKey_Click(object sender, EventArgs e)
        {
            //validate requirement: -> Key, name and organization must be supplied
            //server validates these and throw error resulting to unexpected error message. issue: #13457
            if (string.IsNullOrEmpty(textKey.Text))
            {
                InfoBoxWPF.ShowError(Localizable.Strings.UnlockKeyRequirement);
                return;
            }
            if (string.IsNullOrEmpty(textBoxKeyName.Text))
            {
                InfoBoxWPF.ShowError(Localizable.Strings.UnlockNameRequirement);
                return;
            }
            if (string.IsNullOrEmpty(textBoxKeyOrganization.Text))
            {
                InfoBoxWPF.ShowError(Localizable.Strings.UnlockOrganizationRequirement);
                return;
            }

            var txt = buttonActivateKey.Content;
            buttonActivateKey.IsEnabled = false;
            buttonActivateKey.Content = Localizable.Strings.ChangingLicense;

            // This check sits outside the try/finally blocks, so the button has to be restored by
            // hand before returning.
            if (JaldaLinContext.Client.Servers.Current is not { } server)
            {
                buttonActivateKey.Content = txt;
                buttonActivateKey.IsEnabled = true;
                return;
            }

            try
            {
                //Need this condition to validate instances where the license key is not allowed in a current product license. 
                if (!PackageHelper.IsLicenseAllowed(JaldaLinContext.Client.LicenseManager, textKey.Text, JaldaLinContext.Product, JaldaLinContext.ProductType))
                {
                    InfoBoxWPF.ShowError(Localizable.Strings.InvalidLicenseOnProductError);
                    buttonActivateKey.Content = txt;
                    buttonActivateKey.IsEnabled = true;
                    LicenseRegistrationControl.ShowInfo();
                    return;
                }
            }
            catch
            {
                InfoBoxWPF.ShowError(Localizable.Strings.InvalidKey);
                buttonActivateKey.Content = txt;
                buttonActivateKey.IsEnabled = true;
                LicenseRegistrationControl.ShowInfo();
                return;
            }

            try
            {
                // Only this registration model carries the entered key; the activation request
                // that follows is sent with an empty Key.
                var licenseModel = new LicenseKeyRegistrationModel
                {
                    Key = textKey.Text,
                    Organization = textBoxKeyOrganization.Text,
                    User = textBoxKeyName.Text,
                    RestartTenant = false
                };
                var activateModel = new LicenseKeyActivateModel()
                {
                    Key = "",
                    RestartTenant = false
                };

                // Three stages run in order: SetLicenseKey, ActivateLicenseAsync and
                // UpdateLicense(true). A stage that fails shows its own error, and the later
                // stages are skipped.
                if (server.SetLicenseKey(licenseModel))
                {
                    if (await server.ActivateLicenseAsync(activateModel))
                    {
                        // The returned info decides the outcome through IsValid; when it is
                        // invalid, its Message becomes the error text.
                        var licenseInfo = server.UpdateLicense(true);

                        if (licenseInfo.IsValid)
                        {
                            InfoBoxWPF.ShowMessage(this, Localizable.Strings.ActivatingSuccess);

                            LicenseRegistrationControl.ShowMessageAndRestartClient();
                        }
                        else
                        {
                            InfoBoxWPF.ShowError(licenseInfo.Message);
                        }
                    }
                    else
                    {
                        InfoBoxWPF.ShowError(Localizable.Strings.ActivatingError);
                    }
                }
                else
                {
                    InfoBoxWPF.ShowError(Localizable.Strings.InvalidLicenseError);
                }
            }
            catch (Exception ex)
            {
                // An exception at any stage calls ServerRestart on the server before the error is
                // displayed.
                server.ServerRestart();
                InfoBoxWPF.ShowError(ex);
            }
            finally
            {
                buttonActivateKey.Content = txt;
                buttonActivateKey.IsEnabled = true;
            }
            // Reached after success and after every handled failure in the block above.
            LicenseRegistrationControl.ShowInfo();
        }

        private void buttonBack_Click(object sender, EventArgs e)
        {
            LicenseRegistrationControl.ShowInfo();
        }
    }
}
