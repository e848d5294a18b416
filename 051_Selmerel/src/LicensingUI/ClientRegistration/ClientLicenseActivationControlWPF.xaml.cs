/*
 * Hosts the client license screens in one panel and switches between the info, online activation,
 * offline activation and deactivation views. It does this by replacing the panel's only child.
 * Each view gets a back reference to this control and calls ShowInfo, Success, Skip or
 * RestartClient on it to move between views or report results. ShowSkip, AllowRestartAfterChange
 * and Org are copied into a view when it is created, so later changes only affect views shown
 * afterwards.
 */
using System;
using System.Windows;
using Application = System.Windows.Application;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Licensing;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.LicensingUI.ClientRegistration
{
    public partial class ClientLicenseActivationControlWPF : BaseUserControlWPF
    {
        public ClientLicenseActivationControlWPF()
        {
            InitializeComponent();
            Loaded += ClientLicenseActivationControl_Load;
        }

        public bool ShowSkip { get; set; }
        public bool AllowRestartAfterChange { get; set; }
        public Organization Org { get; set; }

        public event Action OnSuccess;
        public event Action OnSkip;

        private void ClientLicenseActivationControl_Load(object sender, EventArgs e)
        {
            // The banner is replaced only when the whitelabel settings supply an image. Otherwise
            // the image set in the XAML stays.
            if (WhitelabelContext.Instance.Settings.LicenseBannerImage != null)
                pictureBox1.Source = WhitelabelContext.Instance.Settings.LicenseBannerImage;

            ShowInfo();
        }

        /// <summary>
        /// Clearing first keeps at most one view in the panel. The removed view then unloads and
        /// detaches its button handlers. Setting width and height to NaN means auto size in WPF, so
        /// together with Stretch the view fills the panel.
        /// </summary>
        public void SetMainControl(UserControl control)
        {
            this.panelMain.Children.Clear();
            this.panelMain.Children.Add(control);

            control.HorizontalAlignment = HorizontalAlignment.Stretch;
            control.VerticalAlignment = VerticalAlignment.Stretch;
            control.Height = double.NaN;
            control.Width = double.NaN;
        }

        public void ShowInfo()
        {
            // With ShowSkip true, the info view shows Disconnect, which calls Skip, in place of
            // Close, which calls Success.
            var control = new ClientLicenseActivationInfoControlWPF
            {
                ActivationControl = this,
                ShowDisconnect = ShowSkip,
                Org = Org
            };
            SetMainControl(control);
        }

        public void ShowActivateOnline()
        {
            var control = new ClientLicenseActivateOnlineControlWPF
            {
                ActivationControl = this,
                AllowRestartAfterChange = AllowRestartAfterChange
            };
            SetMainControl(control);
        }

        /// <summary>
        /// Shows a restart message to the user, then asks WPF to shut down the whole application.
        /// </summary>
        public void RestartClient()
        {
            InfoBoxWPF.Show(Localizable.Strings.RestartClientPlease2);
            Application.Current.Shutdown();
        }

        public void ShowActivateOffline()
        {
            var control = new ClientLicenseActivateOfflineControlWPF() { ActivationControl = this };
            SetMainControl(control);
        }

        public void ShowDeactivate()
        {
            ClientLicenseDeactivationControlWPF control = new ClientLicenseDeactivationControlWPF() { ActivationControl = this };

            SetMainControl(control);
        }

        /// <summary>
        /// The null-conditional call lets Success run even when no one has subscribed.
        /// </summary>
        public void Success()
        {
            OnSuccess?.Invoke();
        }

        public void Skip()
        {
            OnSkip.Invoke();
        }
    }
}
