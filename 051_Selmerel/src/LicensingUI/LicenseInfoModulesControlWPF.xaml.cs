/*
 * Shows the list of licensed features as one screen inside the registration host. The constructor
 * fills the description label with the product description, and the back button hands control back
 * to the host's info screen. The host sets LicenseRegistrationControl when it builds this screen
 * in ShowModules.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.LicensingUI
{
    /// <summary>
    /// Interaction logic for LicenseInfoModulesControl.xaml
    /// </summary>
    public partial class LicenseInfoModulesControlWPF : UserControl
    {
        public LicenseInfoModulesControlWPF()
        {
            InitializeComponent();

            this.labelDescription.Text = string.Format(
                Strings.BelowAreTheListOfFeaturesLicensedOnThisVersionOfP0_ToAddAdditionalFeaturesPleaseContactSalesastera_com,
                JaldaLinContext.Product.GetDescription()
            );

            // The click handler is attached on Loaded and removed on Unloaded, so a control that
            // is loaded again keeps a single subscription.
            Loaded += OnLoaded;
            Unloaded += OnUnload;
        }

        private void OnUnload(object sender, RoutedEventArgs e)
        {
            buttonBack.Click -= buttonBack_Click;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            buttonBack.Click += buttonBack_Click;
        }

        #region Properties
        public LicenseRegistrationControlWPF LicenseRegistrationControl { get; set; }

        #endregion

        #region Click Events

        private void buttonBack_Click(object sender, EventArgs e)
        {
            LicenseRegistrationControl.ShowInfo();
        }
        #endregion
    }
}
