/*
 * A WinForms user control that edits a DatabaseInfo for the Adm provider: user, password, server
 * and database. Assigning DbInfo calls RefreshView, which copies the stored values into the
 * widgets while _IsChangingProgrammatically is set, so the change handlers don't write them back.
 * Later edits in the widgets go straight into the same DatabaseInfo, and server or database
 * changes also raise DatabaseSelected. The database list is fetched from the provider only when
 * its drop-down opens. DbInfo must be assigned before the user interacts, because every handler
 * dereferences it.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Oql;
using Selmerel.Transfer;
using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.WindowsControls
{
	public class SelmerelDataModelConnectionControl : BaseUserControl, IConnectionDbControl
	{
		private DatabaseInfo _DbInfo;
		/// <summary>
		/// Set while code fills the widgets, so the TextChanged and SelectedIndexChanged handlers
		/// ignore those changes instead of copying them into _DbInfo or raising events.
		/// </summary>
		private bool _IsChangingProgrammatically;
		public DesignerContext _DesignerContext;
		private IContainer components;
		private CheckBox checkBoxExclusive;
		private GroupBox groupBox;
		public ComboBox comboBoxDatabase;
		protected Label labeDatanase;
		protected Label labelServerDesc;
		public ComboBox comboBoxServer;
		protected Label labelServer;
		private Button buttonTestConnection;
		private TextBox textBoxPassword;
		private TextBox textBoxUser;
		private Label label2;
		private Label label1;

		public DesignerContext DesignerContext
		{
			get
			{
				return _DesignerContext;
			}
			set
			{
				_DesignerContext = value;
			}
		}

		public DataProviderType ProviderType { get; set; }

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DatabaseInfo DbInfo
		{
			get
			{
				return _DbInfo;
			}
			set
			{
				_DbInfo = value;
				// The provider is forced to Adm whatever the caller set. A null
				// value throws here, before the view is refreshed.
				_DbInfo.DataProvider = DataProviderType.Adm;
				RefreshView();
			}
		}

		public event ConnectionControlEventHandler DatabaseSelected;

		public event ConnectionControlEventHandler DatabaseModified;

		/// <summary>
		/// Always reports false, and assignments are ignored.
		/// </summary>
		public bool ShowAdditionalInfo
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		public bool ShowSchema
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		/// <summary>
		/// Tied to whether the database combo is enabled; the test button also passes it to the
		/// tester form as CheckForDatabase.
		/// </summary>
		public bool AskForDatabaseName
		{
			get
			{
				return comboBoxDatabase.Enabled;
			}
			set
			{
				comboBoxDatabase.Enabled = value;
			}
		}

		public SelmerelDataModelConnectionControl()
		{
			ProviderType = DataProviderType.Adm;
			InitializeComponent();
		}

		private void comboBoxDatabase_SelectedIndexChanged(object sender, EventArgs e)
		{
			// A negative index means nothing is selected, as happens after the item list is
			// cleared.
			if (comboBoxDatabase.SelectedIndex < 0 || _IsChangingProgrammatically)
			{
				return;
			}
			DbInfo.Database = (string)comboBoxDatabase.SelectedItem;
			RaiseDatabaseInfoChangedEvent(true);
		}

		private void comboBoxDatabase_DropDown(object sender, EventArgs e)
		{
			try
			{
				// The list is reloaded each time the drop-down opens, so it reflects the current
				// server and credentials.
				FillDatabases();
			}
			catch (DbProviderException ex)
			{
				InfoBox.ShowError(ex);
			}
		}

		private void RefreshView()
		{
			_IsChangingProgrammatically = true;
			FillServers();
			if (_DbInfo.Server != null)
			{
				string text = _DbInfo.Server ?? "";
				// The server must be in the list, or assigning SelectedItem selects nothing.
				if (!comboBoxServer.Items.Contains(text))
				{
					comboBoxServer.Items.Add(text);
				}
				comboBoxServer.SelectedItem = text;
			}
			else
			{
				comboBoxDatabase.Items.Clear();
			}
			if (_DbInfo.Database != null)
			{
				// Only the stored name is listed here; the full list is loaded on the drop-down.
				comboBoxDatabase.Items.Add(_DbInfo.Database);
				comboBoxDatabase.SelectedItem = _DbInfo.Database;
			}
			else
			{
				comboBoxDatabase.Items.Clear();
			}
			textBoxUser.Text = _DbInfo.User;
			textBoxPassword.Text = _DbInfo.Password;
			_IsChangingProgrammatically = false;
		}

		/// <summary>
		/// Raises DatabaseSelected with the given validity; the parameterless overload below raises
		/// DatabaseModified and always reports valid.
		/// </summary>
		private void RaiseDatabaseInfoChangedEvent(bool isInfoValid)
		{
			if (DatabaseSelected != null)
			{
				DatabaseInfoEventArgs e = new DatabaseInfoEventArgs(isInfoValid)
				{
					DataBaseInfo = _DbInfo
				};
				this.DatabaseSelected(e);
			}
		}

		private void RaiseDatabaseInfoChangedEvent()
		{
			if (DatabaseModified != null)
			{
				DatabaseInfoEventArgs e = new DatabaseInfoEventArgs(isValid: true)
				{
					DataBaseInfo = _DbInfo
				};
				this.DatabaseModified(e);
			}
		}

		private void FillDatabases()
		{
			comboBoxDatabase.Items.Clear();
			try
			{
				IDbProvider provider = _DbInfo.GetProvider();
				// A missing or null provider becomes a DbProviderException, so it takes the same
				// error path as a failed query.
				if (provider == null || provider is NullDbProvider)
				{
					throw new DbProviderException(string.Format(Localizable.Messages.PleaseCheckTransferServiceIsRunningAndTryAgain.Text, _DbInfo.DataProvider));
				}
				var databases = provider.GetDatabases(_DbInfo);
				foreach (string text in databases)
				{
					// Null names are skipped, so the list holds only real entries.
					if (text != null)
					{
						comboBoxDatabase.Items.Add(text);
					}
				}
				if (!string.IsNullOrEmpty(_DbInfo.Database))
				{
					_IsChangingProgrammatically = true;
					// Reselects the stored database in the new list; if the list lacks it, IndexOf
					// gives -1 and nothing is selected.
					comboBoxDatabase.SelectedIndex = comboBoxDatabase.Items.IndexOf(_DbInfo.Database);
					_IsChangingProgrammatically = false;
				}
			}
			catch (DbProviderException ex)
			{
				// On failure the database is cleared and one empty item is added, then Escape is
				// sent to the focused combo to close the open drop-down.
				_DbInfo.Database = string.Empty;
				InfoBox.ShowError(ex, Localizable.Messages.ErrorConnectingtoServerToGetDatabases.Text);
				comboBoxDatabase.Items.Add("");
				comboBoxDatabase.Focus();
				SendKeys.Send("{esc}");
			}
		}

		private void FillServers()
		{
			comboBoxServer.Items.Clear();
			// The list holds a single entry: the current server URI, or an empty string when there
			// is none.
			comboBoxServer.Items.Add(JaldaLinContext.Servers.CurrentServerUri ?? "");
		}

		private void comboBoxServer_SelectedIndexChanged(object sender, EventArgs e)
		{
			// SelectedItem is null when the list is cleared, which would otherwise overwrite
			// Server.
			if (!_IsChangingProgrammatically && comboBoxServer.SelectedItem != null)
			{
				_DbInfo.Server = comboBoxServer.SelectedItem.ToString();
				RaiseDatabaseInfoChangedEvent(isInfoValid: true);
			}
		}

		private void buttonTestConnection_Click(object sender, EventArgs e)
		{
			DataSourceTesterForm obj = new DataSourceTesterForm
			{
				CheckForDatabase = AskForDatabaseName,
				DatabaseInfo = DbInfo
			};
			obj.ShowDialog(this);
		}

		private void textBoxUser_TextChanged(object sender, EventArgs e)
		{
			if (!_IsChangingProgrammatically)
			{
				_DbInfo.User = ((TextBox)sender).Text;
			}
		}

		private void textBoxPassword_TextChanged(object sender, EventArgs e)
		{
			if (!_IsChangingProgrammatically)
			{
				_DbInfo.Password = ((TextBox)sender).Text;
			}
		}

		private void ComboBoxServer_TextChanged(object sender, EventArgs e)
		{
			if (!_IsChangingProgrammatically)
			{
				// Runs on every keystroke, so Server follows typed text and DatabaseSelected fires
				// each time.
				_DbInfo.Server = comboBoxServer.Text;
				RaiseDatabaseInfoChangedEvent(isInfoValid: true);
			}
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			buttonTestConnection.Text = Localizable.Controls.BaseConnectionControl_buttonTestConnection_Text;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Designer-generated layout; it also wires the event handlers used above.
		/// </summary>
		private void InitializeComponent()
		{
            this.checkBoxExclusive = new System.Windows.Forms.CheckBox();
            this.groupBox = new System.Windows.Forms.GroupBox();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.textBoxUser = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonTestConnection = new System.Windows.Forms.Button();
            this.labelServerDesc = new System.Windows.Forms.Label();
            this.comboBoxServer = new System.Windows.Forms.ComboBox();
            this.labelServer = new System.Windows.Forms.Label();
            this.comboBoxDatabase = new System.Windows.Forms.ComboBox();
            this.labeDatanase = new System.Windows.Forms.Label();
            this.groupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkBoxExclusive
            // 
            this.checkBoxExclusive.AutoSize = true;
            this.checkBoxExclusive.Location = new System.Drawing.Point(89, 134);
            this.checkBoxExclusive.Name = "checkBoxExclusive";
            this.checkBoxExclusive.Size = new System.Drawing.Size(71, 17);
            this.checkBoxExclusive.TabIndex = 5;
            this.checkBoxExclusive.Text = "Exclusive";
            this.checkBoxExclusive.UseVisualStyleBackColor = true;
            // 
            // groupBox
            // 
            this.groupBox.BackColor = System.Drawing.SystemColors.Window;
            this.groupBox.Controls.Add(this.textBoxPassword);
            this.groupBox.Controls.Add(this.textBoxUser);
            this.groupBox.Controls.Add(this.label2);
            this.groupBox.Controls.Add(this.label1);
            this.groupBox.Controls.Add(this.buttonTestConnection);
            this.groupBox.Controls.Add(this.labelServerDesc);
            this.groupBox.Controls.Add(this.comboBoxServer);
            this.groupBox.Controls.Add(this.labelServer);
            this.groupBox.Controls.Add(this.comboBoxDatabase);
            this.groupBox.Controls.Add(this.labeDatanase);
            this.groupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox.Location = new System.Drawing.Point(0, 0);
            this.groupBox.Name = "groupBox";
            this.groupBox.Size = new System.Drawing.Size(521, 255);
            this.groupBox.TabIndex = 12;
            this.groupBox.TabStop = false;
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxPassword.Location = new System.Drawing.Point(147, 44);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            this.textBoxPassword.Size = new System.Drawing.Size(293, 20);
            this.textBoxPassword.TabIndex = 20;
            this.textBoxPassword.TextChanged += new System.EventHandler(this.textBoxPassword_TextChanged);
            // 
            // textBoxUser
            // 
            this.textBoxUser.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxUser.Location = new System.Drawing.Point(147, 13);
            this.textBoxUser.Name = "textBoxUser";
            this.textBoxUser.Size = new System.Drawing.Size(293, 20);
            this.textBoxUser.TabIndex = 18;
            this.textBoxUser.TextChanged += new System.EventHandler(this.textBoxUser_TextChanged);
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.SystemColors.Window;
            this.label2.Location = new System.Drawing.Point(6, 47);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(136, 17);
            this.label2.TabIndex = 19;
            this.label2.Text = "Password:";
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.SystemColors.Window;
            this.label1.Location = new System.Drawing.Point(6, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(136, 17);
            this.label1.TabIndex = 17;
            this.label1.Text = "User:";
            // 
            // buttonTestConnection
            // 
            this.buttonTestConnection.Location = new System.Drawing.Point(338, 152);
            this.buttonTestConnection.Name = "buttonTestConnection";
            this.buttonTestConnection.Size = new System.Drawing.Size(102, 23);
            this.buttonTestConnection.TabIndex = 16;
            this.buttonTestConnection.Text = "Test Connection...";
            this.buttonTestConnection.UseVisualStyleBackColor = true;
            this.buttonTestConnection.Click += new System.EventHandler(this.buttonTestConnection_Click);
            // 
            // labelServerDesc
            // 
            this.labelServerDesc.AutoEllipsis = true;
            this.labelServerDesc.BackColor = System.Drawing.SystemColors.Window;
            this.labelServerDesc.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelServerDesc.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.labelServerDesc.Location = new System.Drawing.Point(6, 99);
            this.labelServerDesc.Name = "labelServerDesc";
            this.labelServerDesc.Size = new System.Drawing.Size(481, 17);
            this.labelServerDesc.TabIndex = 15;
            this.labelServerDesc.Text = "(Pick a server or type a server connection in the format  https://<Server Name>:<" +
    "Port Number>)";
            // 
            // comboBoxServer
            // 
            this.comboBoxServer.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.comboBoxServer.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBoxServer.BackColor = System.Drawing.SystemColors.Window;
            this.comboBoxServer.FormattingEnabled = true;
            this.comboBoxServer.Location = new System.Drawing.Point(147, 74);
            this.comboBoxServer.Name = "comboBoxServer";
            this.comboBoxServer.Size = new System.Drawing.Size(293, 21);
            this.comboBoxServer.Sorted = true;
            this.comboBoxServer.TabIndex = 14;
            this.comboBoxServer.SelectedIndexChanged += new System.EventHandler(this.comboBoxServer_SelectedIndexChanged);
            this.comboBoxServer.TextChanged += new System.EventHandler(this.ComboBoxServer_TextChanged);
            // 
            // labelServer
            // 
            this.labelServer.AutoEllipsis = true;
            this.labelServer.BackColor = System.Drawing.SystemColors.Window;
            this.labelServer.Location = new System.Drawing.Point(6, 78);
            this.labelServer.Name = "labelServer";
            this.labelServer.Size = new System.Drawing.Size(128, 17);
            this.labelServer.TabIndex = 13;
            this.labelServer.Text = "Server:";
            // 
            // comboBoxDatabase
            // 
            this.comboBoxDatabase.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.comboBoxDatabase.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBoxDatabase.BackColor = System.Drawing.SystemColors.Window;
            this.comboBoxDatabase.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDatabase.FormattingEnabled = true;
            this.comboBoxDatabase.Location = new System.Drawing.Point(147, 125);
            this.comboBoxDatabase.Name = "comboBoxDatabase";
            this.comboBoxDatabase.Size = new System.Drawing.Size(293, 21);
            this.comboBoxDatabase.Sorted = true;
            this.comboBoxDatabase.TabIndex = 12;
            this.comboBoxDatabase.DropDown += new System.EventHandler(this.comboBoxDatabase_DropDown);
            this.comboBoxDatabase.SelectedIndexChanged += new System.EventHandler(this.comboBoxDatabase_SelectedIndexChanged);
            // 
            // labeDatanase
            // 
            this.labeDatanase.AutoEllipsis = true;
            this.labeDatanase.BackColor = System.Drawing.SystemColors.Window;
            this.labeDatanase.Location = new System.Drawing.Point(6, 129);
            this.labeDatanase.Name = "labeDatanase";
            this.labeDatanase.Size = new System.Drawing.Size(128, 17);
            this.labeDatanase.TabIndex = 11;
            this.labeDatanase.Text = "Database:";
            // 
            // SelmerelDataModelConnectionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox);
            this.Name = "SelmerelDataModelConnectionControl";
            this.Size = new System.Drawing.Size(521, 255);
            this.groupBox.ResumeLayout(false);
            this.groupBox.PerformLayout();
            this.ResumeLayout(false);

        }
	}
}
