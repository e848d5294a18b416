/*
 * A WPF user control that edits the Salesforce connection settings held in a DatabaseInfo.
 * Assigning DbInfo copies its user, password, security token, retrieve-deleted flag and sandbox
 * flag into the fields through RefreshView. After that, each field's change handler writes the
 * edited value straight back into the same DatabaseInfo instance. The _Refreshing flag, raised
 * only while RefreshView runs, stops those handlers from echoing programmatic updates back. The
 * buttons open a connection tester, open an additional-info dialog, or clear the Salesforce cache
 * and reopen a designer connection when the current server reports Running.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.UserInterface;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Interaction logic for SalesforceConnectionWPF.xaml
    /// </summary>
    public partial class SalesforceConnectionWPF : BaseUserControlWPF, Selmerel.UserInterface.IConnectionDbControl
    {
        #region Constructors

        public SalesforceConnectionWPF()
        {
            // ProviderType is set before SetResetCacheVisibility runs, so the visibility check
            // sees Salesforce and the reset-cache button starts visible.
            ProviderType = DataProviderType.Salesforce;
            InitializeComponent();
            SetResetCacheVisibility();
            textBoxUser.TextChanged += textBoxUser_TextChanged;
            textBoxPassword.PasswordChanged += textBoxPassword_TextChanged;
            textBoxSecurityToken.TextChanged += textBoxSecurityToken_TextChanged;
            // Checked and Unchecked share one handler that reads IsChecked, so a toggle in either
            // direction stores the box's current state.
            checkBoxRetrieveDeleted.Checked += checkBoxRetrieveDeleted_CheckedChanged;
            checkBoxRetrieveDeleted.Unchecked += checkBoxRetrieveDeleted_CheckedChanged;
            buttonResetCache.Click += buttonResetCache_Click;
            buttonTestConnection.Click += buttonTestConnection_Click;
            buttonAdditionalCOnnectionInfo.Click += buttonAdditionalCOnnectionInfo_Click;
            checkBoxUseSandbox.Checked += checkBoxUseSandbox_CheckedChanged;
            checkBoxUseSandbox.Unchecked += checkBoxUseSandbox_CheckedChanged;
        }

        #endregion

        /// <summary>
        /// The button is shown only for the Salesforce provider type. It runs only from the
        /// constructor, so a later ProviderType change does not update it.
        /// </summary>
        private void SetResetCacheVisibility()
        {
            buttonResetCache.Visibility = ProviderType == DataProviderType.Salesforce ? Visibility.Visible : Visibility.Collapsed;
        }

        #region Fields

        private DatabaseInfo _DbInfo;
        /// <summary>
        /// While true, the change handlers return early, so filling the fields from DbInfo does not
        /// write the same values back into it.
        /// </summary>
        private bool _Refreshing;

        #endregion

        #region Events/Handlers

        /// <summary>
        /// The tester receives the control's current DbInfo with CheckForDatabase turned off, and
        /// ShowDialog blocks until the tester window closes.
        /// </summary>
        private void buttonTestConnection_Click(object sender, EventArgs e)
        {
            var tester = new DataSourceTesterFormWPF { CheckForDatabase = false, DatabaseInfo = DbInfo };
            tester.ShowDialog();
        }

        private void buttonResetCache_Click(object sender, EventArgs e)
        {
            // The null-conditional chain treats a missing server list, current server or server
            // info as not running, so those cases fall through to the failure message.
            if (JaldaLinContext.Client.Servers?.Current?.GetServerInfo()?.Status == ServerMonitoringStatus.Running)
            {
                // The order matters: ResetCache is set, the static Salesforce cache is cleared, a
                // designer connection is opened with the flag set, then the flag is turned off
                // again.
                DbInfo.ResetCache = true;
                global::Salesforce.Ado.Net.SfConnection.ClearCache();
                DbInfo.CreateAndOpenConnection(HostConnectionUsage.Designer);
                DbInfo.ResetCache = false;
            
                InfoBoxWPF.Show(Messages.CacheResetSuccessfully.Text);           
                return;
            }
            
            InfoBoxWPF.Show(Messages.AConnectionToTheServerCouldNotBeEstablished.Text);
        }

        private void checkBoxRetrieveDeleted_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            // IsChecked is a nullable bool, and .Value assumes the box is never left in the
            // indeterminate state.
            DbInfo.RetrieveDeleted = checkBoxRetrieveDeleted.IsChecked.Value;
        }

        private void checkBoxUseSandbox_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            DbInfo.UseSandbox = checkBoxUseSandbox.IsChecked.Value;
        }

        private void textBoxSecurityToken_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            // The text is written into the Value of the existing SecurityToken object rather than
            // replacing it, so SecurityToken must already be non-null.
            DbInfo.SecurityToken.Value = textBoxSecurityToken.Text;
        }

        private void textBoxPassword_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            DbInfo.Password = textBoxPassword.Password;
        }

        private void textBoxUser_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            DbInfo.User = textBoxUser.Text;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Each assignment below raises its control's change event, which the flag suppresses. The
        /// flag is cleared at the end so later user edits flow into DbInfo. DbInfo and its
        /// SecurityToken must be non-null here.
        /// </summary>
        private void RefreshView()
        {
            _Refreshing = true;
            textBoxUser.Text = DbInfo.User;
            textBoxPassword.Password = DbInfo.Password;
            textBoxSecurityToken.Text = DbInfo.SecurityToken.Value;
            checkBoxRetrieveDeleted.IsChecked = DbInfo.RetrieveDeleted;
            checkBoxUseSandbox.IsChecked = DbInfo.UseSandbox;
            _Refreshing = false;
        }

        /// <summary>
        /// Both raise helpers pass a new, empty DatabaseInfoEventArgs. With no subscribers, the
        /// null-conditional invoke does nothing.
        /// </summary>
        private void RaiseDatabaseSelected()
        {
            DatabaseSelected?.Invoke(new DatabaseInfoEventArgs());
        }

        private void RaiseDatabaseModified()
        {
            DatabaseModified?.Invoke(new DatabaseInfoEventArgs());
        }

        #endregion

        private void buttonAdditionalCOnnectionInfo_Click(object sender, EventArgs e)
        {
            var Dlg = new FormAdditionalInfoWPF {CurrentInstance = DbInfo, WindowStartupLocation = WindowStartupLocation.CenterOwner};
            Dlg.ShowDialog();
        }

        /// <summary>
        /// The base strings are localized first, then the labels, buttons and check boxes get their
        /// captions from the localized control resources.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            label1.Content = Selmerel.Localization.Localizable.Controls.SalesforceConnection_label1_Text;
            label2.Content = Selmerel.Localization.Localizable.Controls.SalesforceConnection_label2_Text;
            label4.Content = Selmerel.Localization.Localizable.Controls.SalesforceConnection_label4_Text;
            buttonTestConnection.Content = Selmerel.Localization.Localizable.Controls.SalesforceConnection_buttonTestConnection_Text;
            buttonResetCache.Content = Selmerel.Localization.Localizable.Controls.SalesforceConnection_buttonResetCache_Text;
            checkBoxRetrieveDeleted.Content = Selmerel.Localization.Localizable.Controls.SalesforceConnection_checkBoxRetrieveDeleted_Text;
            buttonAdditionalCOnnectionInfo.Content = Selmerel.Localization.Localizable.Controls.SalesforceConnection_buttonAdditionalCOnnectionInfo_Text;
            checkBoxUseSandbox.Content = Selmerel.Localization.Localizable.Controls.SalesforceConnection_checkBoxUseSandbox_Text;
        }

        #region IConnectionDbControl Members
        
        public DatabaseInfo DbInfo 
        {
            get { return _DbInfo; }
            // Assigning replaces the edited instance and immediately repopulates every field from
            // it. There is no null substitution, so a null value fails inside RefreshView.
            set
            {
                _DbInfo = value;
                RefreshView();
            }
        }
        public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseSelected;
        public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseModified;
        /// <summary>
        /// These are plain stored properties with no side effects on the view.
        /// </summary>
        public DataProviderType ProviderType { get; set; }
        public bool ShowAdditionalInfo { get; set; }
        public bool AskForDatabaseName { get; set; }
        public bool ShowSchema { get; set; }
        public IProvidesFileContext FileContextProvider { get; set; }

        #endregion
    }
}
