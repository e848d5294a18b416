/*
 * Displays a server's license in caption and value label pairs, with links to a diagnostics dialog
 * and a license management dialog. Assigning LicenseInfo writes each value label straight from the
 * given object, or blanks them for null. Nothing is stored, so the getter gives null.
 * LocalizeStrings also sets the value labels to localized defaults, so running it after an
 * assignment replaces the shown data until LicenseInfo is set again. DiagnosticInfo must be
 * assigned before the provider link is clicked, because the dialog receives it as is.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.LicensingUI;
using Selmerel.WindowsControls;
using Selmerel.TransferControls;

namespace Selmerel.ServerManager
{
	public class LicenseInfoControl : BaseUserControl
	{
		#region Class Data
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Numbered labels are fixed captions; labels named after a field hold the values written
		/// by LicenseInfo.
		/// </summary>
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label labelLicensedTo;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label labelExpiresOnLabel;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Button buttonLicense;
		private System.Windows.Forms.Label labelLicensedToCompany;
		private System.Windows.Forms.Label labelLicenseKey;
		private System.Windows.Forms.Label labelLicensedCpus;
		private System.Windows.Forms.Label labelTrialRestrictions;
		private System.Windows.Forms.Label labelExpirationDate;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label labelPackageName;
    private System.Windows.Forms.LinkLabel linkLabelProviderInfo;
		private Label label6;
		private Label labelLicFileVersion;
    private Panel panel1;
    private LinkLabel linkLabelManageLicense;
    
    #endregion

    #region Constructors
    public LicenseInfoControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		#endregion Constructors

		#region Interface
		#region Properties

		public LicenseInfo LicenseInfo
		{
			get { return null; }
			set
			{
				labelLicensedTo.Text = (value != null ? value.LicensedToPerson : "");
				labelLicensedToCompany.Text = (value != null ? value.LicensedToCompany : "");
				labelLicenseKey.Text = (value != null ? value.LicenseKey : "");
				labelTrialRestrictions.Text = (value != null ? value.TrialRestriction : "");
				// A file version of 0 is shown as empty, like a null license.
				labelLicFileVersion.Text = (value != null  && value.LicenseFileVersion != 0 ? value.LicenseFileVersion.ToString() : "");

				if (value != null)
				{
					// Without a key, expiry and CPU count stay blank, yet the package name below
					// is still shown.
					if (string.IsNullOrEmpty(value.LicenseKey))
					{
						labelExpirationDate.Text = "";
						labelLicensedCpus.Text = "";
					}
					else
					{
						// Int32.MaxValue marks an unlimited CPU count; e.g. 4 shows "4".
						if (value.LicensedCPUs == Int32.MaxValue)
							labelLicensedCpus.Text = "No Restrictions";
						else
							labelLicensedCpus.Text = value.LicensedCPUs.ToString();

						// First match wins: a trial date hides any grace period, and a grace
						// period hides the soft-expiry check. E.g. a trial ending on some date
						// shows that date followed by the trial caption in parentheses.
						if (value.TrialPeriod != DateTime.MinValue)
						{
							labelExpirationDate.Text = (value.TrialPeriod.ToString() + " (" + Localizable.Strings.TrialPeriod + ")");
						}
						else if (value.GracePeriod != DateTime.MinValue)
						{
							labelExpirationDate.Text = (value.ExpirationDate.ToString() + " (" + Localizable.Strings.GracePeriod + ": " +
							                            value.GracePeriod.ToString() + ")");
						}
						else if (JaldaLinContext.LicenseManager.IsSoftExpired() && value.ExpirationDate < DateTime.Now)
						{
							labelExpirationDate.Text = (value.ExpirationDate.ToString() + " (" + Localizable.Strings.GracePeriod + ": " +
							                            value.ExpirationGracePeriod.ToString() + ")");
						}
						else
						{
							labelExpirationDate.Text = (value.ExpirationDate.ToString());
						}
					}

					labelPackageName.Text = value.PackageName;
					// The trial suffix uses the same test as the trial expiry branch, so both
					// labels mark a trial together.
					if (value.TrialPeriod != DateTime.MinValue)
						labelPackageName.Text += (" (" + Localizable.Strings.Trial + ")");
				}
				else
				{
					labelExpirationDate.Text = "";
					labelLicensedCpus.Text = "";
					labelPackageName.Text = "";
				}
			}
		}


		public DbProviderDiagnosticInfo DiagnosticInfo { get; set; }
		#endregion Properties

		#region Event Handlers
		private void buttonLicense_Click(object sender, EventArgs e)
		{
			// The button is created hidden, so this message only appears if it is made visible.
			InfoBox.ShowMessage(Localizable.Messages.NotYetImplemented.Text);
		}

    private void linkLabelProviderInfo_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      var diagnosticForm = new DiagnosticsFormWPF();
	    // Passes whatever the caller set, null if never assigned.
	    diagnosticForm.DiagnosticInfo = DiagnosticInfo;
			diagnosticForm.ShowDialog();
    }

    private void linkLabelManageLicense_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      FormLicenseRegistrationWPF formLicenseRegistration = new FormLicenseRegistrationWPF();
      // ShowDialog blocks until the registration form closes; the shown license labels are not
      // refreshed here.
      formLicenseRegistration.ShowDialog();
    }
    #endregion Event Handlers

    #endregion Interface

    #region Overrides
    /// <summary>
    /// Value labels are reset to their localized defaults too, overwriting any license data already
    /// shown.
    /// </summary>
    protected override void LocalizeStrings()
	    {
		    base.LocalizeStrings();
		    label1.Text = Localizable.Controls.LicenseInfoControl_label1_Text;
		    labelLicensedTo.Text = Localizable.Controls.LicenseInfoControl_labelLicensedTo_Text;
		    label3.Text = Localizable.Controls.LicenseInfoControl_label3_Text;
		    label4.Text = Localizable.Controls.LicenseInfoControl_label4_Text;
		    label5.Text = Localizable.Controls.LicenseInfoControl_label5_Text;
		    labelExpiresOnLabel.Text = Localizable.Controls.LicenseInfoControl_labelExpiresOnLabel_Text;
		    label7.Text = Localizable.Controls.LicenseInfoControl_label7_Text;
		    buttonLicense.Text = Localizable.Controls.LicenseInfoControl_buttonLicense_Text;
		    labelLicensedToCompany.Text = Localizable.Controls.LicenseInfoControl_labelLicensedToCompany_Text;
		    labelLicenseKey.Text = Localizable.Controls.LicenseInfoControl_labelLicenseKey_Text;
		    labelLicensedCpus.Text = Localizable.Controls.LicenseInfoControl_labelLicensedCpus_Text;
		    labelTrialRestrictions.Text = Localizable.Controls.LicenseInfoControl_labelTrialRestrictions_Text;
		    labelExpirationDate.Text = Localizable.Controls.LicenseInfoControl_labelExpirationDate_Text;
		    label2.Text = Localizable.Controls.LicenseInfoControl_label2_Text;
		    labelPackageName.Text = Localizable.Controls.LicenseInfoControl_labelPackageName_Text;
		    linkLabelProviderInfo.Text = Localizable.Controls.LicenseInfoControl_linkLabelProviderInfo_Text;
				this.linkLabelManageLicense.Text = Localizable.Controls.LicenseInfoControl_linkLabelManageLicense_Text;
	    }

	    /// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Components are disposed only on explicit disposal, not from a finalizer; the base
			// call always runs.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion Overrides

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.labelLicensedTo = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.labelExpiresOnLabel = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.buttonLicense = new System.Windows.Forms.Button();
			this.labelLicensedToCompany = new System.Windows.Forms.Label();
			this.labelLicenseKey = new System.Windows.Forms.Label();
			this.labelLicensedCpus = new System.Windows.Forms.Label();
			this.labelTrialRestrictions = new System.Windows.Forms.Label();
			this.labelExpirationDate = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.labelPackageName = new System.Windows.Forms.Label();
			this.linkLabelProviderInfo = new System.Windows.Forms.LinkLabel();
			this.label6 = new System.Windows.Forms.Label();
			this.labelLicFileVersion = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.linkLabelManageLicense = new System.Windows.Forms.LinkLabel();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.SystemColors.Window;
			this.label1.Location = new System.Drawing.Point(12, 11);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 17);
			this.label1.TabIndex = 2;
			this.label1.Text = "Licensed To:";
			// 
			// labelLicensedTo
			// 
			this.labelLicensedTo.AutoEllipsis = true;
			this.labelLicensedTo.BackColor = System.Drawing.SystemColors.Window;
			this.labelLicensedTo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelLicensedTo.ForeColor = System.Drawing.SystemColors.ControlText;
			this.labelLicensedTo.Location = new System.Drawing.Point(118, 11);
			this.labelLicensedTo.Name = "labelLicensedTo";
			this.labelLicensedTo.Size = new System.Drawing.Size(330, 14);
			this.labelLicensedTo.TabIndex = 3;
			this.labelLicensedTo.Text = "...";
			// 
			// label3
			// 
			this.label3.BackColor = System.Drawing.SystemColors.Window;
			this.label3.Location = new System.Drawing.Point(12, 40);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(100, 17);
			this.label3.TabIndex = 4;
			this.label3.Text = "Company:";
			// 
			// label4
			// 
			this.label4.BackColor = System.Drawing.SystemColors.Window;
			this.label4.Location = new System.Drawing.Point(12, 71);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(100, 17);
			this.label4.TabIndex = 5;
			this.label4.Text = "License Key:";
			// 
			// label5
			// 
			this.label5.BackColor = System.Drawing.SystemColors.Window;
			this.label5.Location = new System.Drawing.Point(454, 74);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(100, 17);
			this.label5.TabIndex = 6;
			this.label5.Text = "Licensed CPUs:";
			// 
			// labelExpiresOnLabel
			// 
			this.labelExpiresOnLabel.BackColor = System.Drawing.SystemColors.Window;
			this.labelExpiresOnLabel.Location = new System.Drawing.Point(454, 41);
			this.labelExpiresOnLabel.Name = "labelExpiresOnLabel";
			this.labelExpiresOnLabel.Size = new System.Drawing.Size(100, 17);
			this.labelExpiresOnLabel.TabIndex = 7;
			this.labelExpiresOnLabel.Text = "Expires On:";
			// 
			// label7
			// 
			this.label7.BackColor = System.Drawing.SystemColors.Window;
			this.label7.Location = new System.Drawing.Point(12, 134);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(100, 17);
			this.label7.TabIndex = 8;
			this.label7.Text = "Restrictions:";
			// 
			// buttonLicense
			// 
			this.buttonLicense.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonLicense.BackColor = System.Drawing.SystemColors.Window;
			this.buttonLicense.Location = new System.Drawing.Point(1246, 369);
			this.buttonLicense.Name = "buttonLicense";
			this.buttonLicense.Size = new System.Drawing.Size(75, 23);
			this.buttonLicense.TabIndex = 10;
			this.buttonLicense.Text = "License...";
			this.buttonLicense.UseVisualStyleBackColor = false;
			this.buttonLicense.Visible = false;
			this.buttonLicense.Click += new System.EventHandler(this.buttonLicense_Click);
			// 
			// labelLicensedToCompany
			// 
			this.labelLicensedToCompany.AutoEllipsis = true;
			this.labelLicensedToCompany.BackColor = System.Drawing.SystemColors.Window;
			this.labelLicensedToCompany.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelLicensedToCompany.ForeColor = System.Drawing.SystemColors.ControlText;
			this.labelLicensedToCompany.Location = new System.Drawing.Point(118, 40);
			this.labelLicensedToCompany.Name = "labelLicensedToCompany";
			this.labelLicensedToCompany.Size = new System.Drawing.Size(330, 14);
			this.labelLicensedToCompany.TabIndex = 11;
			this.labelLicensedToCompany.Text = "...";
			// 
			// labelLicenseKey
			// 
			this.labelLicenseKey.AutoEllipsis = true;
			this.labelLicenseKey.BackColor = System.Drawing.SystemColors.Window;
			this.labelLicenseKey.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelLicenseKey.ForeColor = System.Drawing.SystemColors.ControlText;
			this.labelLicenseKey.Location = new System.Drawing.Point(118, 71);
			this.labelLicenseKey.Name = "labelLicenseKey";
			this.labelLicenseKey.Size = new System.Drawing.Size(330, 14);
			this.labelLicenseKey.TabIndex = 12;
			this.labelLicenseKey.Text = "...";
			// 
			// labelLicensedCpus
			// 
			this.labelLicensedCpus.AutoSize = true;
			this.labelLicensedCpus.BackColor = System.Drawing.SystemColors.Window;
			this.labelLicensedCpus.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelLicensedCpus.ForeColor = System.Drawing.SystemColors.ControlText;
			this.labelLicensedCpus.Location = new System.Drawing.Point(560, 74);
			this.labelLicensedCpus.Name = "labelLicensedCpus";
			this.labelLicensedCpus.Size = new System.Drawing.Size(19, 13);
			this.labelLicensedCpus.TabIndex = 13;
			this.labelLicensedCpus.Text = "...";
			// 
			// labelTrialRestrictions
			// 
			this.labelTrialRestrictions.AutoEllipsis = true;
			this.labelTrialRestrictions.BackColor = System.Drawing.SystemColors.Window;
			this.labelTrialRestrictions.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelTrialRestrictions.ForeColor = System.Drawing.SystemColors.ControlText;
			this.labelTrialRestrictions.Location = new System.Drawing.Point(118, 134);
			this.labelTrialRestrictions.Name = "labelTrialRestrictions";
			this.labelTrialRestrictions.Size = new System.Drawing.Size(520, 14);
			this.labelTrialRestrictions.TabIndex = 14;
			this.labelTrialRestrictions.Text = "...";
			// 
			// labelExpirationDate
			// 
			this.labelExpirationDate.AutoSize = true;
			this.labelExpirationDate.BackColor = System.Drawing.SystemColors.Window;
			this.labelExpirationDate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelExpirationDate.ForeColor = System.Drawing.SystemColors.ControlText;
			this.labelExpirationDate.Location = new System.Drawing.Point(560, 41);
			this.labelExpirationDate.Name = "labelExpirationDate";
			this.labelExpirationDate.Size = new System.Drawing.Size(19, 13);
			this.labelExpirationDate.TabIndex = 15;
			this.labelExpirationDate.Text = "...";
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.SystemColors.Window;
			this.label2.Location = new System.Drawing.Point(12, 101);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(100, 17);
			this.label2.TabIndex = 16;
			this.label2.Text = "Package:";
			// 
			// labelPackageName
			// 
			this.labelPackageName.AutoEllipsis = true;
			this.labelPackageName.BackColor = System.Drawing.SystemColors.Window;
			this.labelPackageName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelPackageName.ForeColor = System.Drawing.SystemColors.ControlText;
			this.labelPackageName.Location = new System.Drawing.Point(118, 101);
			this.labelPackageName.Name = "labelPackageName";
			this.labelPackageName.Size = new System.Drawing.Size(330, 14);
			this.labelPackageName.TabIndex = 17;
			this.labelPackageName.Text = "...";
			// 
			// linkLabelProviderInfo
			// 
			this.linkLabelProviderInfo.AutoSize = true;
			this.linkLabelProviderInfo.BackColor = System.Drawing.SystemColors.Window;
			this.linkLabelProviderInfo.Location = new System.Drawing.Point(454, 165);
			this.linkLabelProviderInfo.Name = "linkLabelProviderInfo";
			this.linkLabelProviderInfo.Size = new System.Drawing.Size(184, 13);
			this.linkLabelProviderInfo.TabIndex = 18;
			this.linkLabelProviderInfo.TabStop = true;
			this.linkLabelProviderInfo.Text = "Installed Provider Info For This Server";
			this.linkLabelProviderInfo.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelProviderInfo_LinkClicked);
			// 
			// label6
			// 
			this.label6.BackColor = System.Drawing.SystemColors.Window;
			this.label6.Location = new System.Drawing.Point(454, 11);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(100, 17);
			this.label6.TabIndex = 19;
			this.label6.Text = "Lic File Version:";
			// 
			// labelLicFileVersion
			// 
			this.labelLicFileVersion.AutoSize = true;
			this.labelLicFileVersion.BackColor = System.Drawing.SystemColors.Window;
			this.labelLicFileVersion.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelLicFileVersion.ForeColor = System.Drawing.SystemColors.ControlText;
			this.labelLicFileVersion.Location = new System.Drawing.Point(560, 11);
			this.labelLicFileVersion.Name = "labelLicFileVersion";
			this.labelLicFileVersion.Size = new System.Drawing.Size(19, 13);
			this.labelLicFileVersion.TabIndex = 20;
			this.labelLicFileVersion.Text = "...";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.linkLabelManageLicense);
			this.panel1.Controls.Add(this.labelLicFileVersion);
			this.panel1.Controls.Add(this.label6);
			this.panel1.Controls.Add(this.linkLabelProviderInfo);
			this.panel1.Controls.Add(this.labelPackageName);
			this.panel1.Controls.Add(this.label2);
			this.panel1.Controls.Add(this.labelExpirationDate);
			this.panel1.Controls.Add(this.labelTrialRestrictions);
			this.panel1.Controls.Add(this.labelLicensedCpus);
			this.panel1.Controls.Add(this.labelLicenseKey);
			this.panel1.Controls.Add(this.labelLicensedToCompany);
			this.panel1.Controls.Add(this.buttonLicense);
			this.panel1.Controls.Add(this.label7);
			this.panel1.Controls.Add(this.labelExpiresOnLabel);
			this.panel1.Controls.Add(this.label5);
			this.panel1.Controls.Add(this.label4);
			this.panel1.Controls.Add(this.label3);
			this.panel1.Controls.Add(this.labelLicensedTo);
			this.panel1.Controls.Add(this.label1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Margin = new System.Windows.Forms.Padding(2);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(736, 238);
			this.panel1.TabIndex = 21;
			// 
			// linkLabelManageLicense
			// 
			this.linkLabelManageLicense.AutoSize = true;
			this.linkLabelManageLicense.BackColor = System.Drawing.SystemColors.Window;
			this.linkLabelManageLicense.Location = new System.Drawing.Point(12, 165);
			this.linkLabelManageLicense.Name = "linkLabelManageLicense";
			this.linkLabelManageLicense.Size = new System.Drawing.Size(154, 13);
			this.linkLabelManageLicense.TabIndex = 21;
			this.linkLabelManageLicense.TabStop = true;
			this.linkLabelManageLicense.Text = "Manage License for this Server";
			this.linkLabelManageLicense.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelManageLicense_LinkClicked);
			// 
			// LicenseInfoControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panel1);
			this.Name = "LicenseInfoControl";
			this.Size = new System.Drawing.Size(736, 238);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion Windows Form Designer generated code
	}
}
