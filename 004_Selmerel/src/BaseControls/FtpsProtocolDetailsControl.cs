/*
 * Edits the FTPS settings of an FtpsProtocolDetails object through two enum drop-downs, protocol
 * check boxes, a client certificate path and certificate and passive-mode check boxes. Data flows
 * both ways. RefreshView copies Details into the controls while Suspended is set. Each change
 * handler skips while Suspended and otherwise writes its one control's value into the matching
 * Details property. LocalizeStrings replaces the designer's texts with localized ones.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.BaseControls
{
	public class FtpsProtocolDetailsControl : FtpProtocolDetailsControlBase
	{
		/// <summary>
		/// Details hides the base property with an "as" cast. If the base holds another details
		/// type, this returns null and every change handler would then throw.
		/// </summary>
		public new FtpsProtocolDetails Details
		{
			get => base.Details as FtpsProtocolDetails;
			set => base.Details = value;
		}

		public FtpsProtocolDetailsControl()
		{
			InitializeComponent();

			// The combos are filled before any handler is attached, so selection changes made
			// while filling never write to Details.
			ControlUtils.FillComboWithType(comboBoxSecurity, typeof(FtpsSecurityType));
			ControlUtils.FillComboWithType(comboBoxSuites, typeof(FtpsAllowedSuites));

            comboBoxSecurity.SelectedIndexChanged += comboBoxSecurity_SelectedIndexChanged;
			comboBoxSuites.SelectedIndexChanged += comboBoxSuites_SelectedIndexChanged;
			checkBoxSSL.CheckedChanged += checkBoxSSL_CheckedChanged;
			checkBoxTls.CheckedChanged += checkBoxTls_CheckedChanged;
			checkBoxClearCommandChannel.CheckedChanged += checkBoxClearCommandChannel_CheckedChanged;
			filePathCertificate.FilePathChanged += filePathCertificate_FilePathChanged;
			checkBoxAllowCerts.CheckedChanged += checkBoxAllowCerts_CheckedChanged;
			checkBoxPassiveMode.CheckedChanged += checkBoxPassiveMode_CheckedChanged;		
		}

		private void checkBoxPassiveMode_CheckedChanged(object sender, EventArgs e)
		{
			// Suspended is true while RefreshView is pushing Details into the controls. Skipping
			// here stops those programmatic changes from being written straight back.
			if (Suspended) return;
			Details.PassiveMode = checkBoxPassiveMode.Checked;
		}

		private void checkBoxAllowCerts_CheckedChanged(object sender, EventArgs e)
		{
			if (Suspended) return;
			Details.AcceptIfCertificateNotAuthenticated = checkBoxAllowCerts.Checked;
		}

		private void filePathCertificate_FilePathChanged(object sender, EventArgs e)
		{
			if (Suspended) return;
			Details.ClientCertificate = filePathCertificate.FilePath;		
		}

		private void checkBoxClearCommandChannel_CheckedChanged(object sender, EventArgs e)
		{
			if (Suspended) return;
			Details.ClearCommandChannel = checkBoxClearCommandChannel.Checked;		
		}

		private void checkBoxTls_CheckedChanged(object sender, EventArgs e)
		{
			if (Suspended) return;
			Details.AllowTls1 = checkBoxTls.Checked;	
		}

		private void checkBoxSSL_CheckedChanged(object sender, EventArgs e)
		{
			if (Suspended) return;
			Details.AllowSsl3 = checkBoxSSL.Checked;
		}

		private void comboBoxSuites_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (Suspended) return;

			// GetEnumFromCombo can return null, for example with no selection. In that case
			// AllowedSuites keeps its previous value instead of receiving a wrong cast.
			object enumValue = ControlUtils.GetEnumFromCombo(comboBoxSuites, typeof(FtpsAllowedSuites));
			if (enumValue != null) Details.AllowedSuites = (FtpsAllowedSuites)enumValue;
		}

		private void comboBoxSecurity_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (Suspended) return;

			object enumValue = ControlUtils.GetEnumFromCombo(comboBoxSecurity, typeof(FtpsSecurityType));
			if (enumValue != null)Details.SecurityType = (FtpsSecurityType)enumValue;
		}

		protected override void RefreshView()
		{
			try
			{
				// The base refresh runs before Suspended is raised, so only the assignments below
				// are muted.
				base.RefreshView();
                Suspended = true;

				ControlUtils.SetComboValue(comboBoxSecurity, typeof(FtpsSecurityType), Details.SecurityType);
				ControlUtils.SetComboValue(comboBoxSuites, typeof(FtpsAllowedSuites), Details.AllowedSuites);

				checkBoxSSL.Checked = Details.AllowSsl3;
				checkBoxTls.Checked = Details.AllowTls1;
				checkBoxClearCommandChannel.Checked = Details.ClearCommandChannel;
				filePathCertificate.FilePath = Details.ClientCertificate;
				checkBoxAllowCerts.Checked = Details.AcceptIfCertificateNotAuthenticated;
				checkBoxPassiveMode.Checked = Details.PassiveMode;
			}
			finally
			{
				// Suspended is reset in finally, so handlers work again even if reading Details or
				// setting a control throws.
				Suspended = false;
			}
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			groupBox1.Text = Localizable.Controls.FtpsProtocolDetailsControl_groupBox1_Text;
			checkBoxPassiveMode.Text = Localizable.Controls.FtpsProtocolDetailsControl_checkBoxPassiveMode_Text;
			checkBoxAllowCerts.Text = Localizable.Controls.FtpsProtocolDetailsControl_checkBoxAllowCerts_Text;
			label9.Text = Localizable.Controls.FtpsProtocolDetailsControl_label9_Text;
			checkBoxClearCommandChannel.Text = Localizable.Controls.FtpsProtocolDetailsControl_checkBoxClearCommandChannel_Text;
			label8.Text = Localizable.Controls.FtpsProtocolDetailsControl_label8_Text;
			checkBoxSSL.Text = Localizable.Controls.FtpsProtocolDetailsControl_checkBoxSSL_Text;
			checkBoxTls.Text = Localizable.Controls.FtpsProtocolDetailsControl_checkBoxTls_Text;
			label7.Text = Localizable.Controls.FtpsProtocolDetailsControl_label7_Text;
			label1.Text = Localizable.Controls.FtpsProtocolDetailsControl_label1_Text;
		}

		#region Dispose

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		#endregion

		#region Component Designer generated code

		private IContainer components;
		private GroupBox groupBox1;
		private ComboBox comboBoxSecurity;
		private Label label1;
		/// <summary>
		/// filePathCertificate, label9 and checkBoxClearCommandChannel start hidden. RefreshView
		/// and their handlers still read and write their values.
		/// </summary>
		private FilePathTextBoxAndButtonControl filePathCertificate;
		private Label label9;
		private CheckBox checkBoxClearCommandChannel;
		private ComboBox comboBoxSuites;
		private Label label8;
		private CheckBox checkBoxSSL;
		private CheckBox checkBoxTls;
		private Label label7;
		private CheckBox checkBoxAllowCerts;
		private CheckBox checkBoxPassiveMode;

		private void InitializeComponent()
		{
			groupBox1 = new GroupBox();
			checkBoxPassiveMode = new CheckBox();
			checkBoxAllowCerts = new CheckBox();
			filePathCertificate = new FilePathTextBoxAndButtonControl();
			label9 = new Label();
			checkBoxClearCommandChannel = new CheckBox();
			comboBoxSuites = new ComboBox();
			label8 = new Label();
			checkBoxSSL = new CheckBox();
			checkBoxTls = new CheckBox();
			comboBoxSecurity = new ComboBox();
			label7 = new Label();
			label1 = new Label();
			groupBox1.SuspendLayout();
			SuspendLayout();
			// 
			// groupBox1
			// 
			groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			groupBox1.BackColor = SystemColors.Window;
			groupBox1.Controls.Add(checkBoxPassiveMode);
			groupBox1.Controls.Add(checkBoxAllowCerts);
			groupBox1.Controls.Add(filePathCertificate);
			groupBox1.Controls.Add(label9);
			groupBox1.Controls.Add(checkBoxClearCommandChannel);
			groupBox1.Controls.Add(comboBoxSuites);
			groupBox1.Controls.Add(label8);
			groupBox1.Controls.Add(checkBoxSSL);
			groupBox1.Controls.Add(checkBoxTls);
			groupBox1.Controls.Add(comboBoxSecurity);
			groupBox1.Controls.Add(label7);
			groupBox1.Controls.Add(label1);
			groupBox1.Location = new Point(0, 330);
			groupBox1.Margin = new Padding(4);
			groupBox1.Name = "groupBox1";
			groupBox1.Padding = new Padding(4);
			groupBox1.Size = new Size(568, 167);
			groupBox1.TabIndex = 3;
			groupBox1.TabStop = false;
			groupBox1.Text = "FTPS Security Settings";
			// 
			// checkBoxPassiveMode
			// 
			checkBoxPassiveMode.AutoSize = true;
			checkBoxPassiveMode.BackColor = SystemColors.Window;
			checkBoxPassiveMode.Location = new Point(277, 132);
			checkBoxPassiveMode.Margin = new Padding(4);
			checkBoxPassiveMode.Name = "checkBoxPassiveMode";
			checkBoxPassiveMode.Size = new Size(118, 21);
			checkBoxPassiveMode.TabIndex = 11;
			checkBoxPassiveMode.Text = "Passive Mode";
			checkBoxPassiveMode.UseVisualStyleBackColor = false;
			// 
			// checkBoxAllowCerts
			// 
			checkBoxAllowCerts.BackColor = SystemColors.Window;
			checkBoxAllowCerts.Location = new Point(8, 132);
			checkBoxAllowCerts.Margin = new Padding(4);
			checkBoxAllowCerts.Name = "checkBoxAllowCerts";
			checkBoxAllowCerts.Size = new Size(312, 26);
			checkBoxAllowCerts.TabIndex = 10;
			checkBoxAllowCerts.Text = "Accept Unauthenticated Certificates";
			checkBoxAllowCerts.UseVisualStyleBackColor = false;
			// 
			// filePathCertificate
			// 
			filePathCertificate.AllowFileEdit = true;
			filePathCertificate.AllowSkinning = true;
			filePathCertificate.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			filePathCertificate.ApplyControlFormatting = false;
			filePathCertificate.BackColor = SystemColors.Window;
			filePathCertificate.FileTypes = FileTypes.Certificate;
			filePathCertificate.FileUsage = FileUsage.Read;
			filePathCertificate.IsDirectory = false;
			filePathCertificate.Location = new Point(167, 174);
			filePathCertificate.Margin = new Padding(5);
			filePathCertificate.Name = "filePathCertificate";
			filePathCertificate.Size = new Size(393, 25);
			filePathCertificate.TabIndex = 9;
			filePathCertificate.Visible = false;
			// 
			// label9
			// 
			label9.AutoSize = true;
			label9.BackColor = SystemColors.Window;
			label9.Location = new Point(9, 177);
			label9.Margin = new Padding(4, 0, 4, 0);
			label9.Name = "label9";
			label9.Size = new Size(114, 17);
			label9.TabIndex = 8;
			label9.Text = "Client Certificate:";
			label9.Visible = false;
			// 
			// checkBoxClearCommandChannel
			// 
			checkBoxClearCommandChannel.AutoSize = true;
			checkBoxClearCommandChannel.BackColor = SystemColors.Window;
			checkBoxClearCommandChannel.Location = new Point(9, 206);
			checkBoxClearCommandChannel.Margin = new Padding(4);
			checkBoxClearCommandChannel.Name = "checkBoxClearCommandChannel";
			checkBoxClearCommandChannel.Size = new Size(190, 21);
			checkBoxClearCommandChannel.TabIndex = 7;
			checkBoxClearCommandChannel.Text = "Clear Command Channel:";
			checkBoxClearCommandChannel.UseVisualStyleBackColor = false;
			checkBoxClearCommandChannel.Visible = false;
			// 
			// comboBoxSuites
			// 
			comboBoxSuites.BackColor = SystemColors.Window;
			comboBoxSuites.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBoxSuites.FormattingEnabled = true;
			comboBoxSuites.Location = new Point(182, 95);
			comboBoxSuites.Margin = new Padding(4);
			comboBoxSuites.Name = "comboBoxSuites";
			comboBoxSuites.Size = new Size(211, 24);
			comboBoxSuites.TabIndex = 6;
			// 
			// label8
			// 
			label8.BackColor = SystemColors.Window;
			label8.Location = new Point(9, 98);
			label8.Margin = new Padding(4, 0, 4, 0);
			label8.Name = "label8";
			label8.Size = new Size(150, 21);
			label8.TabIndex = 5;
			label8.Text = "Allowed Suites:";
			// 
			// checkBoxSSL
			// 
			checkBoxSSL.AutoSize = true;
			checkBoxSSL.BackColor = SystemColors.Window;
			checkBoxSSL.Location = new Point(313, 66);
			checkBoxSSL.Margin = new Padding(4);
			checkBoxSSL.Name = "checkBoxSSL";
			checkBoxSSL.Size = new Size(80, 21);
			checkBoxSSL.TabIndex = 4;
			checkBoxSSL.Text = "SSL 3.0";
			checkBoxSSL.UseVisualStyleBackColor = false;
			// 
			// checkBoxTls
			// 
			checkBoxTls.AutoSize = true;
			checkBoxTls.BackColor = SystemColors.Window;
			checkBoxTls.Location = new Point(183, 66);
			checkBoxTls.Margin = new Padding(4);
			checkBoxTls.Name = "checkBoxTls";
			checkBoxTls.Size = new Size(80, 21);
			checkBoxTls.TabIndex = 3;
			checkBoxTls.Text = "TLS 1.0";
			checkBoxTls.UseVisualStyleBackColor = false;
			// 
			// comboBoxSecurity
			// 
			comboBoxSecurity.BackColor = SystemColors.Window;
			comboBoxSecurity.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBoxSecurity.FormattingEnabled = true;
			comboBoxSecurity.Location = new Point(182, 23);
			comboBoxSecurity.Margin = new Padding(4);
			comboBoxSecurity.Name = "comboBoxSecurity";
			comboBoxSecurity.Size = new Size(211, 24);
			comboBoxSecurity.TabIndex = 1;
			// 
			// label7
			// 
			label7.AutoSize = true;
			label7.BackColor = SystemColors.Window;
			label7.Location = new Point(7, 50);
			label7.Name = "label7";
			label7.Size = new Size(89, 13);
			label7.TabIndex = 2;
			label7.Text = "Allowed Protocol:";
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.BackColor = SystemColors.Window;
			label1.Location = new Point(7, 20);
			label1.Name = "label1";
			label1.Size = new Size(48, 13);
			label1.TabIndex = 0;
			label1.Text = "Security:";
			// 
			// FtpsProtocolDetailsControl
			// 
			AutoScaleDimensions = new SizeF(8F, 16F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(groupBox1);
			Margin = new Padding(5);
			Name = "FtpsProtocolDetailsControl";
			Controls.SetChildIndex(groupBox1, 0);
			groupBox1.ResumeLayout(false);
			groupBox1.PerformLayout();
			ResumeLayout(false);
		}

		#endregion
	}
}
