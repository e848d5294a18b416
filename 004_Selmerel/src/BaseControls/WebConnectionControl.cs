/*
 * A WinForms user control that edits a WebConnectInfo object through its fields. Assigning
 * Connection fills the text boxes, SSL check box and log-level combo from that object, and each
 * change handler writes the edited value back into the same object. While the view is filled from
 * code, the _Suspended flag stops those handlers from writing back. The Recent drop-down lists
 * connections read as XML from the user's MRU list under MruTagName, and choosing one replaces
 * Connection. The test button builds a MailSetup from the current connection and opens a
 * test-email dialog with it.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Selmerel.BaseControls
{
	public class WebConnectionControl : BaseUserControl
	{
		private WebConnectInfo _Connection;

		/// <summary>
		/// Set by RefreshView, ClearView, FillRecentCombo and SetIntegerField while they change
		/// controls from code; every change handler returns early while it is set, so filling the
		/// view never writes into Connection.
		/// </summary>
		private bool _Suspended;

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

		protected TextBox textBoxPort;

		protected Label labelPort;

		private CheckBox checkBoxForceSsl;

		private Label label1;

		private ComboBox comboBoxRecent;

		private GroupBox groupBox1;

		private Label label7;

		private ComboBox comboBoxLogLevel;

		private Label label2;

		/// <summary>
		/// Key used to look up the MRU list; assigning MruTagName reloads the Recent combo at once.
		/// </summary>
		private string _MruTagName = "WebConnection";

		private bool _TestConnectionEnabled = true;

		public bool TestConnectionEnabled
		{
			get
			{
				return _TestConnectionEnabled;
			}
			set
			{
				_TestConnectionEnabled = value;
				ToggleTestConnectionButton();
			}
		}

		public string MruTagName
		{
			get
			{
				return _MruTagName;
			}
			set
			{
				_MruTagName = value;
				FillRecentCombo();
			}
		}

		public WebConnectInfo Connection
		{
			get
			{
				return _Connection;
			}
			set
			{
				_Connection = value;
				// A null connection only blanks the text boxes; the change handlers below skip
				// writing while no connection is assigned.
				if (value != null)
				{
					RefreshView();
				}
				else
				{
					ClearView();
				}
			}
		}

		public int DefaultPortNumber { get; set; }

		public WebConnectionControl()
		{
			InitializeComponent();
			// The log-level combo is filled with the LoggingLevel values before any handler is
			// attached, so filling it cannot touch a connection.
			ControlUtils.FillComboWithType(comboBoxLogLevel, typeof(LoggingLevel));
			DefaultPortNumber = 21;
			// Handlers are attached after InitializeComponent, so the designer's default texts are
			// already set and do not raise these handlers.
			textBoxLogin.TextChanged += textBoxLogin_TextChanged;
			textBoxTimeout.TextChanged += textBoxTimeout_TextChanged;
			textBoxPassword.TextChanged += textBoxPassword_TextChanged;
			textBoxRetries.TextChanged += textBoxRetries_TextChanged;
			textBoxFtpURl.TextChanged += textBoxFtpURl_TextChanged;
			buttonTestConnection.Click += buttonTestConnection_Click;
			textBoxPort.TextChanged += textBoxPort_TextChanged;
			checkBoxForceSsl.CheckedChanged += checkBoxForceSsl_CheckedChanged;
			comboBoxRecent.SelectedIndexChanged += comboBoxRecent_SelectedIndexChanged;
			comboBoxLogLevel.SelectedIndexChanged += ComboBoxLogLevel_SelectedIndexChanged;
			FillRecentCombo();
		}

		private void comboBoxRecent_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_Suspended)
			{
				return;
			}
			// A null selection, or an item that is not a WebConnectInfo, leaves the current
			// connection unchanged.
			if (comboBoxRecent.SelectedItem is WebConnectInfo)
			{
				Connection = (comboBoxRecent.SelectedItem as WebConnectInfo);
				RefreshView();
			}
		}

		private void ComboBoxLogLevel_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_Suspended || Connection == null)
			{
				return;
			}
			// Only a non-null result is written back; otherwise the connection keeps its log
			// level.
			object enumFromCombo = ControlUtils.GetEnumFromCombo(comboBoxLogLevel, typeof(LoggingLevel));
			if (enumFromCombo != null)
			{
				Connection.LogLevel = (LoggingLevel)enumFromCombo;
			}
		}

		private void FillRecentCombo()
		{
			_Suspended = true;
			comboBoxRecent.Items.Clear();
			// Each MRU item's Name holds a WebConnectInfo serialized as XML. An entry that fails
			// to convert is dropped by the empty catch, so a damaged entry simply does not appear
			// in the list.
			foreach (MruItem item in JaldaLinContext.UserContext.GetListForDisplay(MruTagName))
			{
				try
				{
					WebConnectInfo webConnectInfo = (WebConnectInfo)XmlConverter.XmlToClassObject(item.Name, typeof(WebConnectInfo));
					comboBoxRecent.Items.Add(webConnectInfo);
				}
				catch
				{
				}
			}
			// The combo shows each item's DisplayText property instead of its ToString.
			comboBoxRecent.DisplayMember = "DisplayText";
			_Suspended = false;
		}

		private void checkBoxForceSsl_CheckedChanged(object sender, EventArgs e)
		{
			if (!_Suspended && Connection != null)
			{
				Connection.RequireSSL = checkBoxForceSsl.Checked;
			}
		}

		private void buttonTestConnection_Click(object sender, EventArgs e)
		{
			FormSendTestEmailWPF formSendTestEmail = new FormSendTestEmailWPF();
			formSendTestEmail.MailSetup = CreateMailSetup();
			formSendTestEmail.ShowDialog();
		}

		/// <summary>
		/// The login name is used as both the sender address and the user id. With no connection,
		/// an empty MailSetup is returned.
		/// </summary>
		private MailSetup CreateMailSetup()
		{
			MailSetup mailSetup = new MailSetup();
			if (Connection != null)
			{
				mailSetup.Host = Connection.Url;
				mailSetup.Port = Connection.Port;
				mailSetup.FromAddress = Connection.UserName.Value;
				mailSetup.UserId = Connection.UserName.Value;
				mailSetup.Password = Connection.Password;
				mailSetup.UseSSL = Connection.RequireSSL;
			}
			return mailSetup;
		}

		/// <summary>
		/// Only the five text boxes are blanked; port, SSL and log level keep whatever they last
		/// showed.
		/// </summary>
		private void ClearView()
		{
			_Suspended = true;
			textBoxFtpURl.Text = string.Empty;
			textBoxLogin.Text = string.Empty;
			textBoxPassword.Text = string.Empty;
			textBoxRetries.Text = string.Empty;
			textBoxTimeout.Text = string.Empty;
			_Suspended = false;
		}

		/// <summary>
		/// Requires a non-null Connection. A null UserName or Password is shown as an empty box.
		/// </summary>
		protected void RefreshView()
		{
			_Suspended = true;
			ToggleTestConnectionButton();
			textBoxFtpURl.Text = Connection.Url;
			textBoxLogin.Text = ((Connection.UserName != null) ? Connection.UserName.Value : "");
			textBoxPassword.Text = ((Connection.Password != null) ? Connection.Password.Value : "");
			textBoxRetries.Text = Connection.RetryCount.ToString();
			textBoxTimeout.Text = Connection.Timeout.ToString();
			textBoxPort.Text = Connection.Port.ToString();
			checkBoxForceSsl.Checked = Connection.RequireSSL;
			ControlUtils.SetComboValue(comboBoxLogLevel, typeof(LoggingLevel), Connection.LogLevel);
			_Suspended = false;
		}

		private void ToggleTestConnectionButton()
		{
			buttonTestConnection.Visible = TestConnectionEnabled;
		}

		protected int GetInteger(TextBox boxControl)
		{
			return GetInteger(boxControl.Text);
		}

		/// <summary>
		/// Any text that does not parse yields 0. For example, "", "abc" and "99999999999" (too
		/// large for int) all give 0.
		/// </summary>
		protected int GetInteger(string text)
		{
			int result = 0;
			int.TryParse(text, out result);
			return result;
		}

		/// <summary>
		/// On text that does not parse, the box is reset to the field's current value while
		/// _Suspended is set, so the reset does not re-enter this logic. For example, with a field
		/// of 60 and typed text "6x", the box goes back to "60" and the field stays 60.
		/// </summary>
		protected void SetIntegerField(TextBox box, ref int integerField)
		{
			if (!_Suspended)
			{
				int result = 0;
				if (!int.TryParse(box.Text, out result))
				{
					_Suspended = true;
					box.Text = integerField.ToString();
					_Suspended = false;
				}
				else
				{
					integerField = result;
				}
			}
		}

		private void groupBoxConnectionInfo_Enter(object sender, EventArgs e)
		{
		}

		private void textBoxRetries_TextChanged(object sender, EventArgs e)
		{
			if (!_Suspended && Connection != null)
			{
				// Clearing the box or typing a non-number stores 0 rather than rejecting the
				// input; the port and timeout handlers behave the same way.
				Connection.RetryCount = GetInteger(textBoxRetries.Text);
			}
		}

		private void textBoxPassword_TextChanged(object sender, EventArgs e)
		{
			if (!_Suspended && Connection != null)
			{
				// Writes into the existing Password object instead of replacing it, so Password
				// must be non-null once a connection is assigned; the same applies to UserName in
				// the login handler.
				Connection.Password.Value = textBoxPassword.Text;
			}
		}

		private void textBoxPort_TextChanged(object sender, EventArgs e)
		{
			if (!_Suspended && Connection != null)
			{
				Connection.Port = GetInteger(textBoxPort.Text);
			}
		}

		private void textBoxLogin_TextChanged(object sender, EventArgs e)
		{
			if (!_Suspended && Connection != null)
			{
				Connection.UserName.Value = textBoxLogin.Text;
			}
		}

		private void textBoxTimeout_TextChanged(object sender, EventArgs e)
		{
			if (!_Suspended && Connection != null)
			{
				Connection.Timeout = GetInteger(textBoxTimeout.Text);
			}
		}

		private void textBoxFtpURl_TextChanged(object sender, EventArgs e)
		{
			if (!_Suspended && Connection != null)
			{
				Connection.Url = textBoxFtpURl.Text;
			}
		}

		/// <summary>
		/// The base class runs first, then the designer's default texts are replaced with localized
		/// strings.
		/// </summary>
		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			labelLoginName.Text = Localizable.Controls.WebConnectionControl_labelLoginName_Text;
			labelPassword.Text = Localizable.Controls.WebConnectionControl_labelPassword_Text;
			labelURL.Text = Localizable.Controls.WebConnectionControl_labelURL_Text;
			groupBoxConnectionInfo.Text = Localizable.Controls.WebConnectionControl_groupBoxConnectionInfo_Text;
			checkBoxForceSsl.Text = Localizable.Controls.WebConnectionControl_checkBoxForceSsl_Text;
			labelPort.Text = Localizable.Controls.WebConnectionControl_labelPort_Text;
			labelRetries.Text = Localizable.Controls.WebConnectionControl_labelRetries_Text;
			labelTimeout.Text = Localizable.Controls.WebConnectionControl_labelTimeout_Text;
			buttonTestConnection.Text = Localizable.Controls.WebConnectionControl_buttonTestConnection_Text;
			label1.Text = Localizable.Controls.WebConnectionControl_label1_Text;
			groupBox1.Text = Localizable.Controls.FtpProtocolDetailsControlBase_groupBox1_Text;
			label2.Text = Localizable.Controls.WebConnectionControl_label2_Text;
			label7.Text = Localizable.Controls.WebConnectionControl_label7_Text;
		}

		/// <summary>
		/// Disposes the designer's component container when disposing managed resources, then
		/// defers to the base class.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout. Port, Timeout and Retries start with the texts "21", "60" and "13",
		/// which stay visible until a connection is assigned.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelLoginName = new System.Windows.Forms.Label();
			this.textBoxLogin = new System.Windows.Forms.TextBox();
			this.labelPassword = new System.Windows.Forms.Label();
			this.textBoxPassword = new System.Windows.Forms.TextBox();
			this.labelURL = new System.Windows.Forms.Label();
			this.textBoxFtpURl = new System.Windows.Forms.TextBox();
			this.groupBoxConnectionInfo = new System.Windows.Forms.GroupBox();
			this.checkBoxForceSsl = new System.Windows.Forms.CheckBox();
			this.textBoxPort = new System.Windows.Forms.TextBox();
			this.labelPort = new System.Windows.Forms.Label();
			this.textBoxRetries = new System.Windows.Forms.TextBox();
			this.labelRetries = new System.Windows.Forms.Label();
			this.textBoxTimeout = new System.Windows.Forms.TextBox();
			this.labelTimeout = new System.Windows.Forms.Label();
			this.buttonTestConnection = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.comboBoxRecent = new System.Windows.Forms.ComboBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label7 = new System.Windows.Forms.Label();
			this.comboBoxLogLevel = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.groupBoxConnectionInfo.SuspendLayout();
			this.groupBox1.SuspendLayout();
			base.SuspendLayout();
			this.labelLoginName.AutoEllipsis = true;
			this.labelLoginName.BackColor = System.Drawing.SystemColors.Window;
			this.labelLoginName.Location = new System.Drawing.Point(7, 55);
			this.labelLoginName.Name = "labelLoginName";
			this.labelLoginName.Size = new System.Drawing.Size(76, 17);
			this.labelLoginName.TabIndex = 0;
			this.labelLoginName.Text = "Login Name:";
			this.textBoxLogin.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.textBoxLogin.BackColor = System.Drawing.SystemColors.Window;
			this.textBoxLogin.Location = new System.Drawing.Point(88, 53);
			this.textBoxLogin.Name = "textBoxLogin";
			this.textBoxLogin.Size = new System.Drawing.Size(246, 20);
			this.textBoxLogin.TabIndex = 9;
			this.labelPassword.AutoEllipsis = true;
			this.labelPassword.BackColor = System.Drawing.SystemColors.Window;
			this.labelPassword.Location = new System.Drawing.Point(6, 88);
			this.labelPassword.Name = "labelPassword";
			this.labelPassword.Size = new System.Drawing.Size(76, 17);
			this.labelPassword.TabIndex = 5;
			this.labelPassword.Text = "Password:";
			this.textBoxPassword.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.textBoxPassword.BackColor = System.Drawing.SystemColors.Window;
			this.textBoxPassword.Location = new System.Drawing.Point(88, 85);
			this.textBoxPassword.Name = "textBoxPassword";
			this.textBoxPassword.Size = new System.Drawing.Size(246, 20);
			this.textBoxPassword.TabIndex = 10;
			this.textBoxPassword.UseSystemPasswordChar = true;
			this.labelURL.AutoEllipsis = true;
			this.labelURL.BackColor = System.Drawing.SystemColors.Window;
			this.labelURL.Location = new System.Drawing.Point(6, 27);
			this.labelURL.Name = "labelURL";
			this.labelURL.Size = new System.Drawing.Size(76, 14);
			this.labelURL.TabIndex = 7;
			this.labelURL.Text = "Url:";
			this.textBoxFtpURl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.textBoxFtpURl.BackColor = System.Drawing.SystemColors.Window;
			this.textBoxFtpURl.Location = new System.Drawing.Point(88, 24);
			this.textBoxFtpURl.Name = "textBoxFtpURl";
			this.textBoxFtpURl.Size = new System.Drawing.Size(246, 20);
			this.textBoxFtpURl.TabIndex = 8;
			this.groupBoxConnectionInfo.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.groupBoxConnectionInfo.BackColor = System.Drawing.SystemColors.Window;
			this.groupBoxConnectionInfo.Controls.Add(this.checkBoxForceSsl);
			this.groupBoxConnectionInfo.Controls.Add(this.textBoxPort);
			this.groupBoxConnectionInfo.Controls.Add(this.labelPort);
			this.groupBoxConnectionInfo.Controls.Add(this.textBoxRetries);
			this.groupBoxConnectionInfo.Controls.Add(this.labelRetries);
			this.groupBoxConnectionInfo.Controls.Add(this.textBoxTimeout);
			this.groupBoxConnectionInfo.Controls.Add(this.labelTimeout);
			this.groupBoxConnectionInfo.Controls.Add(this.buttonTestConnection);
			this.groupBoxConnectionInfo.Controls.Add(this.textBoxLogin);
			this.groupBoxConnectionInfo.Controls.Add(this.labelLoginName);
			this.groupBoxConnectionInfo.Controls.Add(this.textBoxFtpURl);
			this.groupBoxConnectionInfo.Controls.Add(this.labelPassword);
			this.groupBoxConnectionInfo.Controls.Add(this.labelURL);
			this.groupBoxConnectionInfo.Controls.Add(this.textBoxPassword);
			this.groupBoxConnectionInfo.Location = new System.Drawing.Point(0, 33);
			this.groupBoxConnectionInfo.Name = "groupBoxConnectionInfo";
			this.groupBoxConnectionInfo.Size = new System.Drawing.Size(340, 239);
			this.groupBoxConnectionInfo.TabIndex = 10;
			this.groupBoxConnectionInfo.TabStop = false;
			this.groupBoxConnectionInfo.Text = "Connection Info";
			this.groupBoxConnectionInfo.Enter += new System.EventHandler(groupBoxConnectionInfo_Enter);
			this.checkBoxForceSsl.AutoEllipsis = true;
			this.checkBoxForceSsl.BackColor = System.Drawing.SystemColors.Window;
			this.checkBoxForceSsl.Location = new System.Drawing.Point(166, 113);
			this.checkBoxForceSsl.Name = "checkBoxForceSsl";
			this.checkBoxForceSsl.Size = new System.Drawing.Size(167, 21);
			this.checkBoxForceSsl.TabIndex = 15;
			this.checkBoxForceSsl.Text = "Require SSL";
			this.checkBoxForceSsl.UseVisualStyleBackColor = false;
			this.textBoxPort.BackColor = System.Drawing.SystemColors.Window;
			this.textBoxPort.Location = new System.Drawing.Point(88, 111);
			this.textBoxPort.Name = "textBoxPort";
			this.textBoxPort.Size = new System.Drawing.Size(57, 20);
			this.textBoxPort.TabIndex = 11;
			this.textBoxPort.Text = "21";
			this.labelPort.AutoEllipsis = true;
			this.labelPort.BackColor = System.Drawing.SystemColors.Window;
			this.labelPort.Location = new System.Drawing.Point(7, 114);
			this.labelPort.Name = "labelPort";
			this.labelPort.Size = new System.Drawing.Size(76, 17);
			this.labelPort.TabIndex = 14;
			this.labelPort.Text = "Port:";
			this.textBoxRetries.BackColor = System.Drawing.SystemColors.Window;
			this.textBoxRetries.Location = new System.Drawing.Point(88, 163);
			this.textBoxRetries.Name = "textBoxRetries";
			this.textBoxRetries.Size = new System.Drawing.Size(57, 20);
			this.textBoxRetries.TabIndex = 13;
			this.textBoxRetries.Text = "13";
			this.labelRetries.AutoEllipsis = true;
			this.labelRetries.BackColor = System.Drawing.SystemColors.Window;
			this.labelRetries.Location = new System.Drawing.Point(6, 166);
			this.labelRetries.Name = "labelRetries";
			this.labelRetries.Size = new System.Drawing.Size(76, 17);
			this.labelRetries.TabIndex = 12;
			this.labelRetries.Text = "Retries:";
			this.textBoxTimeout.BackColor = System.Drawing.SystemColors.Window;
			this.textBoxTimeout.Location = new System.Drawing.Point(88, 137);
			this.textBoxTimeout.Name = "textBoxTimeout";
			this.textBoxTimeout.Size = new System.Drawing.Size(57, 20);
			this.textBoxTimeout.TabIndex = 12;
			this.textBoxTimeout.Text = "60";
			this.labelTimeout.AutoEllipsis = true;
			this.labelTimeout.BackColor = System.Drawing.SystemColors.Window;
			this.labelTimeout.Location = new System.Drawing.Point(7, 140);
			this.labelTimeout.Name = "labelTimeout";
			this.labelTimeout.Size = new System.Drawing.Size(76, 17);
			this.labelTimeout.TabIndex = 10;
			this.labelTimeout.Text = "Timeout:";
			this.buttonTestConnection.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.buttonTestConnection.BackColor = System.Drawing.SystemColors.Window;
			this.buttonTestConnection.Location = new System.Drawing.Point(234, 210);
			this.buttonTestConnection.Name = "buttonTestConnection";
			this.buttonTestConnection.Size = new System.Drawing.Size(99, 23);
			this.buttonTestConnection.TabIndex = 14;
			this.buttonTestConnection.Text = "Send Test Email";
			this.buttonTestConnection.UseVisualStyleBackColor = false;
			this.label1.AutoEllipsis = true;
			this.label1.BackColor = System.Drawing.SystemColors.Window;
			this.label1.Location = new System.Drawing.Point(6, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(76, 14);
			this.label1.TabIndex = 11;
			this.label1.Text = "Recent:";
			this.comboBoxRecent.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.comboBoxRecent.BackColor = System.Drawing.SystemColors.Window;
			this.comboBoxRecent.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxRecent.FormattingEnabled = true;
			this.comboBoxRecent.Location = new System.Drawing.Point(88, 6);
			this.comboBoxRecent.Name = "comboBoxRecent";
			this.comboBoxRecent.Size = new System.Drawing.Size(246, 21);
			this.comboBoxRecent.TabIndex = 29;
			this.groupBox1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.groupBox1.BackColor = System.Drawing.SystemColors.Window;
			this.groupBox1.Controls.Add(this.label7);
			this.groupBox1.Controls.Add(this.comboBoxLogLevel);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Location = new System.Drawing.Point(0, 278);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(340, 71);
			this.groupBox1.TabIndex = 30;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Connection Logging";
			this.label7.AutoSize = true;
			this.label7.BackColor = System.Drawing.SystemColors.Window;
			this.label7.ForeColor = System.Drawing.Color.Gray;
			this.label7.Location = new System.Drawing.Point(86, 43);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(160, 13);
			this.label7.TabIndex = 10;
			this.label7.Text = "Only use for diagnostic purposes";
			this.comboBoxLogLevel.BackColor = System.Drawing.SystemColors.Window;
			this.comboBoxLogLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxLogLevel.FormattingEnabled = true;
			this.comboBoxLogLevel.Location = new System.Drawing.Point(88, 20);
			this.comboBoxLogLevel.Name = "comboBoxLogLevel";
			this.comboBoxLogLevel.Size = new System.Drawing.Size(159, 21);
			this.comboBoxLogLevel.TabIndex = 4;
			this.label2.AutoEllipsis = true;
			this.label2.BackColor = System.Drawing.SystemColors.Window;
			this.label2.Location = new System.Drawing.Point(9, 20);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(74, 14);
			this.label2.TabIndex = 0;
			this.label2.Text = "Log Level:";
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.Controls.Add(this.groupBox1);
			base.Controls.Add(this.comboBoxRecent);
			base.Controls.Add(this.label1);
			base.Controls.Add(this.groupBoxConnectionInfo);
			base.Name = "WebConnectionControl";
			base.Size = new System.Drawing.Size(343, 367);
			this.groupBoxConnectionInfo.ResumeLayout(false);
			this.groupBoxConnectionInfo.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			base.ResumeLayout(false);
		}
	}
}
