/*
 * Edits SAP connection settings held in a DatabaseInfo object through text boxes and keeps the two
 * in step in both directions. Assigning DbInfo replaces a null with a new DatabaseInfo and calls
 * RefreshView. RefreshView copies each field into its box while _Refreshing is set, so the
 * TextChanged handlers don't write the same values back. Outside a refresh, each edit in a box is
 * stored at once in the matching DbInfo field. The test and advanced-info buttons pass that same
 * DbInfo object to modal dialogs.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    public partial class SapConnectionControl : BaseUserControl, IConnectionDbControl
    {
        /// <summary>
        /// ProviderType is fixed to SAP before the designer builds the controls. The TextChanged
        /// handlers are attached in code, after InitializeComponent, so the designer's initial
        /// texts don't reach DbInfo.
        /// </summary>
        public SapConnectionControl()
        {
            ProviderType = DataProviderType.SAP;
            InitializeComponent();

            this.txtHost.TextChanged += new System.EventHandler(this.TxtHost_TextChanged);
            this.txtDestinationName.TextChanged += new System.EventHandler(this.TxtDestinationName_TextChanged);
            this.txtPassword.TextChanged += new System.EventHandler(this.TxtPassword_TextChanged);
            this.txtUser.TextChanged += new System.EventHandler(this.TxtUser_TextChanged);
            this.txtSystemID.TextChanged += new System.EventHandler(this.TxtSystemID_TextChanged);
            this.txtSystemNumber.TextChanged += new System.EventHandler(this.TxtSystemNumber_TextChanged);
            this.txtClient.TextChanged += new System.EventHandler(this.TxtClient_TextChanged);
        }

        /// <summary>
        /// Fills every box and its DbInfo field with fixed sample values. Each chained assignment
        /// sets the box first, which fires its TextChanged handler, so DbInfo gets the value from
        /// the handler and then again from the direct assignment.
        /// </summary>
        private void SetDummyValuesInTextBoxes()
        {
            DbInfo.Client = txtClient.Text = "001";
            DbInfo.DestinationName = txtDestinationName.Text = "RFC_TEST_1";
            DbInfo.Password = txtPassword.Text = "<password>";
            DbInfo.User = txtUser.Text = "SAP*";
            DbInfo.SystemNumber = txtSystemNumber.Text = "00";
            DbInfo.SystemID = txtSystemID.Text = "ECC";
            DbInfo.Server = txtHost.Text = "sapserver.example";
        }

        private void TxtClient_TextChanged(object sender, EventArgs e)
        {
            // The handler returns early while RefreshView is filling the boxes, because the value
            // came from DbInfo already. The other six handlers work the same way.
            if (_Refreshing)
            {
                return;
            }
            DbInfo.Client = txtClient.Text;
        }

        private void TxtSystemNumber_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }
            DbInfo.SystemNumber = txtSystemNumber.Text;
        }

        private void TxtSystemID_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }
            DbInfo.SystemID = txtSystemID.Text;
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
            DbInfo.Password = txtPassword.Text;
        }

        private void TxtDestinationName_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }
            DbInfo.DestinationName = txtDestinationName.Text;
        }

        private void TxtHost_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }
            // The host box maps to DbInfo.Server, the one field whose name differs from its box.
            DbInfo.Server = txtHost.Text;
        }

        //
        // IConnectionControl Members
        #region IConnectionControl Members

        private DatabaseInfo _DbInfo;
        /// <summary>
        /// Once DbInfo has been assigned it never returns null, because the setter swaps a null for
        /// a new DatabaseInfo. Every assignment rebuilds the view, even when the same instance is
        /// set again.
        /// </summary>
        public DatabaseInfo DbInfo
        {
            get 
            {
                return _DbInfo; 
            }
            set
            {
                if (value == null)
                    _DbInfo = new DatabaseInfo();
                else
                    _DbInfo = value;

                RefreshView();
            }
        }

        public DataProviderType ProviderType { get; set; }

        public bool ShowAdditionalInfo { get; set; }

        public bool AskForDatabaseName { get; set; }

        public bool ShowSchema { get; set; }

        /// <summary>
        /// True only while RefreshView runs. The TextChanged handlers read it to tell programmatic
        /// fills from user edits.
        /// </summary>
        private bool _Refreshing;

        //
        // Designer related context (designing mode, project info, etc.)
        public DesignerContext DesignerContext { get; set; }


        /// <summary>
        /// Test the connection specified by the Connection Control.
        /// </summary>
        private void buttonTestConnection_Click(object sender, EventArgs e)
        {
            // Opens the tester modally, with this control as owner. It passes the live DbInfo
            // instance and turns off the tester's database check.
            new DataSourceTesterForm { CheckForDatabase = false, DatabaseInfo = DbInfo }.ShowDialog(this);
        }

        private void RefreshView()
        {
            // The flag is raised before the first box is written, because each assignment fires
            // TextChanged synchronously. It is cleared only after the last box is written.
            _Refreshing = true;
            // The null-conditional reads leave every box empty when DbInfo has never been
            // assigned.
            txtUser.Text = DbInfo?.User;
            txtHost.Text = DbInfo?.Server;
            txtPassword.Text = DbInfo?.Password;
            txtSystemID.Text = DbInfo?.SystemID;
            txtSystemNumber.Text = DbInfo?.SystemNumber;
            txtHost.Text = DbInfo?.Server;
            txtClient.Text = DbInfo?.Client;
            txtDestinationName.Text = DbInfo?.DestinationName;
            _Refreshing = false;
        } // RefreshView

        public event ConnectionControlEventHandler DatabaseSelected;
        public event ConnectionControlEventHandler DatabaseModified;

        private void RaiseDatabaseSelected()
        {
            // Does nothing when no handler is attached. Subscribers get a new
            // DatabaseInfoEventArgs built with no arguments, not the current DbInfo.
            if (DatabaseSelected != null)
                DatabaseSelected(new DatabaseInfoEventArgs());
        } // RaiseDatabaseSelected

        private void RaiseDatabaseModified()
        {
            if (DatabaseModified != null)
                DatabaseModified(new DatabaseInfoEventArgs());
        }

        #endregion

        private void buttonAdditionalCOnnectionInfo_Click(object sender, EventArgs e)
        {
            // The dialog gets the same DbInfo instance, not a copy. The text boxes here aren't
            // refreshed after it closes. The using block disposes the form once ShowDialog
            // returns.
            using (FormAdditionalInfo frmInfo = new FormAdditionalInfo())
            {
                frmInfo.CurrentInstance = DbInfo;
                frmInfo.StartPosition = FormStartPosition.CenterParent;
                frmInfo.ShowDialog();
            }
        }

        /// <summary>
        /// Runs the base localization first, then replaces the designer texts of the seven labels
        /// and two buttons. The DVal button keeps its designer text.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            lblClient.Text = Localizable.Controls.SapConnectionControl_lblClient_Text;
            lblDestinationName.Text = Localizable.Controls.SapConnectionControl_lblDestinationName_Text;
            lblHost.Text = Localizable.Controls.SapConnectionControl_lblHost_Text;
            lblPassword.Text = Localizable.Controls.SapConnectionControl_lblPassword_Text;
            lblSystemID.Text = Localizable.Controls.SapConnectionControl_lblSystemID_Text;
            lblSystemNumber.Text = Localizable.Controls.SapConnectionControl_lblSystemNumber_Text;
            lblUser.Text = Localizable.Controls.SapConnectionControl_lblUser_Text;
            buttonAdditionalConnectionInfo.Text = Localizable.Controls.SapConnectionControl_buttonAdditionalConnectionInfo_Text;
            buttonTestConnection.Text = Localizable.Controls.SapConnectionControl_buttonTestConnection_Text;
        }

        private void btnDummyValues_Click(object sender, EventArgs e)
        {
            SetDummyValuesInTextBoxes();
        }
    }
}
