/*
 * Lets the user edit the FTP connection settings of a workflow action (URL, login, password, retry
 * count and timeout). RefreshView copies the values from Action.Connection into the text boxes.
 * Each box's TextChanged handler writes its text back into the same connection object, so edits
 * take effect right away and no save step is needed. The handlers are attached only after
 * InitializeComponent runs, so the designer's default texts for retries and timeout are never
 * written into an action. Every handler reads Action, so an FTP action must be assigned before the
 * user types.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Workflow;

namespace Selmerel.TransferControls
{
    public class FtpBaseControl : FlowActionControlBase
    {
        #region Components

        #pragma warning disable 1591

        private IContainer components;
        protected TextBox textBoxLogin;
        protected TextBox textBoxPassword;
        protected TextBox textBoxFtpURl;
        protected Label labelLoginName;
        protected Label labelPassword;
        protected Label labelURL;
        private GroupBox groupBoxConnectionInfo;
        private Button buttonTestConnection;
        protected Label labelTimeout;
        protected TextBox textBoxRetries;
        protected Label labelRetries;
        protected TextBox textBoxTimeout;
        protected GroupBox groupBoxFileInfo;
        protected CheckBox checkBoxOverwrite;

        #pragma warning restore 1591

        #endregion

        #region Constructors

        public FtpBaseControl()
        {
            InitializeComponent();

            // Attached after InitializeComponent so that the designer's initial Text assignments,
            // such as "4" and "60", do not raise these handlers while no action is assigned yet.
            textBoxLogin.TextChanged       += textBoxLogin_TextChanged;
            textBoxTimeout.TextChanged     += textBoxTimeout_TextChanged;
            textBoxPassword.TextChanged    += textBoxPassword_TextChanged;
            textBoxRetries.TextChanged     += textBoxRetries_TextChanged;
            textBoxFtpURl.TextChanged      += textBoxFtpURl_TextChanged;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Reinterprets the base class's action as an FTP action; the as cast yields null when the
        /// stored action is of another type.
        /// </summary>
        public IFlowItemDataFtp Action
        {
            get { return base.Action as IFlowItemDataFtp; }
            set { base.Action = value; }
        }

        #endregion

        #region Methods

        protected override void RefreshView()
        {
            // These assignments raise the TextChanged handlers whenever the new text differs, and
            // the handlers write the same value straight back into the connection.
            textBoxFtpURl.Text       = Action.Connection.Url;
            // A null UserName or Password is shown as an empty box instead of failing on .Value.
            textBoxLogin.Text        = Action.Connection.UserName != null ? Action.Connection.UserName.Value : "" ;
            textBoxPassword.Text     = Action.Connection.Password != null ? Action.Connection.Password.Value : "" ;
            textBoxRetries.Text      = Action.Connection.RetryCount.ToString();
            textBoxTimeout.Text      = Action.Connection.Timeout.ToString();
            
            checkBoxOverwrite.CheckedChanged += checkBoxOverwrite_CheckedChanged;
        }

        private void textBoxRetries_TextChanged(object sender, EventArgs e)
        {
            // The typed text is converted by GetInteger and written on every keystroke, so partial
            // input such as "1" before "12" is stored for a moment.
            Action.Connection.RetryCount = GetInteger(textBoxRetries.Text);
        }

        private void textBoxPassword_TextChanged(object sender, EventArgs e)
        {
            // The EncryptedString is created lazily on the first edit, so a connection with no
            // stored password gets an object to hold the value.
            if (Action.Connection.Password == null)
                Action.Connection.Password = new EncryptedString();
            Action.Connection.Password.Value = textBoxPassword.Text;
        }

        private void textBoxLogin_TextChanged(object sender, EventArgs e)
        {
            // Same lazy creation as the password: a missing UserName is created before its Value
            // is set.
            if (Action.Connection.UserName == null)
                Action.Connection.UserName = new EncryptedString();
            Action.Connection.UserName.Value = textBoxLogin.Text;
        }

        private void textBoxTimeout_TextChanged(object sender, EventArgs e)
        {
            Action.Connection.Timeout = GetInteger(textBoxTimeout.Text);
        }
        
        private void textBoxFtpURl_TextChanged(object sender, EventArgs e)
        {
            Action.Connection.Url = textBoxFtpURl.Text;
        }

        private void checkBoxOverwrite_CheckedChanged(object sender, EventArgs e)
        {
        }

        protected void RemoveFiles(StringCollection paths)
        {
        }

        protected void AddFiles(StringCollection paths)
        {
        }

        private bool IsPathPresent(string path)
        {
            return GetFilePath(path) != null;
        }

        private FilePath GetFilePath(string path)
        {
            return null;
        }

        protected override void LocalizeStrings()
        {
            // The base strings are applied first so that this class's texts take precedence for
            // its own controls.
            base.LocalizeStrings();
            labelLoginName.Text               = Localizable.Controls.FtpBaseControl_labelLoginName_Text;
            labelPassword.Text                = Localizable.Controls.FtpBaseControl_labelPassword_Text;
            labelURL.Text                     = Localizable.Controls.FtpBaseControl_labelURL_Text;
            checkBoxOverwrite.Text            = Localizable.Controls.FtpBaseControl_checkBoxOverwrite_Text;
            groupBoxConnectionInfo.Text       = Localizable.Controls.FtpBaseControl_groupBoxConnectionInfo_Text;
            textBoxRetries.Text               = Localizable.Controls.FtpBaseControl_textBoxRetries_Text;
            labelRetries.Text                 = Localizable.Controls.FtpBaseControl_labelRetries_Text;
            textBoxTimeout.Text               = Localizable.Controls.FtpBaseControl_textBoxTimeout_Text;
            labelTimeout.Text                 = Localizable.Controls.FtpBaseControl_labelTimeout_Text;
            buttonTestConnection.Text         = Localizable.Controls.FtpBaseControl_buttonTestConnection_Text;
            groupBoxFileInfo.Text             = Localizable.Controls.FtpBaseControl_groupBoxFileInfo_Text;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
			labelLoginName = new System.Windows.Forms.Label();
			textBoxLogin = new System.Windows.Forms.TextBox();
			labelPassword = new System.Windows.Forms.Label();
			textBoxPassword = new System.Windows.Forms.TextBox();
			labelURL = new System.Windows.Forms.Label();
			textBoxFtpURl = new System.Windows.Forms.TextBox();
			checkBoxOverwrite = new System.Windows.Forms.CheckBox();
			groupBoxConnectionInfo = new System.Windows.Forms.GroupBox();
			textBoxRetries = new System.Windows.Forms.TextBox();
			labelRetries = new System.Windows.Forms.Label();
			textBoxTimeout = new System.Windows.Forms.TextBox();
			labelTimeout = new System.Windows.Forms.Label();
			buttonTestConnection = new System.Windows.Forms.Button();
			groupBoxFileInfo = new System.Windows.Forms.GroupBox();
			groupBoxConnectionInfo.SuspendLayout();
			groupBoxFileInfo.SuspendLayout();
			SuspendLayout();
			// 
			// labelLoginName
			// 
			labelLoginName.AutoEllipsis = true;
			labelLoginName.Location = new System.Drawing.Point(8, 69);
			labelLoginName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			labelLoginName.Name = "labelLoginName";
			labelLoginName.Size = new System.Drawing.Size(122, 21);
			labelLoginName.TabIndex = 0;
			labelLoginName.Text = "Login Name";
			// 
			// textBoxLogin
			// 
			textBoxLogin.BackColor = System.Drawing.SystemColors.Window;
			textBoxLogin.Location = new System.Drawing.Point(138, 66);
			textBoxLogin.Margin = new System.Windows.Forms.Padding(4);
			textBoxLogin.Name = "textBoxLogin";
			textBoxLogin.Size = new System.Drawing.Size(323, 22);
			textBoxLogin.TabIndex = 2;
			// 
			// labelPassword
			// 
			labelPassword.AutoEllipsis = true;
			labelPassword.Location = new System.Drawing.Point(8, 105);
			labelPassword.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			labelPassword.Name = "labelPassword";
			labelPassword.Size = new System.Drawing.Size(122, 21);
			labelPassword.TabIndex = 11;
			labelPassword.Text = "Password";
			// 
			// textBoxPassword
			// 
			textBoxPassword.BackColor = System.Drawing.SystemColors.Window;
			textBoxPassword.Location = new System.Drawing.Point(138, 102);
			textBoxPassword.Margin = new System.Windows.Forms.Padding(4);
			textBoxPassword.Name = "textBoxPassword";
			textBoxPassword.Size = new System.Drawing.Size(323, 22);
			textBoxPassword.TabIndex = 3;
			textBoxPassword.UseSystemPasswordChar = true;
			// 
			// labelURL
			// 
			labelURL.AutoEllipsis = true;
			labelURL.Location = new System.Drawing.Point(8, 33);
			labelURL.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			labelURL.Name = "labelURL";
			labelURL.Size = new System.Drawing.Size(122, 21);
			labelURL.TabIndex = 7;
			labelURL.Text = "Ftp Url";
			// 
			// textBoxFtpURl
			// 
			textBoxFtpURl.BackColor = System.Drawing.SystemColors.Window;
			textBoxFtpURl.Location = new System.Drawing.Point(138, 30);
			textBoxFtpURl.Margin = new System.Windows.Forms.Padding(4);
			textBoxFtpURl.Name = "textBoxFtpURl";
			textBoxFtpURl.Size = new System.Drawing.Size(323, 22);
			textBoxFtpURl.TabIndex = 1;
			// 
			// checkBoxOverwrite
			// 
			checkBoxOverwrite.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			checkBoxOverwrite.AutoEllipsis = true;
			checkBoxOverwrite.Location = new System.Drawing.Point(12, 116);
			checkBoxOverwrite.Margin = new System.Windows.Forms.Padding(4);
			checkBoxOverwrite.Name = "checkBoxOverwrite";
			checkBoxOverwrite.Size = new System.Drawing.Size(201, 21);
			checkBoxOverwrite.TabIndex = 7;
			checkBoxOverwrite.Text = "Overwrite File(s)";
			checkBoxOverwrite.UseVisualStyleBackColor = true;
			// 
			// groupBoxConnectionInfo
			// 
			groupBoxConnectionInfo.Controls.Add(textBoxRetries);
			groupBoxConnectionInfo.Controls.Add(labelRetries);
			groupBoxConnectionInfo.Controls.Add(textBoxTimeout);
			groupBoxConnectionInfo.Controls.Add(labelTimeout);
			groupBoxConnectionInfo.Controls.Add(buttonTestConnection);
			groupBoxConnectionInfo.Controls.Add(textBoxLogin);
			groupBoxConnectionInfo.Controls.Add(labelLoginName);
			groupBoxConnectionInfo.Controls.Add(textBoxFtpURl);
			groupBoxConnectionInfo.Controls.Add(labelPassword);
			groupBoxConnectionInfo.Controls.Add(labelURL);
			groupBoxConnectionInfo.Controls.Add(textBoxPassword);
			groupBoxConnectionInfo.Location = new System.Drawing.Point(4, 4);
			groupBoxConnectionInfo.Margin = new System.Windows.Forms.Padding(4);
			groupBoxConnectionInfo.Name = "groupBoxConnectionInfo";
			groupBoxConnectionInfo.Padding = new System.Windows.Forms.Padding(4);
			groupBoxConnectionInfo.Size = new System.Drawing.Size(469, 251);
			groupBoxConnectionInfo.TabIndex = 10;
			groupBoxConnectionInfo.TabStop = false;
			groupBoxConnectionInfo.Text = "Connection Info";
			// 
			// textBoxRetries
			// 
			textBoxRetries.BackColor = System.Drawing.SystemColors.Window;
			textBoxRetries.Location = new System.Drawing.Point(138, 184);
			textBoxRetries.Margin = new System.Windows.Forms.Padding(4);
			textBoxRetries.Name = "textBoxRetries";
			textBoxRetries.Size = new System.Drawing.Size(75, 22);
			textBoxRetries.TabIndex = 5;
			textBoxRetries.Text = "4";
			// 
			// labelRetries
			// 
			labelRetries.AutoEllipsis = true;
			labelRetries.Location = new System.Drawing.Point(8, 187);
			labelRetries.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			labelRetries.Name = "labelRetries";
			labelRetries.Size = new System.Drawing.Size(122, 17);
			labelRetries.TabIndex = 12;
			labelRetries.Text = "Retries";
			// 
			// textBoxTimeout
			// 
			textBoxTimeout.BackColor = System.Drawing.SystemColors.Window;
			textBoxTimeout.Location = new System.Drawing.Point(138, 146);
			textBoxTimeout.Margin = new System.Windows.Forms.Padding(4);
			textBoxTimeout.Name = "textBoxTimeout";
			textBoxTimeout.Size = new System.Drawing.Size(75, 22);
			textBoxTimeout.TabIndex = 4;
			textBoxTimeout.Text = "60";
			// 
			// labelTimeout
			// 
			labelTimeout.AutoEllipsis = true;
			labelTimeout.Location = new System.Drawing.Point(8, 149);
			labelTimeout.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			labelTimeout.Name = "labelTimeout";
			labelTimeout.Size = new System.Drawing.Size(122, 17);
			labelTimeout.TabIndex = 10;
			labelTimeout.Text = "Timeout";
			// 
			// buttonTestConnection
			// 
			buttonTestConnection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			buttonTestConnection.Location = new System.Drawing.Point(267, 215);
			buttonTestConnection.Margin = new System.Windows.Forms.Padding(4);
			buttonTestConnection.Name = "buttonTestConnection";
			buttonTestConnection.Size = new System.Drawing.Size(195, 28);
			buttonTestConnection.TabIndex = 6;
			buttonTestConnection.Text = "Test Connection";
			buttonTestConnection.UseVisualStyleBackColor = true;
			// 
			// groupBoxFileInfo
			// 
			groupBoxFileInfo.Controls.Add(checkBoxOverwrite);
			groupBoxFileInfo.Location = new System.Drawing.Point(4, 262);
			groupBoxFileInfo.Margin = new System.Windows.Forms.Padding(4);
			groupBoxFileInfo.Name = "groupBoxFileInfo";
			groupBoxFileInfo.Padding = new System.Windows.Forms.Padding(4);
			groupBoxFileInfo.Size = new System.Drawing.Size(469, 144);
			groupBoxFileInfo.TabIndex = 11;
			groupBoxFileInfo.TabStop = false;
			groupBoxFileInfo.Text = "File Info";
			// 
			// FtpBaseControl
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			Controls.Add(groupBoxFileInfo);
			Controls.Add(groupBoxConnectionInfo);
			Margin = new System.Windows.Forms.Padding(5);
			Name = "FtpBaseControl";
			Size = new System.Drawing.Size(616, 518);
			groupBoxConnectionInfo.ResumeLayout(false);
			groupBoxConnectionInfo.PerformLayout();
			groupBoxFileInfo.ResumeLayout(false);
			groupBoxFileInfo.PerformLayout();
			ResumeLayout(false);

		}

        #endregion

        #endregion
    }
}
