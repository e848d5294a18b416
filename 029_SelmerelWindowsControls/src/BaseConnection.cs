/*
 * A WinForms user control that edits a DatabaseInfo connection description: server, user,
 * password, database, port and Windows sign-in. RefreshView copies the DatabaseInfo into the
 * controls while _ChangingProgrammatically is set, so the change handlers, which otherwise write
 * each edit back into DbInfo, ignore that echo. The database combo is filled only when it drops
 * down: the provider's list is fetched on a worker thread while a placeholder item shows. Picking
 * a database stores it and raises DatabaseSelected. The test buttons open DataSourceTesterForm on
 * the current DbInfo.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
	public class BaseConnectionControl : BaseUserControl, IConnectionDbControl
	{
		/// <summary>
		/// Guard flag set while code writes to the controls; every change handler checks it first
		/// so programmatic writes neither reach DbInfo nor recurse.
		/// </summary>
		protected bool _ChangingProgrammatically;

		/// <summary>
		/// The DbInfo getter replaces a null here with a new DatabaseInfo, but RefreshView,
		/// FillDatabases and the raise methods read this field directly and see whatever was
		/// assigned.
		/// </summary>
		private Selmerel.Core.DatabaseInfo _DbInfo = new DatabaseInfo();
		private bool _ShowAdditionalInfo = true;
		private bool _AskForDatabaseName = true;
		private Selmerel.Core.DataProviderType _ProviderType;
		/// <summary>
		/// Placeholder that is the only combo item while a load runs;
		/// comboBoxDatabase_SelectedIndexChanged compares against it so it is never stored as a
		/// database name.
		/// </summary>
		private const string _LOADING = "Loading databases...";

		private System.ComponentModel.IContainer components;
		public System.Windows.Forms.GroupBox groupBoxServer;
		private System.Windows.Forms.CheckBox checkBoxWinAuth;
		public System.Windows.Forms.ComboBox comboBoxDatabase;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		protected System.Windows.Forms.Label labeDatanase;
		public System.Windows.Forms.TextBox textBoxPwd;
		public System.Windows.Forms.TextBox textBoxUser;
		public System.Windows.Forms.TextBox textBoxServer;
		public System.Windows.Forms.TextBox textBoxDatabase;
		private System.Windows.Forms.Button buttonAdditionalCOnnectionInfo;
		public System.Windows.Forms.TextBox textBoxPort;
		public System.Windows.Forms.Label labelPort;
		public System.Windows.Forms.Button buttonTestConnection;
		private System.Windows.Forms.Button buttonLoadXML;
		protected System.Windows.Forms.Label label1;
		public System.Windows.Forms.Button buttonTestServerConnection;

		public BaseConnectionControl()
		{
			InitializeComponent();
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DatabaseInfo DbInfo
		{
			get
			{
				if(_DbInfo == null)
				{
					_DbInfo = new DatabaseInfo();
				}
				return _DbInfo;
			}
			// Assigning a new info rewrites every field through RefreshView, with the edit
			// handlers suppressed during the rewrite.
			set
			{
				_DbInfo = value;
				// The checkbox is enabled only when the new provider supports Windows sign-in.
				checkBoxWinAuth.Enabled = _DbInfo.GetProvider().SupportsWinAuthentication;
				RefreshView();
			}
		}

		[Browsable(false)]
		public bool UseWindowsAuthentication
		{
			get
			{
				return checkBoxWinAuth.Checked;
			}
		}

		/// <summary>
		/// The base control reports false and ignores assignments; derived controls may override
		/// it.
		/// </summary>
		public virtual bool ShowSchema
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		public bool ShowAdditionalInfo
		{
			get
			{
				return _ShowAdditionalInfo;
			}
			set
			{
				_ShowAdditionalInfo = value;
				buttonAdditionalCOnnectionInfo.Visible = value;
			}

		}

		/// <summary>
		/// The database inputs are toggled only when the provider for ProviderType does not need a
		/// database to connect, so set ProviderType before this property. The value is also passed
		/// as CheckForDatabase to both tester forms.
		/// </summary>
		public bool AskForDatabaseName
		{
			get
			{
				return _AskForDatabaseName;
			}
			set
			{
				_AskForDatabaseName = value;

				if(!JaldaLinContext.DbProviders[ProviderType].NeedsDatabaseForConnection)
				{
					textBoxDatabase.Enabled = value;
					comboBoxDatabase.Enabled = value;
				}
			}

		}

		public DataProviderType ProviderType
		{
			get
			{
				return _ProviderType;
			}
			set
			{
				_ProviderType = value;
			}
		}

		/// <summary>
		/// True disables all credential, server and database inputs and clears them; since the
		/// guard flag is not set, the clearing text changes also empty the matching DbInfo values.
		/// False re-enables the inputs without restoring any text.
		/// </summary>
		private void SetUseCurrent(bool flag)
		{
			checkBoxWinAuth.Enabled = !flag;
			textBoxUser.Enabled = !flag;
			textBoxPwd.Enabled = !flag;
			textBoxDatabase.Enabled = !flag;
			textBoxServer.Enabled = !flag;
			comboBoxDatabase.Enabled = !flag;
			if(flag)
			{
				textBoxUser.Text = String.Empty;
				textBoxPwd.Text = String.Empty;
				textBoxDatabase.Text = String.Empty;
				comboBoxDatabase.Items.Clear();
				textBoxServer.Text = String.Empty;
			}
		}

		protected virtual void RefreshView()
		{
			_ChangingProgrammatically = true;
			if(_DbInfo != null)
			{
				// this provider supports windows auth
				if(_DbInfo.GetProvider().SupportsWinAuthentication)
				{
					checkBoxWinAuth.Visible = true;
					// but the db info may not have been created using win auth yet
                    checkBoxWinAuth.Checked = DbInfo.UseWindowsAuthentication;
				}
				else
				{
					checkBoxWinAuth.Visible = false;
					checkBoxWinAuth.Checked = false;
				}

				// Under Windows sign-in the user and password boxes are blanked, but DbInfo keeps
				// its stored user and password because the handlers are suppressed here.
				textBoxUser.Enabled = !checkBoxWinAuth.Checked;
				textBoxPwd.Enabled = !checkBoxWinAuth.Checked;

                if (checkBoxWinAuth.Checked)
                {
                    textBoxPwd.Text = string.Empty;
                    textBoxUser.Text = string.Empty;
                }
                else
                {
                    textBoxPwd.Text = _DbInfo.Password;
                    textBoxUser.Text = _DbInfo.User;
                }

				textBoxServer.Text = _DbInfo.Server;
				textBoxDatabase.Text = _DbInfo.Database;
				textBoxPort.Text = _DbInfo.Port.ToString();

				// The current database is added as an item so the DropDownList combo can show it
				// as selected before the full list has been loaded.
				if (_DbInfo.Database != null)
				{
					comboBoxDatabase.Items.Add(_DbInfo.Database);
					comboBoxDatabase.SelectedItem = _DbInfo.Database;
				}
				else
				{
					comboBoxDatabase.Items.Clear();
				}
			}
			else
			{
				checkBoxWinAuth.Checked = false;
				textBoxPwd.Text = String.Empty;
				textBoxServer.Text = String.Empty;
				textBoxUser.Text = String.Empty;
				textBoxPort.Text = String.Empty;
				comboBoxDatabase.Items.Clear();
			}

			_ChangingProgrammatically = false;
		}

		private void textBoxPwd_TextChanged(object sender, System.EventArgs e)
		{
			if(_ChangingProgrammatically)
			{
				return;
			}
			DbInfo.Password = textBoxPwd.Text;
		}

		private void textBoxUser_TextChanged(object sender, System.EventArgs e)
		{
			if(_ChangingProgrammatically)
			{
				return;
			}
			DbInfo.User = textBoxUser.Text;
		}

		/// <summary>
		/// Listeners receive the info with TableInfo already reset to null; isInfoValid is passed
		/// through to the event arguments unchanged.
		/// </summary>
		protected void RaiseDatabaseInfoChangedEvent(bool isInfoValid)
		{
			_DbInfo.TableInfo = null;                      // reset TableInfo

            if (DatabaseSelected != null)
            {
                var a = new DatabaseInfoEventArgs(isInfoValid) { DataBaseInfo = _DbInfo };
                DatabaseSelected(a);
            }
        }

		/// <summary>
		/// Unlike the changed event, this leaves TableInfo as it is.
		/// </summary>
		protected void RaiseDatabaseInfoModifiedEvent(bool isInfoValid)
		{
			if(DatabaseModified != null)
			{
                var a = new DatabaseInfoEventArgs(isInfoValid) { DataBaseInfo = _DbInfo };
                DatabaseModified(a);
			}
		}

		/// <summary>
		/// Runs on a worker thread through GetDatabasesAsync. A missing provider becomes a
		/// DbProviderException that is shown here and turned into a null result; other exception
		/// types propagate to the awaiting caller.
		/// </summary>
		private StringCollection GetDatabases()
		{
			try
			{
				var dxProvider = _DbInfo.GetProvider();
				if (dxProvider == null)
				{
					throw new DbProviderException(string.Format(Localizable.Messages.CannotFindDatabaseProviderP0.Text, _DbInfo.DataProvider));
				}

				return dxProvider.GetDatabases(_DbInfo);
			}
			catch(DbProviderException ex)
			{
				InfoBox.ShowError(ex);
			}

			return null;
		}

		private async Task<StringCollection> GetDatabasesAsync()
		{
			// Task.Run keeps the provider call off the UI thread; the await resumes on the UI
			// thread, so FillDatabases can update the combo afterwards.
			return await Task.Run(() => GetDatabases());
		}

		private async Task FillDatabases()
		{
			comboBoxDatabase.Items.Clear();
			comboBoxDatabase.Items.Add(_LOADING);

			try
			{
				var databases = await GetDatabasesAsync();

				comboBoxDatabase.Items.Clear();

				// Null means GetDatabases failed and already showed the error; the database name
				// is reset to empty and a single blank item is offered.
				if (databases == null)
				{
					_DbInfo.Database = String.Empty;
					comboBoxDatabase.Items.Add("");
					comboBoxDatabase.Focus();
					return;
				}

				foreach (var database in databases)
				{
					if (database != null)
						comboBoxDatabase.Items.Add(database);
				}
			
				// Reselects the current database in the new list; IndexOf yields -1 when the name
				// is absent, which clears the selection. The guard keeps this from raising
				// DatabaseSelected again.
				if (!string.IsNullOrEmpty(_DbInfo.Database))
				{
					// avoid recursive call
					_ChangingProgrammatically = true;

					comboBoxDatabase.SelectedIndex = comboBoxDatabase.Items.IndexOf(_DbInfo.Database);
					
					_ChangingProgrammatically = false;
				}
			}
			catch(DbProviderException dbEx)
			{
				_DbInfo.Database = String.Empty;
				InfoBox.ShowError(dbEx);
				comboBoxDatabase.Items.Add("");
				comboBoxDatabase.Focus();

				// Sends Escape to the focused combo, closing its open list after the error.
				SendKeys.Send("{esc}");
			}
		}

		/// <summary>
		/// Stores the new choice in DbInfo, then RefreshView blanks or restores the user and
		/// password boxes from DbInfo.
		/// </summary>
		private void checkBoxWinAuth_CheckedChanged(object sender, System.EventArgs e)
		{
			if(_ChangingProgrammatically)
			{
				return;
			}
			DbInfo.UseWindowsAuthentication = checkBoxWinAuth.Checked;
			RefreshView();
		
		}

		private void textBoxUser_TextChanged_1(object sender, System.EventArgs e)
		{
			if(_ChangingProgrammatically)
			{
				return;
			}
			DbInfo.User = textBoxUser.Text;
		}

		private void textBoxPwd_TextChanged_1(object sender, System.EventArgs e)
		{
			if(_ChangingProgrammatically)
			{
				return;
			}
			DbInfo.Password = textBoxPwd.Text;
		}

		private void textBoxServer_TextChanged(object sender, System.EventArgs e)
		{
			if(_ChangingProgrammatically)
			{
				return;
			}

			// Stored trimmed: typing " db01 " keeps the spaces in the box but sets Server to
			// "db01".
			DbInfo.Server = textBoxServer.Text.Trim();
		}

		private void textBoxServer_LostFocus(object sender, System.EventArgs e)
		{
		}

		private void comboBoxDatabase_SelectedIndexChanged(object sender, System.EventArgs e)
		{

			// Ignores a cleared selection (index -1) and selections made by code under the guard.
			if(comboBoxDatabase.SelectedIndex < 0 || _ChangingProgrammatically)
			{
				return;
			}
			// If the user picks the loading placeholder before the list arrives, the selection is
			// reset to -1 instead of saving the placeholder text.
			if(comboBoxDatabase.SelectedIndex == 0  && comboBoxDatabase.Items[0].ToString() == _LOADING)
			{
				_ChangingProgrammatically = true;
				comboBoxDatabase.SelectedIndex = - 1;
				_ChangingProgrammatically = false;
				return;
			}

			DbInfo.Database = (string) comboBoxDatabase.SelectedItem;
			RaiseDatabaseInfoChangedEvent(true);
		}

		private async void comboBoxDatabase_DropDown(object sender, System.EventArgs e)
		{
			await FillDatabases();
		}

		public event ConnectionControlEventHandler DatabaseSelected;
		public event ConnectionControlEventHandler DatabaseModified;

		private void textBoxDatabase_TextChanged(object sender, System.EventArgs e)
		{
			if(_ChangingProgrammatically)
			{
				return;
			}
			// This text box is hidden by default and sits at the same position as the combo.
			DbInfo.Database = textBoxDatabase.Text.Trim();
		}

		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.groupBoxServer = new System.Windows.Forms.GroupBox();
            this.buttonTestServerConnection = new System.Windows.Forms.Button();
            this.buttonLoadXML = new System.Windows.Forms.Button();
            this.buttonTestConnection = new System.Windows.Forms.Button();
            this.textBoxPort = new System.Windows.Forms.TextBox();
            this.labelPort = new System.Windows.Forms.Label();
            this.buttonAdditionalCOnnectionInfo = new System.Windows.Forms.Button();
            this.textBoxDatabase = new System.Windows.Forms.TextBox();
            this.checkBoxWinAuth = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBoxDatabase = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.labeDatanase = new System.Windows.Forms.Label();
            this.textBoxPwd = new System.Windows.Forms.TextBox();
            this.textBoxUser = new System.Windows.Forms.TextBox();
            this.textBoxServer = new System.Windows.Forms.TextBox();
            this.groupBoxServer.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxServer
            // 
            this.groupBoxServer.BackColor = System.Drawing.SystemColors.Window;
            this.groupBoxServer.Controls.Add(this.buttonTestServerConnection);
            this.groupBoxServer.Controls.Add(this.buttonLoadXML);
            this.groupBoxServer.Controls.Add(this.buttonTestConnection);
            this.groupBoxServer.Controls.Add(this.textBoxPort);
            this.groupBoxServer.Controls.Add(this.labelPort);
            this.groupBoxServer.Controls.Add(this.buttonAdditionalCOnnectionInfo);
            this.groupBoxServer.Controls.Add(this.textBoxDatabase);
            this.groupBoxServer.Controls.Add(this.checkBoxWinAuth);
            this.groupBoxServer.Controls.Add(this.label1);
            this.groupBoxServer.Controls.Add(this.comboBoxDatabase);
            this.groupBoxServer.Controls.Add(this.label2);
            this.groupBoxServer.Controls.Add(this.label3);
            this.groupBoxServer.Controls.Add(this.labeDatanase);
            this.groupBoxServer.Controls.Add(this.textBoxPwd);
            this.groupBoxServer.Controls.Add(this.textBoxUser);
            this.groupBoxServer.Controls.Add(this.textBoxServer);
            this.groupBoxServer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxServer.Location = new System.Drawing.Point(0, 0);
            this.groupBoxServer.Name = "groupBoxServer";
            this.groupBoxServer.Size = new System.Drawing.Size(458, 238);
            this.groupBoxServer.TabIndex = 0;
            this.groupBoxServer.TabStop = false;
            // 
            // buttonTestServerConnection
            // 
            this.buttonTestServerConnection.BackColor = System.Drawing.SystemColors.Window;
            this.buttonTestServerConnection.Location = new System.Drawing.Point(145, 193);
            this.buttonTestServerConnection.Name = "buttonTestServerConnection";
            this.buttonTestServerConnection.Size = new System.Drawing.Size(149, 23);
            this.buttonTestServerConnection.TabIndex = 15;
            this.buttonTestServerConnection.Text = "Test Connection at Server...";
            this.buttonTestServerConnection.UseVisualStyleBackColor = false;
            this.buttonTestServerConnection.Visible = false;
            this.buttonTestServerConnection.Click += new System.EventHandler(this.buttonTestServerConnection_Click);
            // 
            // buttonLoadXML
            // 
            this.buttonLoadXML.BackColor = System.Drawing.SystemColors.Window;
            this.buttonLoadXML.Location = new System.Drawing.Point(201, 11);
            this.buttonLoadXML.Name = "buttonLoadXML";
            this.buttonLoadXML.Size = new System.Drawing.Size(83, 23);
            this.buttonLoadXML.TabIndex = 1;
            this.buttonLoadXML.Text = "Load  XML";
            this.buttonLoadXML.UseVisualStyleBackColor = false;
            this.buttonLoadXML.Visible = false;
            this.buttonLoadXML.Click += new System.EventHandler(this.buttonLoadXML_Click);
            // 
            // buttonTestConnection
            // 
            this.buttonTestConnection.BackColor = System.Drawing.SystemColors.Window;
            this.buttonTestConnection.Location = new System.Drawing.Point(302, 193);
            this.buttonTestConnection.Name = "buttonTestConnection";
            this.buttonTestConnection.Size = new System.Drawing.Size(139, 23);
            this.buttonTestConnection.TabIndex = 14;
            this.buttonTestConnection.Text = "Test Connection...";
            this.buttonTestConnection.UseVisualStyleBackColor = false;
            this.buttonTestConnection.Click += new System.EventHandler(this.buttonTestConnection_Click);
            // 
            // textBoxPort
            // 
            this.textBoxPort.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxPort.Location = new System.Drawing.Point(147, 168);
            this.textBoxPort.MaxLength = 9;
            this.textBoxPort.Name = "textBoxPort";
            this.textBoxPort.Size = new System.Drawing.Size(293, 20);
            this.textBoxPort.TabIndex = 13;
            this.textBoxPort.TextChanged += new System.EventHandler(this.textBoxPort_TextChanged);
            // 
            // labelPort
            // 
            this.labelPort.AutoEllipsis = true;
            this.labelPort.BackColor = System.Drawing.SystemColors.Window;
            this.labelPort.Location = new System.Drawing.Point(13, 171);
            this.labelPort.Name = "labelPort";
            this.labelPort.Size = new System.Drawing.Size(128, 17);
            this.labelPort.TabIndex = 12;
            this.labelPort.Text = "Port:";
            // 
            // buttonAdditionalCOnnectionInfo
            // 
            this.buttonAdditionalCOnnectionInfo.BackColor = System.Drawing.SystemColors.Window;
            this.buttonAdditionalCOnnectionInfo.Location = new System.Drawing.Point(287, 11);
            this.buttonAdditionalCOnnectionInfo.Name = "buttonAdditionalCOnnectionInfo";
            this.buttonAdditionalCOnnectionInfo.Size = new System.Drawing.Size(154, 23);
            this.buttonAdditionalCOnnectionInfo.TabIndex = 2;
            this.buttonAdditionalCOnnectionInfo.Text = "Advanced Connection Info...";
            this.buttonAdditionalCOnnectionInfo.UseVisualStyleBackColor = false;
            this.buttonAdditionalCOnnectionInfo.Click += new System.EventHandler(this.buttonAdditionalCOnnectionInfo_Click);
            // 
            // textBoxDatabase
            // 
            this.textBoxDatabase.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxDatabase.Location = new System.Drawing.Point(147, 140);
            this.textBoxDatabase.Name = "textBoxDatabase";
            this.textBoxDatabase.Size = new System.Drawing.Size(293, 20);
            this.textBoxDatabase.TabIndex = 11;
            this.textBoxDatabase.Visible = false;
            this.textBoxDatabase.TextChanged += new System.EventHandler(this.textBoxDatabase_TextChanged);
            // 
            // checkBoxWinAuth
            // 
            this.checkBoxWinAuth.AutoEllipsis = true;
            this.checkBoxWinAuth.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxWinAuth.Location = new System.Drawing.Point(16, 14);
            this.checkBoxWinAuth.Name = "checkBoxWinAuth";
            this.checkBoxWinAuth.Size = new System.Drawing.Size(184, 17);
            this.checkBoxWinAuth.TabIndex = 0;
            this.checkBoxWinAuth.Text = "Use Windows Authentication";
            this.checkBoxWinAuth.UseVisualStyleBackColor = false;
            this.checkBoxWinAuth.Visible = false;
            this.checkBoxWinAuth.CheckedChanged += new System.EventHandler(this.checkBoxWinAuth_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoEllipsis = true;
            this.label1.BackColor = System.Drawing.SystemColors.Window;
            this.label1.Location = new System.Drawing.Point(13, 111);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(128, 17);
            this.label1.TabIndex = 7;
            this.label1.Text = "Server Name:";
            // 
            // comboBoxDatabase
            // 
            this.comboBoxDatabase.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.comboBoxDatabase.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBoxDatabase.BackColor = System.Drawing.SystemColors.Window;
            this.comboBoxDatabase.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDatabase.FormattingEnabled = true;
            this.comboBoxDatabase.Location = new System.Drawing.Point(147, 140);
            this.comboBoxDatabase.Name = "comboBoxDatabase";
            this.comboBoxDatabase.Size = new System.Drawing.Size(293, 21);
            this.comboBoxDatabase.TabIndex = 10;
            this.comboBoxDatabase.DropDown += new System.EventHandler(this.comboBoxDatabase_DropDown);
            this.comboBoxDatabase.SelectedIndexChanged += new System.EventHandler(this.comboBoxDatabase_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoEllipsis = true;
            this.label2.BackColor = System.Drawing.SystemColors.Window;
            this.label2.Location = new System.Drawing.Point(13, 47);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(128, 17);
            this.label2.TabIndex = 3;
            this.label2.Text = "User Id:";
            // 
            // label3
            // 
            this.label3.AutoEllipsis = true;
            this.label3.BackColor = System.Drawing.SystemColors.Window;
            this.label3.Location = new System.Drawing.Point(13, 78);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(128, 17);
            this.label3.TabIndex = 5;
            this.label3.Text = "Password:";
            // 
            // labeDatanase
            // 
            this.labeDatanase.AutoEllipsis = true;
            this.labeDatanase.BackColor = System.Drawing.SystemColors.Window;
            this.labeDatanase.Location = new System.Drawing.Point(13, 142);
            this.labeDatanase.Name = "labeDatanase";
            this.labeDatanase.Size = new System.Drawing.Size(128, 17);
            this.labeDatanase.TabIndex = 9;
            this.labeDatanase.Text = "Database:";
            // 
            // textBoxPwd
            // 
            this.textBoxPwd.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxPwd.Location = new System.Drawing.Point(147, 76);
            this.textBoxPwd.Name = "textBoxPwd";
            this.textBoxPwd.PasswordChar = '*';
            this.textBoxPwd.Size = new System.Drawing.Size(293, 20);
            this.textBoxPwd.TabIndex = 6;
            this.textBoxPwd.TextChanged += new System.EventHandler(this.textBoxPwd_TextChanged_1);
            // 
            // textBoxUser
            // 
            this.textBoxUser.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxUser.Location = new System.Drawing.Point(147, 44);
            this.textBoxUser.Name = "textBoxUser";
            this.textBoxUser.Size = new System.Drawing.Size(293, 20);
            this.textBoxUser.TabIndex = 4;
            this.textBoxUser.TextChanged += new System.EventHandler(this.textBoxUser_TextChanged_1);
            // 
            // textBoxServer
            // 
            this.textBoxServer.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxServer.Location = new System.Drawing.Point(147, 109);
            this.textBoxServer.Name = "textBoxServer";
            this.textBoxServer.Size = new System.Drawing.Size(293, 20);
            this.textBoxServer.TabIndex = 8;
            this.textBoxServer.TextChanged += new System.EventHandler(this.textBoxServer_TextChanged);
            this.textBoxServer.LostFocus += new System.EventHandler(this.textBoxServer_LostFocus);
            // 
            // BaseConnectionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxServer);
            this.Name = "BaseConnectionControl";
            this.Size = new System.Drawing.Size(458, 238);
            this.groupBoxServer.ResumeLayout(false);
            this.groupBoxServer.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Used only by the server test button; when null that form keeps its own tester.
		/// </summary>
		public DbConnectionTester ConnectionTester { get; set; }

        /// <summary>
        /// The dialog gets DbInfo as CurrentInstance; the fields here are not refreshed after it
        /// closes.
        /// </summary>
        private void buttonAdditionalCOnnectionInfo_Click(object sender, System.EventArgs e)
		{
			FormAdditionalInfo form = new FormAdditionalInfo();
			form.CurrentInstance = DbInfo;
			form.StartPosition = FormStartPosition.CenterParent;
			form.ShowDialog();
		}

		/// <summary>
		/// Parses on every keystroke. Typing "5432" sets Port to 5432; "54a" or an emptied box
		/// throws FormatException, shows an error and restores the previous port text under the
		/// guard. MaxLength 9 keeps digit strings within int range.
		/// </summary>
		private void textBoxPort_TextChanged(object sender, System.EventArgs e)
		{
			if(_ChangingProgrammatically)
			{
				return;				
			}
			string s = textBoxPort.Text.Trim();
			try
			{
				int p = System.Convert.ToInt32(s);
				DbInfo.Port = p;
			}
			catch(System.FormatException)
			{
				InfoBox.ShowError(String.Format(Localizable.Messages.P0IsNotAValidValueForThePortNumber_PleaseProvideWithAValidPortNumber.Text, s));
				_ChangingProgrammatically = true;
				textBoxPort.Text = _DbInfo.Port.ToString();
				_ChangingProgrammatically = false;
			}
		}

        /// <summary>
        /// Tests the current DbInfo with the form's default tester.
        /// </summary>
        private void buttonTestConnection_Click(object sender, System.EventArgs e)
        {
            var frm = new DataSourceTesterForm { CheckForDatabase = AskForDatabaseName, DatabaseInfo = DbInfo };
            frm.ShowDialog(this);
        }

		private void buttonLoadXML_Click(object sender, System.EventArgs e)
		{
           
		}

		/// <summary>
		/// Same as the plain test, but hands over ConnectionTester when one is set; this button is
		/// hidden by default.
		/// </summary>
		private void buttonTestServerConnection_Click(object sender, System.EventArgs e)
		{
			DataSourceTesterForm frm = new DataSourceTesterForm();
			frm.CheckForDatabase = this.AskForDatabaseName;
			frm.DatabaseInfo = this.DbInfo;
			if(ConnectionTester != null)
			{
				frm.Tester = ConnectionTester;
			}
			frm.ShowDialog(this);
		}

		#region IControl Members
		public Selmerel.Transfer.DesignerContext DesignerContext { get; set; }

		/// <summary>
		/// Replaces the designer's English captions with localized resource strings after the base
		/// control localizes its own.
		/// </summary>
		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

            buttonLoadXML.Text = Localizable.Controls.BaseConnectionControl_buttonLoadXML_Text;
            buttonTestConnection.Text = Localizable.Controls.BaseConnectionControl_buttonTestConnection_Text;
            labelPort.Text = Localizable.Controls.BaseConnectionControl_labelPort_Text;
            buttonAdditionalCOnnectionInfo.Text = Localizable.Controls.BaseConnectionControl_buttonAdditionalCOnnectionInfo_Text;
            checkBoxWinAuth.Text = Localizable.Controls.BaseConnectionControl_checkBoxWinAuth_Text;
            label1.Text = Localizable.Controls.BaseConnectionControl_label1_Text;
            label2.Text = Localizable.Controls.BaseConnectionControl_label2_Text;
            label3.Text = Localizable.Controls.BaseConnectionControl_label3_Text;
            labeDatanase.Text = Localizable.Controls.BaseConnectionControl_labeDatanase_Text;
            buttonTestServerConnection.Text = Localizable.Controls.BaseConnectionControl_buttonTestServerConnection_Text;
            labelPort.Text = Localizable.Controls.BaseConnectionControl_labelPort_Text;
            checkBoxWinAuth.Text = Localizable.Controls.BaseConnectionControl_checkBoxWinAuth_Text;
            label1.Text = Localizable.Controls.BaseConnectionControl_label1_Text;
            label2.Text = Localizable.Controls.BaseConnectionControl_label2_Text;
            label3.Text = Localizable.Controls.BaseConnectionControl_label3_Text;
            labeDatanase.Text = Localizable.Controls.BaseConnectionControl_labeDatanase_Text;
		}
		#endregion
	}
}
