/*
 * Registers a serial key online through the current server, from one screen in the registration
 * host. The constructor sets its labels from LicenseStringConstants, and Loaded and Unloaded pair
 * the button subscriptions. The activate click sends only the key, with no name or organization,
 * and returns to the host's info screen on success.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.LicensingUI.Registration;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.LicensingUI
{
    /// <summary>
    /// Interaction logic for LicenseRegisterOnlineControl.xaml
    /// </summary>
    public partial class LicenseRegisterOnlineControlWPF : UserControl
    {
        public LicenseRegisterOnlineControlWPF()
        {
            InitializeComponent();
            this.lableUnlockOnline.Content = LicenseStringConstants.LableUnlockOnlineText;
            this.onlineRegusingAcc.Text = LicenseStringConstants.OnlineRegisterUsingAccountText;
            Loaded += OnLoaded;
            Unloaded += UnLoaded;

        }
        private void UnLoaded(object sender, RoutedEventArgs e)
        {
            buttonActivateOnline.Click -= buttonActivateOnline_Click;
            buttonBackKey.Click -= buttonBack_Click;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            buttonActivateOnline.Click += buttonActivateOnline_Click;
            buttonBackKey.Click += buttonBack_Click;
        }

        #region Properties

        public LicenseRegistrationControlWPF LicenseRegistrationControl { get; set; }
        #endregion

        #region Click Events

        private void buttonActivateOnline_Click(object sender, EventArgs e)
        {
            // The caption is saved for the finally block, which restores it and re-enables the
            // button on every path through the try.
            var originalTagCache = buttonActivateOnline.Content;
            buttonActivateOnline.IsEnabled = false;
            buttonActivateOnline.Content = Strings.Activating;
            var licenseManager = JaldaLinContext.Client.LicenseManager;
            try
            {
                var serverProxy = JaldaLinContext.Client.Servers.Current;
                // With no current server nothing is sent and no message appears, so the screen
                // stays as it was.
                if (serverProxy != null)
                {
                    if (serverProxy.RegisterOnline(new LicenseKeyRegistrationModel
                    {
                        Key = textBoxSerialKey.Text
                    }))
                    {
                        // Only success moves away from this screen. A false result shows
                        // InvalidLicenseError and leaves the entered key in place.
                        LicenseRegistrationControl.ShowInfo();
                    }
                    else
                    {
                        InfoBoxWPF.ShowError(Strings.InvalidLicenseError);
                    }
                }
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
            finally
            {
                buttonActivateOnline.Content = originalTagCache;
                buttonActivateOnline.IsEnabled = true;
            }
        }

        private void buttonBack_Click(object sender, EventArgs e)
        {
            LicenseRegistrationControl.ShowInfo();
        }
        #endregion
    }
}
