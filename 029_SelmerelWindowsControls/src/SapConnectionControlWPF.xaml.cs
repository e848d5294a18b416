/*
 * A WPF user control that edits the SAP connection settings of a DatabaseInfo: host, user,
 * password, system number and client. Assigning DbInfo replaces null with a new DatabaseInfo, then
 * fills the fields through RefreshView. While RefreshView runs, _Refreshing makes the change
 * handlers skip, so only user edits are written back into DbInfo. The test button requires a
 * two-character system number before opening a tester with an SAP BAPI connection tester. The
 * reset button clears the BAPI function cache and reports whether anything was cached.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Interaction logic for SapConnectionControlWPF.xaml
    /// </summary>
    public partial class SapConnectionControlWPF : BaseUserControlWPF, Selmerel.UserInterface.IConnectionDbControl
    {
        #region Constructors

        public SapConnectionControlWPF()
        {
            // ProviderType is fixed to SAP before the XAML components are created.
            ProviderType = DataProviderType.SAP;
            InitializeComponent();
            txtHost.TextChanged += TxtHost_TextChanged;
            // The password box raises PasswordChanged rather than TextChanged; like the text
            // boxes, it routes into a handler that copies its value into DbInfo.
            txtPassword.PasswordChanged += TxtPassword_TextChanged;
            txtUser.TextChanged += TxtUser_TextChanged;
            txtSystemNumber.TextChanged += TxtSystemNumber_TextChanged;
            txtClient.TextChanged += TxtClient_TextChanged;
            buttonResetCache.Click += ButtonResetCache_Click;
            buttonAdditionalConnectionInfo.Click += ButtonAdditionalCOnnectionInfo_Click;
        }

        #endregion
        
        #region Methods

        /// <summary>
        /// The boolean returned by ClearFunctionCache picks the message: true shows that the cache
        /// was reset, false shows that it was already empty.
        /// </summary>
        private void ButtonResetCache_Click(object sender, EventArgs e)
        {
            if (DataflowItemDataSourceSapBapi.ClearFunctionCache())
            {
                InfoBoxWPF.Show(Messages.BAPIFunctionCacheHasBeenReset.Text);
            }
            else
            {
                InfoBoxWPF.Show(Messages.BAPIFunctionCacheIsEmpty.Text);
            }
            
        }

        private void TxtClient_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            // The client text is stored as typed, with no validation at this point.
            DbInfo.Client = txtClient.Text;
        }

        private void TxtSystemNumber_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            // Any text is stored here; the two-character rule is applied only when the connection
            // is tested.
            DbInfo.SystemNumber = txtSystemNumber.Text;
        }

        private void TxtUser_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            DbInfo.User = txtUser.Text;
        }

        private void TxtPassword_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            DbInfo.Password = txtPassword.Password;
        }

        private void TxtHost_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            DbInfo.Server = txtHost.Text;
        }

        /// <summary>
        /// Only the length is checked. For example, "00" passes, while an empty box, "1" or "123"
        /// shows the message and stops before the tester opens.
        /// </summary>
        private void ButtonTestConnection_Click(object sender, EventArgs e)
        {
            if (txtSystemNumber.Text.Length != 2)
            {
                InfoBoxWPF.Show(Messages.PleaseEnterValidSystemNumber.Text); 
                return;
            }
            
            // The SAP BAPI tester instance is handed to the generic tester form, which tests
            // against the current DbInfo with the database check turned off.
            var tester = new DataSourceTesterFormWPF(new SapBapiConnectionTesterWPF())
                              { CheckForDatabase = false, DatabaseInfo = DbInfo };
            tester.ShowDialog();
        }

        /// <summary>
        /// The null-conditionals let this run when _DbInfo is null, in which case every field is
        /// set to null. The flag keeps the resulting change events from writing back.
        /// </summary>
        private void RefreshView()
        {
            _Refreshing = true;

            txtUser.Text = DbInfo?.User;
            txtHost.Text = DbInfo?.Server;
            txtPassword.Password = DbInfo?.Password;
            txtSystemNumber.Text = DbInfo?.SystemNumber;
            txtHost.Text = DbInfo?.Server;
            txtClient.Text = DbInfo?.Client;

            _Refreshing = false;
        }

        #endregion

        private void ButtonAdditionalCOnnectionInfo_Click(object sender, EventArgs e)
        {
            // The dialog edits the same DbInfo instance and is centered on its owner window.
            var Dlg = new FormAdditionalInfoWPF {CurrentInstance = DbInfo, WindowStartupLocation = WindowStartupLocation.CenterOwner};
            Dlg.ShowDialog();
        }

        /// <summary>
        /// The labels and buttons get their captions from the localized control resources after the
        /// base strings are localized.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            lblClient.Content = Selmerel.Localization.Localizable.Controls.SapConnectionControl_lblClient_Text;
            lblHost.Content = Selmerel.Localization.Localizable.Controls.SapConnectionControl_lblHost_Text;
            lblPassword.Content = Selmerel.Localization.Localizable.Controls.SapConnectionControl_lblPassword_Text;
            lblSystemNumber.Content = Selmerel.Localization.Localizable.Controls.SapConnectionControl_lblSystemNumber_Text;
            lblUser.Content = Selmerel.Localization.Localizable.Controls.SapConnectionControl_lblUser_Text;
            buttonAdditionalConnectionInfo.Content = Selmerel.Localization.Localizable.Controls.SapConnectionControl_buttonAdditionalConnectionInfo_Text;
            buttonTestConnection.Content = Selmerel.Localization.Localizable.Controls.SapConnectionControl_buttonTestConnection_Text;
        }

        #region IConnectionDbControl Members

        private DatabaseInfo _DbInfo;

        public DatabaseInfo DbInfo
        {
            get { return _DbInfo; }
            set
            {
                // A null assignment is replaced by a fresh DatabaseInfo, so after any assignment
                // the getter never returns null. Before the first assignment, the backing field is
                // still null.
                _DbInfo = value ?? new DatabaseInfo();
                RefreshView();
            }
        }

        public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseSelected;
        public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseModified;
        public DataProviderType ProviderType { get; set; }
        public bool ShowAdditionalInfo { get; set; }
        public bool AskForDatabaseName { get; set; }
        public bool ShowSchema { get; set; }
        public IProvidesFileContext FileContextProvider { get; set; }

        #endregion

        /// <summary>
        /// True only during RefreshView, so the text handlers ignore values set by code.
        /// </summary>
        private bool _Refreshing;
    }
}
