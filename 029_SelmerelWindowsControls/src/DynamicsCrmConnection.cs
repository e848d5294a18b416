/*
 * A WinForms control that edits one DatabaseInfo for a Dynamics CRM connection. Assigning DbInfo
 * runs RefreshView, which copies the stored values into the controls while _Refreshing is set.
 * After that, each change handler writes straight back into that same object, so edits land in the
 * shared instance with no separate save step. The authentication radio buttons map to four string
 * constants, set a default server and show or hide the protocol choice. Organization names are
 * fetched from a live connection the first time the combo box drops down, and every handler reads
 * DbInfo, so it must be assigned first.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using DynamicsCrm.Ado.Net;

namespace Selmerel.WindowsControls
{
    public class DynamicsCrmConnection : BaseUserControl, IConnectionDbControl
    {
        #region Constant Fields

        /// <summary>
        /// These strings are what gets stored in DbInfo.AuthenticationProviderType, and RefreshView
        /// compares against them exactly, so changing one changes both what is written and what is
        /// read back.
        /// </summary>
        private const string LIVEID = "LiveId";
        private const string ACTIVEDIRECTORY = "ActiveDirectory";
        private const string FEDERATION = "Federation";
        private const string ONLINEFEDERATION = "OnlineFederation";
        /// <summary>
        /// Used by AssignDefaults as the server for Active Directory.
        /// </summary>
        private const string localhost = "localhost";

        #endregion

        #region Instance Fields

        /// <summary>
        /// The caller's object, edited in place by every handler and passed as-is to the test and
        /// advanced-info dialogs.
        /// </summary>
        private DatabaseInfo _DbInfo;
        /// <summary>
        /// Set only after a successful fetch, so a failed fetch is retried on the next drop-down.
        /// Nothing in this class clears it, so later server or credential edits do not trigger a
        /// new fetch.
        /// </summary>
        private bool _FriendlyNamesFilled;
        /// <summary>
        /// True while RefreshView fills the controls. Handlers return early so that setting
        /// controls in code neither writes back into DbInfo nor runs AssignDefaults, which would
        /// overwrite the stored server.
        /// </summary>
        private bool _Refreshing;

        #endregion

        #region Designer Fields

        private IContainer components;
        private Label label1;
        private Label label2;
        private TextBox textBoxUser;
        private TextBox textBoxPassword;
        public Button buttonTestConnection;
        private Button buttonAdditionalCOnnectionInfo;
        private Label label7;
        private TextBox textBoxServer;
        private Label label8;
        private Label label3;
        private RadioButton radioButtonLiveId;
        private RadioButton radioButtonActiveDirectory;
        private GroupBox groupBox1;
        private RadioButton radioButtonHttp;
        private RadioButton radioButtonHttps;
        private Panel panel1;
        private ComboBox comboBoxFriendlyName;
        private RadioButton radioButtonOnlineFederation;
        private RadioButton radioButtonFederation;
        private Panel panel2;

        #endregion

        /// <summary>
        /// ProviderType is set before the controls exist. Handlers for user, password, test button
        /// and combo box are wired here; the server box, radio buttons and advanced-info button are
        /// wired inside InitializeComponent.
        /// </summary>
        public DynamicsCrmConnection()
        {
            ProviderType = DataProviderType.DynamicsCrm;
            InitializeComponent();
            textBoxUser.TextChanged += textBoxUser_TextChanged;
            textBoxPassword.TextChanged += textBoxPassword_TextChanged;
            buttonTestConnection.Click += buttonTestConnection_Click;
            comboBoxFriendlyName.SelectedIndexChanged += comboBoxFriendlyName_SelectedIndexChanged;
            comboBoxFriendlyName.DropDown += comboBoxFriendlyName_DropDown;
        }

        #region IConnectionDbControl Members

        public DatabaseInfo DbInfo
        {
            get { return _DbInfo; }
            // Replacing the object refreshes every control from it.
            set
            {
                _DbInfo = value;
                RefreshView();
            }
        }

        public DataProviderType ProviderType { get; set; }
        public bool ShowAdditionalInfo { get; set; }
        public bool AskForDatabaseName { get; set; }
        public bool ShowSchema { get; set; }
        public DesignerContext DesignerContext { get; set; }

        public event ConnectionControlEventHandler DatabaseSelected;

        public event ConnectionControlEventHandler DatabaseModified;

        #endregion

        private void comboBoxFriendlyName_DropDown(object sender, EventArgs e)
        {
            if (!_FriendlyNamesFilled)
            {
                FillFriendlyNames();
            }
        }

        /// <summary>
        /// Clears the list, including any name RefreshView added, then asks a new connection built
        /// from DbInfo for the organization names. A cast failure or connection error is caught and
        /// shown, leaving the list empty. The finally block restores the cursor either way.
        /// </summary>
        private void FillFriendlyNames()
        {
            Cursor = Cursors.WaitCursor;
            comboBoxFriendlyName.Items.Clear();

            try
            {
                DynConnection conn = (DynConnection)DbInfo.GetProvider().CreateConnection(DbInfo);
                string[] friendlyNames = conn.GetOrganizations();
                foreach (string friendlyName in friendlyNames)
                {
                    comboBoxFriendlyName.Items.Add(friendlyName);
                }

                _FriendlyNamesFilled = true;
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(ex);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void comboBoxFriendlyName_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;
            // The drop-down list style means a user selection is always one of the listed strings.
            DbInfo.FriendlyName = comboBoxFriendlyName.SelectedItem.ToString();
        }

        private void buttonTestConnection_Click(object sender, EventArgs e)
        {
            DataSourceTesterForm testerForm = new DataSourceTesterForm();
            // The dialog receives the live DbInfo, so it tests unsaved edits. CheckForDatabase is
            // false, so no database is required.
            testerForm.CheckForDatabase = false;
            testerForm.DatabaseInfo = DbInfo;
            testerForm.ShowDialog(this);
        }

        private void textBoxPassword_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;
            DbInfo.Password = textBoxPassword.Text;
        }

        private void textBoxUser_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;
            DbInfo.User = textBoxUser.Text;
        }

        private void textBoxServer_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;
            DbInfo.Server = textBoxServer.Text;
        }

        private void HandleEnablingoOfControls()
        {
            // Protocol applies only to Active Directory and Federation. Hiding the buttons for the
            // other two leaves DbInfo.Protocol at its last value.
            radioButtonHttp.Visible = radioButtonHttps.Visible = DbInfo.AuthenticationProviderType == ACTIVEDIRECTORY
                                                               || DbInfo.AuthenticationProviderType == FEDERATION;
        }

        /// <summary>
        /// Writing textBoxServer.Text fires textBoxServer_TextChanged, which copies the default
        /// into DbInfo.Server. For example, switching to Active Directory replaces a typed server
        /// with localhost. Federation and Online Federation keep the current server.
        /// </summary>
        private void AssignDefaults()
        {
            if (DbInfo.AuthenticationProviderType == LIVEID)
            {
                textBoxServer.Text = "dev.crm.dynamics.com";
                return;
            }

            if (DbInfo.AuthenticationProviderType == ACTIVEDIRECTORY)
                textBoxServer.Text = localhost;
        }

        /// <summary>
        /// Each radio button's CheckedChanged fires both when it gains and when it loses its check.
        /// HandleChangeOfAuthenticationType reads every button's state rather than the sender, so
        /// the last call stores the selected type.
        /// </summary>
        private void radioButtonOnline_CheckedChanged(object sender, EventArgs e)
        {
            HandleChangeOfAuthenticationType();
        }

        private void radioButtonOnPremise_CheckedChanged(object sender, EventArgs e)
        {
            HandleChangeOfAuthenticationType();
        }

        private void radioButtonOnlineFederation_CheckedChanged(object sender, EventArgs e)
        {
            HandleChangeOfAuthenticationType();
        }

        private void radioButtonFederation_CheckedChanged(object sender, EventArgs e)
        {
            HandleChangeOfAuthenticationType();
        }

        private void HandleChangeOfAuthenticationType()
        {
            if (_Refreshing)
                return;

            // Active Directory is the fallback whenever none of the other three is checked.
            if (radioButtonLiveId.Checked)
                DbInfo.AuthenticationProviderType = LIVEID;
            else if (radioButtonFederation.Checked)
                DbInfo.AuthenticationProviderType = FEDERATION;
            else if (radioButtonOnlineFederation.Checked)
                DbInfo.AuthenticationProviderType = ONLINEFEDERATION;
            else
                DbInfo.AuthenticationProviderType = ACTIVEDIRECTORY;

            AssignDefaults();
            HandleEnablingoOfControls();
        }

        private void radioButtonHttp_CheckedChanged(object sender, EventArgs e)
        {
            HandleProtocolSelectionChange();
        }

        private void radioButtonHttps_CheckedChanged(object sender, EventArgs e)
        {
            HandleProtocolSelectionChange();
        }

        private void HandleProtocolSelectionChange()
        {
            if (_Refreshing)
                return;
            // Anything but Http checked stores "https", including the moment when both are
            // unchecked.
            DbInfo.Protocol = radioButtonHttp.Checked ? "http" : "https";
        }

        /// <summary>
        /// Pushes DbInfo into the controls without calling AssignDefaults, so a stored server is
        /// never replaced by a default here.
        /// </summary>
        private void RefreshView()
        {
            _Refreshing = true;
            textBoxUser.Text = DbInfo.User;
            textBoxPassword.Text = DbInfo.Password;
            radioButtonLiveId.Checked = DbInfo.AuthenticationProviderType == LIVEID;
            radioButtonFederation.Checked = DbInfo.AuthenticationProviderType == FEDERATION;
            radioButtonOnlineFederation.Checked = DbInfo.AuthenticationProviderType == ONLINEFEDERATION;
            radioButtonActiveDirectory.Checked = DbInfo.AuthenticationProviderType == ACTIVEDIRECTORY;
            // Adding the stored name lets it be selected before organizations are fetched. Each
            // refresh adds it again until FillFriendlyNames clears the list.
            if (!string.IsNullOrEmpty(DbInfo.FriendlyName))
                comboBoxFriendlyName.Items.Add(DbInfo.FriendlyName);
            comboBoxFriendlyName.SelectedItem = DbInfo.FriendlyName;
            textBoxServer.Text = DbInfo.Server;
            // Only the exact strings "http" and "https" match; any other value, such as "HTTP",
            // leaves both buttons unchecked.
            radioButtonHttp.Checked = !string.IsNullOrEmpty(DbInfo.Protocol) && DbInfo.Protocol == "http";
            radioButtonHttps.Checked = !string.IsNullOrEmpty(DbInfo.Protocol) && DbInfo.Protocol == "https";

            // Cleared before HandleEnablingoOfControls, which only changes visibility and writes
            // nothing to DbInfo.
            _Refreshing = false;
            HandleEnablingoOfControls();
        }

        private void RaiseDatabaseSelected()
        {
            if (DatabaseSelected != null)
                DatabaseSelected(new DatabaseInfoEventArgs());
        }

        private void RaiseDatabaseModified()
        {
            if (DatabaseModified != null)
                DatabaseModified(new DatabaseInfoEventArgs());
        }

        private void buttonAdditionalCOnnectionInfo_Click(object sender, EventArgs e)
        {
            FormAdditionalInfo form = new FormAdditionalInfo();
            // The form gets the same DbInfo instance, so its changes apply directly. ShowDialog
            // has no owner, so CenterParent has no parent to center on.
            form.CurrentInstance = DbInfo;
            form.StartPosition = FormStartPosition.CenterParent;
            form.ShowDialog();
        }

        /// <summary>
        /// Replaces the designer's English texts with localized resources. label7 and label3, the
        /// friendly-name captions, are included.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            label1.Text = Localizable.Controls.DynamicsCrmConnection_label1_Text;
            label2.Text = Localizable.Controls.DynamicsCrmConnection_label2_Text;
            buttonTestConnection.Text = Localizable.Controls.DynamicsCrmConnection_buttonTestConnection_Text;
            buttonAdditionalCOnnectionInfo.Text = Localizable.Controls.DynamicsCrmConnection_buttonAdditionalCOnnectionInfo_Text;
            label7.Text = Localizable.Controls.DynamicsCrmConnection_label7_Text;
            label8.Text = Localizable.Controls.DynamicsCrmConnection_label8_Text;
            label3.Text = Localizable.Controls.DynamicsCrmConnection_label3_Text;
            radioButtonLiveId.Text = Localizable.Controls.DynamicsCrmConnection_radioButtonLiveId_Text;
            radioButtonActiveDirectory.Text = Localizable.Controls.DynamicsCrmConnection_radioButtonActiveDirectory_Text;

            groupBox1.Text = Localizable.Controls.DynamicsCrmConnection_groupBox1_Text;
            radioButtonOnlineFederation.Text = Localizable.Controls.DynamicsCrmConnection_radioButtonOnlineFederation_Text;
            radioButtonFederation.Text = Localizable.Controls.DynamicsCrmConnection_radioButtonFederation_Text;

            radioButtonHttp.Text = Localizable.Controls.DynamicsCrmConnection_radioButtonHttp_Text;
            radioButtonHttps.Text = Localizable.Controls.DynamicsCrmConnection_radioButtonHttps_Text;
        }

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Every control sits on panel2, which is docked to fill the control. Layout is suspended
        /// while children are added and resumed at the end. The password box masks input with '*',
        /// and the combo box accepts only listed items.
        /// </summary>
        private void InitializeComponent()
        {
            label1 = new Label();
            label2 = new Label();
            textBoxUser = new TextBox();
            textBoxPassword = new TextBox();
            buttonTestConnection = new Button();
            buttonAdditionalCOnnectionInfo = new Button();
            label7 = new Label();
            textBoxServer = new TextBox();
            label8 = new Label();
            label3 = new Label();
            radioButtonLiveId = new RadioButton();
            radioButtonActiveDirectory = new RadioButton();
            groupBox1 = new GroupBox();
            radioButtonOnlineFederation = new RadioButton();
            radioButtonFederation = new RadioButton();
            radioButtonHttp = new RadioButton();
            radioButtonHttps = new RadioButton();
            panel1 = new Panel();
            comboBoxFriendlyName = new ComboBox();
            panel2 = new Panel();
            groupBox1.SuspendLayout();
            panel1.SuspendLayout();
            SuspendLayout();
            //
            // label1
            //
            label1.AutoEllipsis = true;
            label1.BackColor = SystemColors.Window;
            label1.Location = new Point(9, 158);
            label1.Name = "label1";
            label1.Size = new Size(124, 14);
            label1.TabIndex = 3;
            label1.Text = "User:";
            //
            // label2
            //
            label2.AutoEllipsis = true;
            label2.BackColor = SystemColors.Window;
            label2.Location = new Point(9, 185);
            label2.Name = "label2";
            label2.Size = new Size(124, 14);
            label2.TabIndex = 5;
            label2.Text = "Password:";
            //
            // textBoxUser
            //
            textBoxUser.BackColor = SystemColors.Window;
            textBoxUser.Location = new Point(147, 158);
            textBoxUser.Name = "textBoxUser";
            textBoxUser.Size = new Size(293, 20);
            textBoxUser.TabIndex = 4;
            //
            // textBoxPassword
            //
            textBoxPassword.BackColor = SystemColors.Window;
            textBoxPassword.Location = new Point(147, 184);
            textBoxPassword.Name = "textBoxPassword";
            textBoxPassword.PasswordChar = '*';
            textBoxPassword.Size = new Size(293, 20);
            textBoxPassword.TabIndex = 6;
            //
            // buttonTestConnection
            //
            buttonTestConnection.BackColor = SystemColors.Window;
            buttonTestConnection.Location = new Point(322, 254);
            buttonTestConnection.Name = "buttonTestConnection";
            buttonTestConnection.Size = new Size(119, 23);
            buttonTestConnection.TabIndex = 14;
            buttonTestConnection.Text = "Test Connection...";
            buttonTestConnection.UseVisualStyleBackColor = false;
            //
            // buttonAdditionalCOnnectionInfo
            //
            buttonAdditionalCOnnectionInfo.BackColor = SystemColors.Window;
            buttonAdditionalCOnnectionInfo.Location = new Point(145, 254);
            buttonAdditionalCOnnectionInfo.Name = "buttonAdditionalCOnnectionInfo";
            buttonAdditionalCOnnectionInfo.Size = new Size(165, 23);
            buttonAdditionalCOnnectionInfo.TabIndex = 13;
            buttonAdditionalCOnnectionInfo.Text = "Advanced Connection Info...";
            buttonAdditionalCOnnectionInfo.UseVisualStyleBackColor = false;
            buttonAdditionalCOnnectionInfo.Click += buttonAdditionalCOnnectionInfo_Click;
            //
            // label7
            //
            label7.AutoEllipsis = true;
            label7.BackColor = SystemColors.Window;
            label7.Location = new Point(9, 214);
            label7.Name = "label7";
            label7.Size = new Size(124, 14);
            label7.TabIndex = 11;
            label7.Text = "Friendly Name:";
            //
            // textBoxServer
            //
            textBoxServer.BackColor = SystemColors.Window;
            textBoxServer.Location = new Point(147, 105);
            textBoxServer.Name = "textBoxServer";
            textBoxServer.Size = new Size(293, 20);
            textBoxServer.TabIndex = 2;
            textBoxServer.TextChanged += textBoxServer_TextChanged;
            //
            // label8
            //
            label8.AutoEllipsis = true;
            label8.BackColor = SystemColors.Window;
            label8.Location = new Point(9, 107);
            label8.Name = "label8";
            label8.Size = new Size(124, 14);
            label8.TabIndex = 1;
            label8.Text = "Server:";
            //
            // label3
            //
            label3.AutoEllipsis = true;
            label3.BackColor = SystemColors.Window;
            label3.ForeColor = SystemColors.ControlDarkDark;
            label3.Location = new Point(144, 235);
            label3.Name = "label3";
            label3.Size = new Size(293, 14);
            label3.TabIndex = 20;
            label3.Text = "(Organization Name for the CRM account)";
            //
            // radioButtonLiveId
            //
            radioButtonLiveId.AutoSize = true;
            radioButtonLiveId.BackColor = SystemColors.Window;
            radioButtonLiveId.Location = new Point(10, 15);
            radioButtonLiveId.Name = "radioButtonLiveId";
            radioButtonLiveId.Size = new Size(96, 17);
            radioButtonLiveId.TabIndex = 0;
            radioButtonLiveId.TabStop = true;
            radioButtonLiveId.Text = "Live Id (Online)";
            radioButtonLiveId.UseVisualStyleBackColor = false;
            radioButtonLiveId.CheckedChanged += radioButtonOnline_CheckedChanged;
            //
            // radioButtonActiveDirectory
            //
            radioButtonActiveDirectory.AutoSize = true;
            radioButtonActiveDirectory.BackColor = SystemColors.Window;
            radioButtonActiveDirectory.Location = new Point(10, 36);
            radioButtonActiveDirectory.Name = "radioButtonActiveDirectory";
            radioButtonActiveDirectory.Size = new Size(162, 17);
            radioButtonActiveDirectory.TabIndex = 1;
            radioButtonActiveDirectory.TabStop = true;
            radioButtonActiveDirectory.Text = "Active Directory (On-premise)";
            radioButtonActiveDirectory.UseVisualStyleBackColor = false;
            radioButtonActiveDirectory.CheckedChanged += radioButtonOnPremise_CheckedChanged;
            //
            // groupBox1
            //
            groupBox1.BackColor = SystemColors.Window;
            groupBox1.Controls.Add(radioButtonOnlineFederation);
            groupBox1.Controls.Add(radioButtonFederation);
            groupBox1.Controls.Add(radioButtonLiveId);
            groupBox1.Controls.Add(radioButtonActiveDirectory);
            groupBox1.Location = new Point(0, 1);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(441, 98);
            groupBox1.TabIndex = 0;
            groupBox1.TabStop = false;
            groupBox1.Text = "Authentication type:";
            //
            // radioButtonOnlineFederation
            //
            radioButtonOnlineFederation.AutoSize = true;
            radioButtonOnlineFederation.BackColor = SystemColors.Window;
            radioButtonOnlineFederation.Location = new Point(10, 57);
            radioButtonOnlineFederation.Name = "radioButtonOnlineFederation";
            radioButtonOnlineFederation.Size = new Size(166, 17);
            radioButtonOnlineFederation.TabIndex = 3;
            radioButtonOnlineFederation.TabStop = true;
            radioButtonOnlineFederation.Text = "Online Federation (Office 365)";
            radioButtonOnlineFederation.UseVisualStyleBackColor = false;
            radioButtonOnlineFederation.CheckedChanged += radioButtonOnlineFederation_CheckedChanged;
            //
            // radioButtonFederation
            //
            radioButtonFederation.AutoSize = true;
            radioButtonFederation.BackColor = SystemColors.Window;
            radioButtonFederation.Location = new Point(10, 78);
            radioButtonFederation.Name = "radioButtonFederation";
            radioButtonFederation.Size = new Size(146, 17);
            radioButtonFederation.TabIndex = 2;
            radioButtonFederation.TabStop = true;
            radioButtonFederation.Text = "Federation (Claims based)";
            radioButtonFederation.UseVisualStyleBackColor = false;
            radioButtonFederation.CheckedChanged += radioButtonFederation_CheckedChanged;
            //
            // radioButtonHttp
            //
            radioButtonHttp.AutoSize = true;
            radioButtonHttp.BackColor = SystemColors.Window;
            radioButtonHttp.Location = new Point(5, 2);
            radioButtonHttp.Name = "radioButtonHttp";
            radioButtonHttp.Size = new Size(45, 17);
            radioButtonHttp.TabIndex = 21;
            radioButtonHttp.TabStop = true;
            radioButtonHttp.Text = "Http";
            radioButtonHttp.UseVisualStyleBackColor = false;
            radioButtonHttp.CheckedChanged += radioButtonHttp_CheckedChanged;
            //
            // radioButtonHttps
            //
            radioButtonHttps.AutoSize = true;
            radioButtonHttps.BackColor = SystemColors.Window;
            radioButtonHttps.Location = new Point(97, 2);
            radioButtonHttps.Name = "radioButtonHttps";
            radioButtonHttps.Size = new Size(50, 17);
            radioButtonHttps.TabIndex = 22;
            radioButtonHttps.TabStop = true;
            radioButtonHttps.Text = "Https";
            radioButtonHttps.UseVisualStyleBackColor = false;
            radioButtonHttps.CheckedChanged += radioButtonHttps_CheckedChanged;
            //
            // panel1
            //
            panel1.BackColor = SystemColors.Window;
            panel1.Controls.Add(radioButtonHttp);
            panel1.Controls.Add(radioButtonHttps);
            panel1.Location = new Point(147, 131);
            panel1.Name = "panel1";
            panel1.Size = new Size(293, 21);
            panel1.TabIndex = 23;
            //
            // comboBoxFriendlyName
            //
            comboBoxFriendlyName.BackColor = SystemColors.Window;
            comboBoxFriendlyName.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxFriendlyName.FormattingEnabled = true;
            comboBoxFriendlyName.Location = new Point(147, 211);
            comboBoxFriendlyName.Name = "comboBoxFriendlyName";
            comboBoxFriendlyName.Size = new Size(293, 21);
            comboBoxFriendlyName.TabIndex = 24;
            //
            // panel2
            //
            panel2.Dock = DockStyle.Fill;
            panel2.Location = new Point(0, 0);
            panel2.Name = "panel2";
            panel2.Size = new Size(482, 336);
            panel2.TabIndex = 25;
            //
            // DynamicsCrmConnection
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            panel2.Controls.Add(panel1);
            panel2.Controls.Add(comboBoxFriendlyName);
            panel2.Controls.Add(groupBox1);
            panel2.Controls.Add(label3);
            panel2.Controls.Add(textBoxServer);
            panel2.Controls.Add(label8);
            panel2.Controls.Add(label7);
            panel2.Controls.Add(buttonAdditionalCOnnectionInfo);
            panel2.Controls.Add(buttonTestConnection);
            panel2.Controls.Add(textBoxPassword);
            panel2.Controls.Add(textBoxUser);
            panel2.Controls.Add(label2);
            panel2.Controls.Add(label1);
            Controls.Add(panel2);
            Name = "DynamicsCrmConnection";
            Size = new Size(482, 336);
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
