/*
 * Shows the offline-activation view. On load it fills in the title, the current license key, and a
 * hash built from that key and the machine name, which the user can copy together to the
 * clipboard. The user then enters an activation code, which goes to the current server; on success
 * the parent registration control restarts the client. Button handlers are attached in Loaded and
 * removed in Unloaded, so each load/unload pair leaves one subscription per button.
 * LicenseRegistrationControl must be assigned before any button is used.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Licensing;
using Selmerel.Localization;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;
using Color = System.Windows.Media.Color;

namespace Selmerel.LicensingUI
{
    /// <summary>
    /// Interaction logic for LicenseActivateOfflineWPF.xaml
    /// </summary>
    public partial class LicenseActivateOfflineWPF : UserControl
    {
        public LicenseActivateOfflineWPF()
        {
            InitializeComponent();
            // Subscribing per load rather than here lets OnUnloaded remove the handlers, so a
            // control that is loaded again does not fire a handler twice.
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            buttonCopy.Click -= buttonCopy_Click;
            buttonBack.Click -= buttonBack_Click;
            buttonActivateOffline.Click -= buttonActivateOffline_Click;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            buttonCopy.Content = new SelmerelDynamicImage
            {
                Source = IconManager.GetImage(Selmerel.Localization.Localizable.Images.Copy16By16)
            };
            buttonCopy.Click += buttonCopy_Click;
            buttonBack.Click += buttonBack_Click;

            buttonActivateOffline.Click += buttonActivateOffline_Click;
            RefreshValues();
        }

        /// <summary>
        /// Parent view that hosts this control; the back and activate paths call it without a null
        /// check, so the host must set it first.
        /// </summary>
        public LicenseRegistrationControlWPF LicenseRegistrationControl { get; set; }
                
        private void RefreshValues()
        {
            if (JaldaLinContext.ProductType == ProductType.ClientFull)
            {
                labelTItle.Content = Localizable.Strings.ActivateLicense;
            }
            else
            {
                labelTItle.Content = Localizable.Strings.ActivateServerLicense;   
            }

            var lm = JaldaLinContext.Client.LicenseManager;

            var licenseInfo = lm.CurrentLicensingInfo;

            
            // The hash combines the key with this machine's name and is shown next to the key so
            // that buttonCopy_Click can copy both.
            var hash = new LicenseKeyActivation().GenerateHashCode(licenseInfo.LicenseKey, lm.CurrentLicensingInfo.MachineName);
            textBoxKey.Text = licenseInfo.LicenseKey;
            textBoxHash.Text = hash;
        }

        private async void buttonActivateOffline_Click(object sender, EventArgs e)
        {
            // async void is required by the event signature; exceptions from the server call are
            // caught inside ActivateLicense.
            await ActivateLicense(textBoxCode.Text);
        }

        private async Task ActivateLicense(string key)
        {
            // The original caption is kept so that finally can restore it whatever the outcome.
            var txt = buttonActivateOffline.Content;
            buttonActivateOffline.IsEnabled = false;
            buttonActivateOffline.Content = Localizable.Strings.Activating;

            try
            {
                // With no current server the method returns here; finally still restores the
                // button, but the ShowInfo call after the try is skipped.
                if (JaldaLinContext.Client.Servers.Current is not { } server) return;

                var licenseModel = new LicenseKeyActivateModel()
                {
                    Key = key,
                    RestartTenant = true
                };

                var isActivated = await    server.ActivateLicenseAsync(licenseModel);
                
                if (isActivated)
                {
                    InfoBoxWPF.ShowMessage(this, Localizable.Strings.ActivatingSuccess);

                    LicenseRegistrationControl.ShowMessageAndRestartClient();
                }
                else
                {
                    InfoBoxWPF.ShowError(Localizable.Strings.ActivatingOfflineError);
                }
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
            finally
            {
                buttonActivateOffline.Content = txt;
                buttonActivateOffline.IsEnabled = true;
            }

            // Reached after success, a false result or a caught exception, so the info view is
            // shown even after ShowMessageAndRestartClient.
            LicenseRegistrationControl.ShowInfo();
        }

        private void buttonCopy_Click(object sender, EventArgs e)
        {
            // The localized labels are joined directly to the values, so any spacing or line
            // breaks come only from those label strings.
            var clipboard = Localizable.Strings.Key + textBoxKey.Text
                            + Localizable.Strings.Hash + textBoxHash.Text;
            Clipboard.SetText(clipboard);
        }

        private void buttonBack_Click(object sender, EventArgs e)
        {
            LicenseRegistrationControl.ShowInfo();
        }
    }
}
