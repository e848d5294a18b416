/*
 * Activates the license already registered on the current server, from one screen inside the
 * registration host. Loaded attaches the button handlers and sets the title by product type. The
 * activate click disables the button, calls the server asynchronously, reports the result and
 * restores the button in finally. On success the host shows a message and shuts the client down;
 * after that, and also after failures, the host's info screen is shown again.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.LicensingUI.Registration
{
    /// <summary>
    /// Interaction logic for LicenseActivateKeyOnlineControl.xaml
    /// </summary>
    public partial class LicenseActivateKeyOnlineControlWPF : UserControl
    {
        #region Constructor
        public LicenseActivateKeyOnlineControlWPF()
        {
            InitializeComponent();
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            buttonBack.Click -= buttonBack_Click;
            buttonActivateOnline.Click -= buttonActivateOnline_Click;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            buttonBack.Click += buttonBack_Click;
            buttonActivateOnline.Click += buttonActivateOnline_Click;
            RefreshValues();
        }

        #endregion

        #region Properties
        public LicenseRegistrationControlWPF LicenseRegistrationControl { get; set; }

        #endregion

        #region Methods
        private void RefreshValues()
        {
            // Full products get the plain activate title, and every other product type gets the
            // server wording.
            if (JaldaLinContext.ProductType == ProductType.Full)
            {
                labelTitle.Content = Strings.ActivateLicense;
            }
            else
            {
                labelTitle.Content = Strings.ActivateServerLicense;
            }
        }

        #endregion

        #region Click Events

        private async void buttonActivateOnline_Click(object sender, EventArgs e)
        {
            await ActivateLicense();
        }

        private async Task ActivateLicense()
        {
            // The original caption is saved so the finally block can restore it whatever path the
            // activation takes.
            var txt = buttonActivateOnline.Content;
            buttonActivateOnline.IsEnabled = false;
            buttonActivateOnline.Content = Strings.Activating;
            try
            {
                var server = JaldaLinContext.Client.Servers.Current;
                // With no current server the method returns inside try. Finally still restores the
                // button, but the closing ShowInfo call is skipped and this screen stays.
                if (server is null)
                {
                    return;
                }

                // RestartTenant is true here, unlike the offline registration flow, which passes
                // false.
                var model = new LicenseKeyActivateModel
                {
                    Key = "",
                    RestartTenant = true
                };

                if (await server.ActivateLicenseAsync(model))
                {
                    InfoBoxWPF.ShowMessage(this, Strings.ActivatingSuccess);
                    LicenseRegistrationControl.ShowMessageAndRestartClient();
                }
                else
                {
                    InfoBoxWPF.ShowError(Strings.ActivatingError);
                }
            }
            catch (Exception ex)
            {
                // Any exception from the server call is shown to the user instead of escaping the
                // async void click handler.
                InfoBoxWPF.ShowError(ex);
            }
            finally
            {
                buttonActivateOnline.Content = txt;
                buttonActivateOnline.IsEnabled = true;
            }
            LicenseRegistrationControl.ShowInfo();
        }

        private void buttonBack_Click(object sender, EventArgs e)
        {
            LicenseRegistrationControl.ShowInfo();
        }
        #endregion
    }
}
