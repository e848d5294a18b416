/*
 * A WinForms control that extends the shared FTP details editor with an SFTP authentication method
 * picker. The combo box lists the description of each SftpAuthType value. Picking one maps the
 * description back to the enum, stores it in Details, and replaces the control in the
 * authentication panel. The Suspended flag keeps the handler from writing Details while the combo
 * is filled or refreshed from Details.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;


namespace Selmerel.BaseControls
{
	public class SftpProtocolDetailsControl : FtpProtocolDetailsControlBase
	{
		#region Methods

		public SftpProtocolDetailsControl()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			comboBoxAuthType.SelectedIndexChanged += comboBoxAuthType_SelectedIndexChanged;

			// Filled under suspension, so adding items does not trigger a write to Details before
			// Details is set.
			FillAuthTypeCombo();
		}

		private void comboBoxAuthType_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (Suspended)
				return;

			// The selected description is turned back into its SftpAuthType, so the combo text
			// must match a description exactly.
			Details.AuthenticationType = (SftpAuthType)EnumProcessor.GetValueForDescription(typeof(SftpAuthType), (string)comboBoxAuthType.SelectedItem);
			SetAuthControl();
		}

		private void SetAuthControl()
		{
			// The previous auth control is removed first. For types other than PrivateKey and
			// X509Cert, the panel stays empty.
			panelAuthControl.Controls.Clear();
			Control control=GetAuthControl();
			if(control!=null) 
			{
				control.Dock=DockStyle.Fill;
				panelAuthControl.Controls.Add (control);
			}
		}

		private Control GetAuthControl()
		{
			// Both concrete controls are assigned here, so each derives from
			// FTPAuthControlNamePassword; any other type returns null.
			FTPAuthControlNamePassword ctl=null;

			switch (Details.AuthenticationType)
			{
				case SftpAuthType.PrivateKey:
					ctl=new FTPAuthControlPrivateKey();
					ctl.Details = Details;
					break;
                case SftpAuthType.X509Cert:
					ctl=new FTPAuthControlCert();
					ctl.Details = Details;
					break;
			}
			return ctl;
		}

		private void FillAuthTypeCombo()
		{
			// The earlier value is restored rather than cleared, so a suspension already in effect
			// outlasts this call.
			bool s = Suspended;
			Suspended = true;

			comboBoxAuthType.Items.Clear();
			foreach (SftpAuthType val in EnumProcessor.GetAllValues(typeof(SftpAuthType)))
				comboBoxAuthType.Items.Add(EnumProcessor.GetDescription(val));

			Suspended = s;
		}

		#endregion Methods

		#region Properties

		/// <summary>
		/// Reads as null when the base Details is not SftpProtocolDetails.
		/// </summary>
		public new SftpProtocolDetails Details
		{
			get { return base.Details as SftpProtocolDetails; }
			set { base.Details = value; }
		}

		#endregion Properties

		#region Overrides

		protected override void RefreshView()
		{
			try
			{
				Suspended = true;

				// Base fields, combo and panel are refreshed in that order while suspended; the
				// finally block sets Suspended to false even if it was true before.
				base.RefreshView();
				SetCombo();
				SetAuthControl();
			}
			finally
			{
				Suspended = false;
			}
		}

		private void SetCombo()
		{
			// Matches an item because the combo was filled with the same GetDescription strings.
			comboBoxAuthType.SelectedItem = EnumProcessor.GetDescription(Details.AuthenticationType);
		}

		private void label1_Click(object sender, EventArgs e)
		{
	
		}

		protected override void LocalizeStrings()
	    {
	      base.LocalizeStrings();
	      this.groupBox1.Text = Localizable.Controls.SftpProtocolDetailsControl_groupBox1_Text;
	      this.label1.Text = Localizable.Controls.SftpProtocolDetailsControl_label1_Text;
	    }

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Component Designer generated code
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		private void InitializeComponent()
		{
            groupBox1 = new System.Windows.Forms.GroupBox();
            panelAuthControl = new System.Windows.Forms.Panel();
            comboBoxAuthType = new System.Windows.Forms.ComboBox();
            label1 = new System.Windows.Forms.Label();
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // groupBox1
            // 
            groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            groupBox1.BackColor = System.Drawing.SystemColors.Window;
            groupBox1.Controls.Add(panelAuthControl);
            groupBox1.Controls.Add(comboBoxAuthType);
            groupBox1.Controls.Add(label1);
            groupBox1.Location = new System.Drawing.Point(0, 330);
            groupBox1.Margin = new System.Windows.Forms.Padding(4);
            groupBox1.Name = "groupBox1";
            groupBox1.Padding = new System.Windows.Forms.Padding(4);
            groupBox1.Size = new System.Drawing.Size(564, 182);
            groupBox1.TabIndex = 6;
            groupBox1.TabStop = false;
            groupBox1.Text = "Authentication";
            groupBox1.Controls.SetChildIndex(comboBoxAuthType, 0);
            groupBox1.Controls.SetChildIndex(panelAuthControl, 0);
            // 
            // panelAuthControl
            // 
            panelAuthControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            panelAuthControl.BackColor = System.Drawing.SystemColors.Window;
            panelAuthControl.Location = new System.Drawing.Point(12, 57);
            panelAuthControl.Margin = new System.Windows.Forms.Padding(4);
            panelAuthControl.Name = "panelAuthControl";
            panelAuthControl.Size = new System.Drawing.Size(544, 118);
            panelAuthControl.TabIndex = 5;
            // 
            // comboBoxAuthType
            // 
            comboBoxAuthType.BackColor = System.Drawing.SystemColors.Window;
            comboBoxAuthType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboBoxAuthType.FormattingEnabled = true;
            comboBoxAuthType.Location = new System.Drawing.Point(182, 22);
            comboBoxAuthType.Margin = new System.Windows.Forms.Padding(4);
            comboBoxAuthType.Name = "comboBoxAuthType";
            comboBoxAuthType.Size = new System.Drawing.Size(211, 24);
            comboBoxAuthType.TabIndex = 3;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.BackColor = System.Drawing.SystemColors.Window;
            label1.Location = new System.Drawing.Point(6, 22);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(46, 13);
            label1.TabIndex = 4;
            label1.Text = "Method:";
            label1.Click += label1_Click;
            // 
            // SftpProtocolDetailsControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(groupBox1);
            Margin = new System.Windows.Forms.Padding(5);
            Name = "SftpProtocolDetailsControl";
            Controls.SetChildIndex(groupBox1, 0);
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResumeLayout(false);

		}

		#endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Panel panelAuthControl;
        private System.Windows.Forms.ComboBox comboBoxAuthType;
		private System.Windows.Forms.Label label1;
	}
}
