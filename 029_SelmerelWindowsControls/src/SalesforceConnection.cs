/*
 * A Windows Forms control for editing the Salesforce connection settings held in a DatabaseInfo:
 * user, password, security token, retrieve-deleted and sandbox flags. Assigning DbInfo copies its
 * values into the controls through RefreshView. After that, each change handler writes the edited
 * value straight back into the same DbInfo object. The _Refreshing flag keeps those handlers quiet
 * while RefreshView fills the controls. DbInfo must be assigned before the user edits anything,
 * since every handler dereferences it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.WindowsControls
{
	public class SalesforceConnection : BaseUserControl, IConnectionDbControl
	{
		private DatabaseInfo    _DbInfo;
		/// <summary>
		/// True only while RefreshView is running, so the TextChanged and CheckedChanged events it
		/// triggers are not echoed back into DbInfo.
		/// </summary>
		private bool            _Refreshing;
        public System.Windows.Forms.Button buttonResetCache;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox textBoxUser;
		private System.Windows.Forms.TextBox textBoxPassword;
		private System.Windows.Forms.TextBox textBoxSecurityToken;
		public System.Windows.Forms.Button buttonTestConnection;
		private System.Windows.Forms.CheckBox checkBoxRetrieveDeleted;
        private System.Windows.Forms.Button buttonAdditionalCOnnectionInfo;
        private System.Windows.Forms.CheckBox checkBoxUseSandbox;
        private System.Windows.Forms.Panel panel1;

		public SalesforceConnection()
		{
			// ProviderType is set before SetResetCacheVisibility reads it, so the reset-cache
			// button starts visible. That call must follow InitializeComponent, which is where the
			// button is created.
			ProviderType = DataProviderType.Salesforce;
            InitializeComponent();
            SetResetCacheVisibility();

			// Handlers are attached only after InitializeComponent has created the controls. The
			// advanced-info button's Click is wired inside InitializeComponent instead.
			textBoxUser.TextChanged+=new EventHandler(textBoxUser_TextChanged);
			textBoxPassword.TextChanged+=new EventHandler(textBoxPassword_TextChanged);
			textBoxSecurityToken.TextChanged+=new EventHandler(textBoxSecurityToken_TextChanged);
			checkBoxRetrieveDeleted.CheckedChanged+=new EventHandler(checkBoxRetrieveDeleted_CheckedChanged);
            buttonResetCache.Click += buttonResetCache_Click;
			buttonTestConnection.Click+=new EventHandler(buttonTestConnection_Click);
            checkBoxUseSandbox.CheckedChanged += new EventHandler(checkBoxUseSandbox_CheckedChanged);
		}

        /// <summary>
        /// Visibility is decided only from the constructor, so a later change to ProviderType does
        /// not show or hide the button.
        /// </summary>
        void SetResetCacheVisibility()
        {
            if (ProviderType == DataProviderType.Salesforce)
            {
                buttonResetCache.Visible = true;
            }
            else
            {
                buttonResetCache.Visible = false;
            }
        }

		public DatabaseInfo DbInfo 
		{
			get { return _DbInfo; }
			// Every assignment reloads all the controls. Assigning null makes RefreshView throw
			// when it reads DbInfo.User.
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

		private void buttonTestConnection_Click(object sender, EventArgs e)
		{
			// Opens modally over this control and tests the DbInfo currently being edited.
			var testerForm = new DataSourceTesterForm
		    {
		        CheckForDatabase = false,
		        DatabaseInfo     = this.DbInfo
		    };
			
			testerForm.ShowDialog(this);
		}

        void buttonResetCache_Click(object sender, EventArgs e)
        {
            var serverInfo= JaldaLinContext.Servers?.Current?.GetServerInfo();

            // The cache is cleared only when the current server reports Running. A missing server
            // list, current server or server info all fall to the failure message.
            if (serverInfo?.Status == ServerMonitoringStatus.Running)
            {
                // ResetCache is raised only for the global cache clear and one metadata connection
                // opened through DbInfo, then lowered again before the success message.
                DbInfo.ResetCache = true;
                global::Salesforce.Ado.Net.SfConnection.ClearCache();
                DbInfo.CreateAndOpenConnection(-1, HostConnectionUsage.DataModelMetadataRetrieval);
                DbInfo.ResetCache = false;
                InfoBox.Show(Messages.CacheResetSuccessfully.Text);
            }
            else
            {
                InfoBox.Show(Messages.AConnectionToTheServerCouldNotBeEstablished.Text);
            }
        }

		private void checkBoxRetrieveDeleted_CheckedChanged(object sender, EventArgs e)
		{
			// Skips the write-back while RefreshView is loading values from DbInfo; the other
			// change handlers use the same guard.
			if (_Refreshing) return;
			DbInfo.RetrieveDeleted = checkBoxRetrieveDeleted.Checked;
		}

        private void checkBoxUseSandbox_CheckedChanged(object sender, EventArgs e)
		{
			if (_Refreshing) return;
			DbInfo.UseSandbox = checkBoxUseSandbox.Checked;
		}

		private void textBoxSecurityToken_TextChanged(object sender, EventArgs e)
		{
			if (_Refreshing) return;
			// The token is stored into the existing SecurityToken object's Value rather than
			// replacing that object.
			DbInfo.SecurityToken.Value = textBoxSecurityToken.Text;
		}

		private void textBoxPassword_TextChanged(object sender, EventArgs e)
		{
			if (_Refreshing) return;
			DbInfo.Password = textBoxPassword.Text;
		}

		private void textBoxUser_TextChanged(object sender, EventArgs e)
		{
			if (_Refreshing) return;
			DbInfo.User = textBoxUser.Text;
		}

		private void RefreshView()
		{
			// Each assignment below fires a change handler, and those handlers return at once
			// while this flag is set. The flag is cleared only after all five controls are filled.
			_Refreshing = true;

			textBoxUser.Text            = DbInfo.User;
			textBoxPassword.Text        = DbInfo.Password;
			textBoxSecurityToken.Text   = DbInfo.SecurityToken.Value;
			checkBoxRetrieveDeleted.Checked = DbInfo.RetrieveDeleted;
            checkBoxUseSandbox.Checked = DbInfo.UseSandbox;

			_Refreshing = false;
		}

		private void RaiseDatabaseSelected()
		{
			// With no subscribers nothing is raised; each raise builds a new argument object.
			if(DatabaseSelected!= null)
				DatabaseSelected(new DatabaseInfoEventArgs());
		}

		private void RaiseDatabaseModified()
		{
			if(DatabaseModified!= null)
				DatabaseModified(new DatabaseInfoEventArgs());
		}

		private void buttonAdditionalCOnnectionInfo_Click(object sender, EventArgs e)
		{
			// The dialog gets the same DbInfo instance. No RefreshView follows it, so these boxes
			// keep the values they showed before it opened.
			var dlg = new FormAdditionalInfo
			{
				CurrentInstance = DbInfo,
				StartPosition   = FormStartPosition.CenterParent
			};

			dlg.ShowDialog();
		}

		protected override void LocalizeStrings()
		{
            // Base strings are applied first. The designer's literal texts are then replaced with
            // localized ones, and the two text boxes and panel keep no text of their own.
            base.LocalizeStrings();

			this.label1.Text = Selmerel.Localization.Localizable.Controls.SalesforceConnection_label1_Text;
			this.label2.Text = Selmerel.Localization.Localizable.Controls.SalesforceConnection_label2_Text;
			this.label4.Text = Selmerel.Localization.Localizable.Controls.SalesforceConnection_label4_Text;
			this.buttonTestConnection.Text = Selmerel.Localization.Localizable.Controls.SalesforceConnection_buttonTestConnection_Text;
		    this.buttonResetCache.Text = Selmerel.Localization.Localizable.Controls.SalesforceConnection_buttonResetCache_Text;
			this.checkBoxRetrieveDeleted.Text = Selmerel.Localization.Localizable.Controls.SalesforceConnection_checkBoxRetrieveDeleted_Text;
			this.buttonAdditionalCOnnectionInfo.Text = Selmerel.Localization.Localizable.Controls.SalesforceConnection_buttonAdditionalCOnnectionInfo_Text;
			this.checkBoxUseSandbox.Text = Selmerel.Localization.Localizable.Controls.SalesforceConnection_checkBoxUseSandbox_Text;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only on an explicit dispose, not from a finalizer.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxUser = new System.Windows.Forms.TextBox();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.textBoxSecurityToken = new System.Windows.Forms.TextBox();
            this.buttonTestConnection = new System.Windows.Forms.Button();
            this.checkBoxRetrieveDeleted = new System.Windows.Forms.CheckBox();
            this.buttonAdditionalCOnnectionInfo = new System.Windows.Forms.Button();
            this.checkBoxUseSandbox = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.buttonResetCache = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.SystemColors.Window;
            this.label1.Location = new System.Drawing.Point(3, 21);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(136, 17);
            this.label1.TabIndex = 0;
            this.label1.Text = "User:";
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.SystemColors.Window;
            this.label2.Location = new System.Drawing.Point(3, 47);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(136, 17);
            this.label2.TabIndex = 2;
            this.label2.Text = "Password:";
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.SystemColors.Window;
            this.label4.Location = new System.Drawing.Point(3, 74);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(136, 17);
            this.label4.TabIndex = 4;
            this.label4.Text = "Security Token:";
            // 
            // textBoxUser
            // 
            this.textBoxUser.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxUser.Location = new System.Drawing.Point(147, 18);
            this.textBoxUser.Name = "textBoxUser";
            this.textBoxUser.Size = new System.Drawing.Size(293, 20);
            this.textBoxUser.TabIndex = 1;
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxPassword.Location = new System.Drawing.Point(147, 44);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            this.textBoxPassword.Size = new System.Drawing.Size(110, 20);
            this.textBoxPassword.TabIndex = 3;
            // 
            // textBoxSecurityToken
            // 
            this.textBoxSecurityToken.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxSecurityToken.Location = new System.Drawing.Point(147, 71);
            this.textBoxSecurityToken.Name = "textBoxSecurityToken";
            this.textBoxSecurityToken.Size = new System.Drawing.Size(293, 20);
            this.textBoxSecurityToken.TabIndex = 5;
            // 
            // buttonTestConnection
            // 
            this.buttonTestConnection.BackColor = System.Drawing.SystemColors.Window;
            this.buttonTestConnection.Location = new System.Drawing.Point(342, 120);
            this.buttonTestConnection.Name = "buttonTestConnection";
            this.buttonTestConnection.Size = new System.Drawing.Size(104, 23);
            this.buttonTestConnection.TabIndex = 14;
            this.buttonTestConnection.Text = "Test Connection...";
            this.buttonTestConnection.UseVisualStyleBackColor = false;
            // 
            // checkBoxRetrieveDeleted
            // 
            this.checkBoxRetrieveDeleted.AutoEllipsis = true;
            this.checkBoxRetrieveDeleted.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxRetrieveDeleted.Location = new System.Drawing.Point(147, 97);
            this.checkBoxRetrieveDeleted.Name = "checkBoxRetrieveDeleted";
            this.checkBoxRetrieveDeleted.Size = new System.Drawing.Size(162, 17);
            this.checkBoxRetrieveDeleted.TabIndex = 12;
            this.checkBoxRetrieveDeleted.Text = "Retrieve deleted items";
            this.checkBoxRetrieveDeleted.UseVisualStyleBackColor = false;
            // 
            // buttonAdditionalCOnnectionInfo
            // 
            this.buttonAdditionalCOnnectionInfo.BackColor = System.Drawing.SystemColors.Window;
            this.buttonAdditionalCOnnectionInfo.Location = new System.Drawing.Point(240, 120);
            this.buttonAdditionalCOnnectionInfo.Name = "buttonAdditionalCOnnectionInfo";
            this.buttonAdditionalCOnnectionInfo.Size = new System.Drawing.Size(96, 23);
            this.buttonAdditionalCOnnectionInfo.TabIndex = 13;
            this.buttonAdditionalCOnnectionInfo.Text = "Advanced Connection Info...";
            this.buttonAdditionalCOnnectionInfo.UseVisualStyleBackColor = false;
            this.buttonAdditionalCOnnectionInfo.Click += new System.EventHandler(this.buttonAdditionalCOnnectionInfo_Click);
            // 
            // checkBoxUseSandbox
            // 
            this.checkBoxUseSandbox.AutoSize = true;
            this.checkBoxUseSandbox.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxUseSandbox.Location = new System.Drawing.Point(325, 97);
            this.checkBoxUseSandbox.Name = "checkBoxUseSandbox";
            this.checkBoxUseSandbox.Size = new System.Drawing.Size(121, 17);
            this.checkBoxUseSandbox.TabIndex = 15;
            this.checkBoxUseSandbox.Text = "Connect to sandbox";
            this.checkBoxUseSandbox.UseVisualStyleBackColor = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.buttonResetCache);
            this.panel1.Controls.Add(this.buttonAdditionalCOnnectionInfo);
            this.panel1.Controls.Add(this.checkBoxRetrieveDeleted);
            this.panel1.Controls.Add(this.buttonTestConnection);
            this.panel1.Controls.Add(this.textBoxSecurityToken);
            this.panel1.Controls.Add(this.textBoxPassword);
            this.panel1.Controls.Add(this.textBoxUser);
            this.panel1.Controls.Add(this.checkBoxUseSandbox);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(496, 272);
            this.panel1.TabIndex = 16;
            // 
            // buttonResetCache
            // 
            this.buttonResetCache.BackColor = System.Drawing.SystemColors.Window;
            this.buttonResetCache.Location = new System.Drawing.Point(147, 120);
            this.buttonResetCache.Name = "buttonResetCache";
            this.buttonResetCache.Size = new System.Drawing.Size(87, 23);
            this.buttonResetCache.TabIndex = 16;
            this.buttonResetCache.Text = "Reset Cache";
            this.buttonResetCache.UseVisualStyleBackColor = false;
            // 
            // SalesforceConnection
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "SalesforceConnection";
            this.Size = new System.Drawing.Size(496, 272);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
