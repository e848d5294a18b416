/*
 * Edits the FTPS-specific settings of a protocol details object in WPF controls. The controls
 * write straight into that object, while the shared FTP fields are handled by an embedded base
 * control that receives the same object. RefreshView copies the object's values into the controls
 * with Suspended set, and every change handler returns early while Suspended is true. This stops
 * values set in code from being written back. The combo boxes are filled before any handlers are
 * attached, so filling them does not update the object.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.BaseControls
{
    /// <summary>
    /// Interaction logic for FtpsProtocolDetailsControlWPF.xaml
    /// </summary>
    public partial class FtpsProtocolDetailsControlWPF : FtpProtocolDetailsBaseWPF
    {
        public FtpsProtocolDetailsControlWPF()
        {
            InitializeComponent();
            FillComboBoxes();
            AssignEventHandlers();
        }

        private void FillComboBoxes()
        {
            ControlUtils.FillComboWithType(comboBoxSecurity, typeof(FtpsSecurityType));
            ControlUtils.FillComboWithType(comboBoxSuites, typeof(FtpsAllowedSuites));
        }

        /// <summary>
        /// Returns null when Details holds something other than FtpsProtocolDetails.
        /// </summary>
        private FtpsProtocolDetails ftpsProtocolDetails
        {
            get { return Details as FtpsProtocolDetails; }
        }

        /// <summary>
        /// The getter casts to FtpsProtocolDetails and yields null for other detail types. The
        /// setter hands the same object to the embedded FTP control, so both controls edit one
        /// instance.
        /// </summary>
        public override RemoteFileProtocolDetails Details
        {
            get { return base.Details as FtpsProtocolDetails; }
            set
            {
                base.Details = value;
                ftpProtocolDetailsControlBaseWPF1.Details = value;
            }
        }

        protected override void RefreshView()
        {
            try
            {
                base.RefreshView();
                // Set after the base refresh so that every assignment below is ignored by the
                // change handlers.
                Suspended = true;
                ControlUtils.SetComboValue(comboBoxSecurity, typeof(FtpsSecurityType), ftpsProtocolDetails.SecurityType);
                ControlUtils.SetComboValue(comboBoxSuites, typeof(FtpsAllowedSuites), ftpsProtocolDetails.AllowedSuites);

                checkBoxSSL.IsChecked = ftpsProtocolDetails.AllowSsl3;
                checkBoxTls.IsChecked = ftpsProtocolDetails.AllowTls1;
                checkBoxClearCommandChannel.IsChecked = ftpsProtocolDetails.ClearCommandChannel;
                filePathCertificate.FilePath = ftpsProtocolDetails.ClientCertificate;
                checkBoxAllowCerts.IsChecked = ftpsProtocolDetails.AcceptIfCertificateNotAuthenticated;
                checkBoxPassiveMode.IsChecked = ftpsProtocolDetails.PassiveMode;
            }
            finally
            {
                // Cleared in finally so the handlers work again even if filling a control throws.
                Suspended = false;
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            groupBox1.Header = Localizable.Controls.FtpsProtocolDetailsControl_groupBox1_Text;
            checkBoxPassiveMode.Content = Localizable.Controls
                .FtpsProtocolDetailsControl_checkBoxPassiveMode_Text;
            checkBoxAllowCerts.Content = Localizable.Controls
                .FtpsProtocolDetailsControl_checkBoxAllowCerts_Text;
            label9.Content = Localizable.Controls.FtpsProtocolDetailsControl_label9_Text;
            checkBoxClearCommandChannel.Content = Localizable.Controls
                .FtpsProtocolDetailsControl_checkBoxClearCommandChannel_Text;
            label8.Content = Localizable.Controls.FtpsProtocolDetailsControl_label8_Text;
            checkBoxSSL.Content = Localizable.Controls.FtpsProtocolDetailsControl_checkBoxSSL_Text;
            checkBoxTls.Content = Localizable.Controls.FtpsProtocolDetailsControl_checkBoxTls_Text;
        }

        private void AssignEventHandlers()
        {
            filePathCertificate.FilePathChanged += filePathCertificate_FilePathChanged;
            comboBoxSecurity.SelectionChanged += ComboBoxSecurity_SelectionChanged;
            comboBoxSuites.SelectionChanged += ComboBoxSuites_SelectionChanged;
            checkBoxAllowCerts.Click += CheckBoxAllowCerts_Click;
            checkBoxTls.Click += CheckBoxTls_Click;
            checkBoxSSL.Click += CheckBoxSSL_Click;
            checkBoxPassiveMode.Click += CheckBoxPassiveMode_Click;
            checkBoxClearCommandChannel.Click += CheckBoxClearCommandChannel_Click;
        }

        /// <summary>
        /// Copies the chosen certificate path into the details unless a refresh is running.
        /// </summary>
        private void filePathCertificate_FilePathChanged(object sender, EventArgs e)
        {
            if (Suspended)
            {
                return;
            }
            ftpsProtocolDetails.ClientCertificate = filePathCertificate.FilePath;
        }

        private void CheckBoxClearCommandChannel_Click(object sender, RoutedEventArgs e)
        {
            if (Suspended)
            {
                return;
            }
            // IsChecked is a nullable bool; the indeterminate state is stored as false.
            ftpsProtocolDetails.ClearCommandChannel = checkBoxClearCommandChannel.IsChecked ?? false;
        }

        private void CheckBoxPassiveMode_Click(object sender, RoutedEventArgs e)
        {
            if (Suspended)
            {
                return;
            }
            ftpsProtocolDetails.PassiveMode = checkBoxPassiveMode.IsChecked ?? false;
        }

        private void CheckBoxSSL_Click(object sender, RoutedEventArgs e)
        {
            if (Suspended)
            {
                return;
            }
            ftpsProtocolDetails.AllowSsl3 = checkBoxSSL.IsChecked ?? false;
        }

        private void CheckBoxTls_Click(object sender, RoutedEventArgs e)
        {
            if (Suspended)
            {
                return;
            }
            ftpsProtocolDetails.AllowTls1 = checkBoxTls.IsChecked ?? false;
        }

        private void CheckBoxAllowCerts_Click(object sender, RoutedEventArgs e)
        {
            if (Suspended)
            {
                return;
            }
            ftpsProtocolDetails.AcceptIfCertificateNotAuthenticated = checkBoxAllowCerts.IsChecked ?? false;
        }

        private void ComboBoxSuites_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Suspended)
            {
                return;
            }
            // A null result, meaning no mapped enum value, leaves AllowedSuites unchanged.
            object value = ControlUtils.GetEnumFromCombo(comboBoxSuites, typeof(FtpsAllowedSuites));
            if (value != null)
            {
                ftpsProtocolDetails.AllowedSuites = (FtpsAllowedSuites)value;
            }
        }

        private void ComboBoxSecurity_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Suspended)
            {
                return;
            }
            // A null result leaves SecurityType unchanged.
            object value = ControlUtils.GetEnumFromCombo(comboBoxSecurity, typeof(FtpsSecurityType));
            if (value != null)
            {
                ftpsProtocolDetails.SecurityType = (FtpsSecurityType)value;
            }
        }
    }
}
