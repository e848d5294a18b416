/*
 * Edits the proxy and logging settings of a RemoteFileProtocolDetails, and is the panel shown for
 * Http connections. Assigning Details runs RefreshView, which sets Suspended and copies the proxy
 * flag, login, password, port, address, proxy type and log level into the controls. It then
 * enables or disables the proxy panel. Each control's handler writes the user's change straight
 * back into Details unless Suspended is set, and toggling the proxy checkbox also updates the
 * panel's enabled state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.BaseControls
{
    /// <summary>
    /// Interaction logic for FtpProtocolDetailsControlBaseWPF.xaml
    /// </summary>
    public partial class FtpProtocolDetailsControlBaseWPF : FtpProtocolDetailsBaseWPF
    {
        public FtpProtocolDetailsControlBaseWPF()
        {
            InitializeComponent();

            // Combos are filled before the handlers are attached, so filling does not touch
            // Details, which is not yet assigned.
            FillComboBoxes();
            AssignEventHandler();
        }

        /// <summary>
        /// Only forwards to the base property, whose setter runs this class's RefreshView.
        /// </summary>
        public override RemoteFileProtocolDetails Details
        {
            get { return base.Details; }
            set { base.Details = value; }
        }

        private void FillComboBoxes()
        {
            comboBoxProxyType.FillComboWithType(typeof(ProxyType));

            comboBoxLogLevel.FillComboWithType(typeof(LoggingLevel));
        }

        private void AssignEventHandler()
        {
            textBoxProxyUrl.TextChanged += textBoxProxyUrl_TextChanged;
            textBoxProxyLogin.TextChanged += textBoxProxyLogin_TextChanged;
            textBoxProxyPassword.PasswordChanged += textBoxProxyPassword_TextChanged;
            textBoxProxyPort.TextChanged += textBoxProxyPort_TextChanged;

            comboBoxProxyType.SelectionChanged += ComboBoxProxyType_SelectionChanged;
            comboBoxLogLevel.SelectionChanged += ComboBoxLogLevel_SelectionChanged;

            checkBoxUseProxy.Click += CheckBoxUseProxy_Click;
        }

        /// <summary>
        /// Click is raised by user clicks and not by RefreshView setting IsChecked, so the
        /// Suspended check is a second guard.
        /// </summary>
        private void CheckBoxUseProxy_Click(object sender, RoutedEventArgs e)
        {
            if(Suspended) return;

            // An indeterminate (null) check state counts as false.
            Details.UseProxy = checkBoxUseProxy.IsChecked.GetValueOrDefault();
            RefreshControlVisibility();
        }

        private void ComboBoxLogLevel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(Suspended) return;
            var value = comboBoxLogLevel.GetEnumFromCombo(typeof(LoggingLevel));

            // A null result leaves the stored log level unchanged.
            if(value != null)
                Details.LogLevel = (LoggingLevel)value;
        }

        private void ComboBoxProxyType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(Suspended) return;
            var value = comboBoxProxyType.GetEnumFromCombo(typeof(ProxyType));

            if(value != null)
                Details.ProxyType = (ProxyType)value;
        }

        protected override void RefreshView()
        {
            try
            {
                // Suspended stops the handlers from writing these assignments back into Details.
                Suspended = true;

                checkBoxUseProxy.IsChecked = Details.UseProxy;

                textBoxProxyLogin.Text = Details.ProxyLoginName.Value;
                textBoxProxyPassword.Password = Details.ProxyPassword.Value;
                textBoxProxyPort.Text = Details.ProxyPort.ToString();
                textBoxProxyUrl.Text = Details.ProxyAddress;

                comboBoxProxyType.SetComboValue(typeof(ProxyType), Details.ProxyType);

                comboBoxLogLevel.SetComboValue(typeof(LoggingLevel), Details.LogLevel);

                // Run last so the panel's enabled state follows the checkbox value just set.
                RefreshControlVisibility();
            }
            finally
            {
                Suspended = false;
            }
        }

        /// <summary>
        /// The proxy fields are editable only while checkBoxUseProxy is checked; RefreshView and
        /// the checkbox click both call this virtual method.
        /// </summary>
        protected virtual void RefreshControlVisibility()
        {
            panelProxy.IsEnabled = checkBoxUseProxy.IsChecked.GetValueOrDefault();
        }

        protected override void LocalizeStrings()
        {
            // Base strings are localized first, then this panel's headers and labels.
            base.LocalizeStrings();

            groupBoxProxy.Header = Localizable.Controls.FtpProtocolDetailsControlBase_groupBoxProxy_Text;
            checkBoxUseProxy.Content = Localizable.Controls.FtpProtocolDetailsControlBase_checkBoxUseProxy_Text;
            label2.Content = Localizable.Controls.FtpProtocolDetailsControlBase_label2_Text;
            label4.Content = Localizable.Controls.FtpProtocolDetailsControlBase_label4_Text;
            label3.Content = Localizable.Controls.FtpProtocolDetailsControlBase_label3_Text;
            label5.Content = Localizable.Controls.FtpProtocolDetailsControlBase_label5_Text;
            label6.Content = Localizable.Controls.FtpProtocolDetailsControlBase_label6_Text;
            groupBox1.Header = Localizable.Controls.FtpProtocolDetailsControlBase_groupBox1_Text;
            label1.Content = Localizable.Controls.FtpProtocolDetailsControlBase_label1_Text;
            label7.Content = Localizable.Controls.FtpProtocolDetailsControlBase_label7_Text;
        }


        private void textBoxProxyUrl_TextChanged(object sender, EventArgs e)
        {
            if(Suspended) return;
            Details.ProxyAddress = textBoxProxyUrl.Text;
        }

        private void textBoxProxyPort_TextChanged(object sender, EventArgs e)
        {
            if(Suspended) return;
            // Unlike the connection port, unparsable or empty text stores 0 instead of keeping the
            // old value: "80x" gives 0, while "8080" gives 8080.
            Details.ProxyPort = int.TryParse(textBoxProxyPort.Text, out var proxyPort) ? proxyPort : 0;
        }

        private void textBoxProxyPassword_TextChanged(object sender, EventArgs e)
        {
            if(Suspended) return;
            Details.ProxyPassword.Value = textBoxProxyPassword.Password;
        }

        private void textBoxProxyLogin_TextChanged(object sender, EventArgs e)
        {
            if(Suspended) return;
            Details.ProxyLoginName.Value = textBoxProxyLogin.Text;
        }
    }
}
