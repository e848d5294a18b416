/*
 * Builds a dialog for picking a product edition and, on four tab pages, entering values for serial
 * key generation, extension codes and license activation; the fourth page holds no controls. The
 * constructor creates and lays out every control through InitializeComponent, which sets fixed
 * English captions, and LocalizeStrings can then replace those captions with localized resource
 * strings. The class attaches no event handlers to its controls; it only builds, captions and
 * disposes them.
 */
using System.Windows.Forms;
using System.Security.Cryptography;

using Selmerel.BaseControls.TaskDialogControls;

namespace Selmerel.Licensing
{
	public class InternalLicenseManager : System.Windows.Forms.Form
	{
		/// <summary>
		/// InitializeComponent never assigns this container, so Dispose has to allow it to be null.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton radioButtonSmallBusiness;
		private System.Windows.Forms.RadioButton radioButtonSalesforce;
		private System.Windows.Forms.RadioButton radioButtonEnterprise;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage tabPageKey;
		private System.Windows.Forms.TabPage tabPageExtension;
		private System.Windows.Forms.TabPage tabPageActivation;
		private System.Windows.Forms.TabPage tabPageRegistration;
		/// <summary>
		/// Placed beside the subscription option and the months label, so it holds a subscription
		/// length in months; with no Minimum or Maximum set, NumericUpDown keeps its default range
		/// of 0 to 100.
		/// </summary>
		private System.Windows.Forms.NumericUpDown numericUpDown1;
		private System.Windows.Forms.RadioButton radioButtonSubscription;
		private System.Windows.Forms.RadioButton radioButtonPermanent;
		private System.Windows.Forms.Button buttonGenerateKeys;
		/// <summary>
		/// Multiline and read-only, so it shows generated text under the Generate button instead of
		/// taking input.
		/// </summary>
		private System.Windows.Forms.TextBox textBoxSerialNumbers;
		/// <summary>
		/// Also left at the default range of 0 to 100, so at most 100 keys can be entered here.
		/// </summary>
		private System.Windows.Forms.NumericUpDown numericUpDownNumberOfKeys;
		private System.Windows.Forms.Label labelNumberOfKeys;
		private System.Windows.Forms.Label labelMonths;
		private System.Windows.Forms.Label labelSerialNumber;
		private System.Windows.Forms.Button buttonGenerateExtension;
		/// <summary>
		/// Sits on the extension page below its Generate button, away from the two labelled input
		/// boxes above it.
		/// </summary>
		private System.Windows.Forms.TextBox textBox3;
		private System.Windows.Forms.TextBox textBoxExtensionCOde;
		private System.Windows.Forms.TextBox textBoxSerialNumber;
		private System.Windows.Forms.Label labelExtensionCode;
		private System.Windows.Forms.Label labelActivationCode;
		private System.Windows.Forms.Button buttonActivate;
		private System.Windows.Forms.TextBox textBoxActivationCode;
		private System.Windows.Forms.TextBox textBoxSerialNUmberForLicenseActivation;
		private System.Windows.Forms.Label label1;
        /// <summary>
        /// Replaces the captions set by InitializeComponent with localized strings. It must run
        /// after InitializeComponent, since before that every control field is null and the first
        /// assignment would throw NullReferenceException. Text boxes and numeric inputs get no
        /// caption here because they hold user values.
        /// </summary>
        protected void LocalizeStrings()
        {
            this.groupBox1.Text = Localization.Localizable.Controls.InternalLicenseManager_groupBox1_Text;
            this.radioButtonEnterprise.Text = Localization.Localizable.Controls.InternalLicenseManager_radioButtonEnterprise_Text;
            this.radioButtonSalesforce.Text = Localization.Localizable.Controls.InternalLicenseManager_radioButtonSalesforce_Text;
            this.radioButtonSmallBusiness.Text = Localization.Localizable.Controls.InternalLicenseManager_radioButtonSmallBusiness_Text;
            this.tabPageKey.Text = Localization.Localizable.Controls.InternalLicenseManager_tabPageKey_Text;
            this.tabPageExtension.Text = Localization.Localizable.Controls.InternalLicenseManager_tabPageExtension_Text;
            this.tabPageActivation.Text = Localization.Localizable.Controls.InternalLicenseManager_tabPageActivation_Text;
            this.tabPageRegistration.Text = Localization.Localizable.Controls.InternalLicenseManager_tabPageRegistration_Text;
            this.radioButtonPermanent.Text = Localization.Localizable.Controls.InternalLicenseManager_radioButtonPermanent_Text;
            this.radioButtonSubscription.Text = Localization.Localizable.Controls.InternalLicenseManager_radioButtonSubscription_Text;
            this.labelMonths.Text = Localization.Localizable.Controls.InternalLicenseManager_labelMonths_Text;
            this.labelNumberOfKeys.Text = Localization.Localizable.Controls.InternalLicenseManager_labelNumberOfKeys_Text;
            this.buttonGenerateKeys.Text = Localization.Localizable.Controls.InternalLicenseManager_buttonGenerateKeys_Text;
            this.labelSerialNumber.Text = Localization.Localizable.Controls.InternalLicenseManager_labelSerialNumber_Text;
            this.labelExtensionCode.Text = Localization.Localizable.Controls.InternalLicenseManager_labelExtensionCode_Text;
            this.buttonGenerateExtension.Text = Localization.Localizable.Controls.InternalLicenseManager_buttonGenerateExtension_Text;
            this.buttonActivate.Text = Localization.Localizable.Controls.InternalLicenseManager_buttonActivate_Text;
            this.label1.Text = Localization.Localizable.Controls.InternalLicenseManager_label1_Text;
            this.labelActivationCode.Text = Localization.Localizable.Controls.InternalLicenseManager_labelActivationCode_Text;
            // The form's own title bar text is localized as well, not only its child controls.
            this.Text = Localization.Localizable.Controls.InternalLicenseManager_Text;
        }

		public InternalLicenseManager()
		{
			// Only InitializeComponent runs here, so the English designer captions stay in place
			// until LocalizeStrings is called.
			InitializeComponent();
		}





		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposing is false on the finalizer path, where managed objects such as the
			// container must not be touched.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			// Runs in both paths so the base form releases its window handle and child controls.
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.radioButtonEnterprise = new System.Windows.Forms.RadioButton();
			this.radioButtonSalesforce = new System.Windows.Forms.RadioButton();
			this.radioButtonSmallBusiness = new System.Windows.Forms.RadioButton();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabPageKey = new System.Windows.Forms.TabPage();
			this.tabPageExtension = new System.Windows.Forms.TabPage();
			this.tabPageActivation = new System.Windows.Forms.TabPage();
			this.tabPageRegistration = new System.Windows.Forms.TabPage();
			this.radioButtonPermanent = new System.Windows.Forms.RadioButton();
			this.radioButtonSubscription = new System.Windows.Forms.RadioButton();
			this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
			this.labelMonths = new System.Windows.Forms.Label();
			this.labelNumberOfKeys = new System.Windows.Forms.Label();
			this.numericUpDownNumberOfKeys = new System.Windows.Forms.NumericUpDown();
			this.textBoxSerialNumbers = new System.Windows.Forms.TextBox();
			this.buttonGenerateKeys = new System.Windows.Forms.Button();
			this.labelSerialNumber = new System.Windows.Forms.Label();
			this.labelExtensionCode = new System.Windows.Forms.Label();
			this.textBoxSerialNumber = new System.Windows.Forms.TextBox();
			this.textBoxExtensionCOde = new System.Windows.Forms.TextBox();
			this.textBox3 = new System.Windows.Forms.TextBox();
			this.buttonGenerateExtension = new System.Windows.Forms.Button();
			this.buttonActivate = new System.Windows.Forms.Button();
			this.textBoxActivationCode = new System.Windows.Forms.TextBox();
			this.textBoxSerialNUmberForLicenseActivation = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.labelActivationCode = new System.Windows.Forms.Label();
			this.groupBox1.SuspendLayout();
			this.tabControl.SuspendLayout();
			this.tabPageKey.SuspendLayout();
			this.tabPageExtension.SuspendLayout();
			this.tabPageActivation.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownNumberOfKeys)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.radioButtonSmallBusiness);
			this.groupBox1.Controls.Add(this.radioButtonSalesforce);
			this.groupBox1.Controls.Add(this.radioButtonEnterprise);
			this.groupBox1.Location = new System.Drawing.Point(12, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(487, 99);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Pick the Edition";
			// 
			// radioButtonEnterprise
			// 
			this.radioButtonEnterprise.AutoSize = true;
			this.radioButtonEnterprise.ForeColor = System.Drawing.SystemColors.Highlight;
			this.radioButtonEnterprise.Location = new System.Drawing.Point(37, 20);
			this.radioButtonEnterprise.Name = "radioButtonEnterprise";
			this.radioButtonEnterprise.Size = new System.Drawing.Size(258, 17);
			this.radioButtonEnterprise.TabIndex = 0;
			this.radioButtonEnterprise.TabStop = true;
			this.radioButtonEnterprise.Text = "Lorlavia Data Integrator 3.0 Enterprise Edition ";
			this.radioButtonEnterprise.UseVisualStyleBackColor = true;
			// 
			// radioButtonSalesforce
			// 
			this.radioButtonSalesforce.AutoSize = true;
			this.radioButtonSalesforce.ForeColor = System.Drawing.SystemColors.Highlight;
			this.radioButtonSalesforce.Location = new System.Drawing.Point(37, 44);
			this.radioButtonSalesforce.Name = "radioButtonSalesforce";
			this.radioButtonSalesforce.Size = new System.Drawing.Size(240, 17);
			this.radioButtonSalesforce.TabIndex = 1;
			this.radioButtonSalesforce.TabStop = true;
			this.radioButtonSalesforce.Text = "Lorlavia Data Integrator Salesforce Edition";
			this.radioButtonSalesforce.UseVisualStyleBackColor = true;
			// 
			// radioButtonSmallBusiness
			// 
			this.radioButtonSmallBusiness.AutoSize = true;
			this.radioButtonSmallBusiness.ForeColor = System.Drawing.SystemColors.Highlight;
			this.radioButtonSmallBusiness.Location = new System.Drawing.Point(37, 68);
			this.radioButtonSmallBusiness.Name = "radioButtonSmallBusiness";
			this.radioButtonSmallBusiness.Size = new System.Drawing.Size(278, 17);
			this.radioButtonSmallBusiness.TabIndex = 2;
			this.radioButtonSmallBusiness.TabStop = true;
			this.radioButtonSmallBusiness.Text = "Lorlavia Data Integrator 3.0 Small Business Edition";
			this.radioButtonSmallBusiness.UseVisualStyleBackColor = true;
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.tabPageKey);
			this.tabControl.Controls.Add(this.tabPageExtension);
			this.tabControl.Controls.Add(this.tabPageActivation);
			this.tabControl.Controls.Add(this.tabPageRegistration);
			this.tabControl.Location = new System.Drawing.Point(12, 114);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(487, 334);
			this.tabControl.TabIndex = 1;
			// 
			// tabPageKey
			// 
			this.tabPageKey.Controls.Add(this.buttonGenerateKeys);
			this.tabPageKey.Controls.Add(this.textBoxSerialNumbers);
			this.tabPageKey.Controls.Add(this.numericUpDownNumberOfKeys);
			this.tabPageKey.Controls.Add(this.labelNumberOfKeys);
			this.tabPageKey.Controls.Add(this.labelMonths);
			this.tabPageKey.Controls.Add(this.numericUpDown1);
			this.tabPageKey.Controls.Add(this.radioButtonSubscription);
			this.tabPageKey.Controls.Add(this.radioButtonPermanent);
			this.tabPageKey.Location = new System.Drawing.Point(4, 22);
			this.tabPageKey.Name = "tabPageKey";
			this.tabPageKey.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageKey.Size = new System.Drawing.Size(479, 308);
			this.tabPageKey.TabIndex = 0;
			this.tabPageKey.Text = "Serial Key";
			this.tabPageKey.UseVisualStyleBackColor = true;
			// 
			// tabPageExtension
			// 
			this.tabPageExtension.Controls.Add(this.buttonGenerateExtension);
			this.tabPageExtension.Controls.Add(this.textBox3);
			this.tabPageExtension.Controls.Add(this.textBoxExtensionCOde);
			this.tabPageExtension.Controls.Add(this.textBoxSerialNumber);
			this.tabPageExtension.Controls.Add(this.labelExtensionCode);
			this.tabPageExtension.Controls.Add(this.labelSerialNumber);
			this.tabPageExtension.Location = new System.Drawing.Point(4, 22);
			this.tabPageExtension.Name = "tabPageExtension";
			this.tabPageExtension.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageExtension.Size = new System.Drawing.Size(479, 308);
			this.tabPageExtension.TabIndex = 1;
			this.tabPageExtension.Text = "Extension";
			this.tabPageExtension.UseVisualStyleBackColor = true;
			// 
			// tabPageActivation
			// 
			this.tabPageActivation.Controls.Add(this.labelActivationCode);
			this.tabPageActivation.Controls.Add(this.buttonActivate);
			this.tabPageActivation.Controls.Add(this.textBoxActivationCode);
			this.tabPageActivation.Controls.Add(this.textBoxSerialNUmberForLicenseActivation);
			this.tabPageActivation.Controls.Add(this.label1);
			this.tabPageActivation.Location = new System.Drawing.Point(4, 22);
			this.tabPageActivation.Name = "tabPageActivation";
			this.tabPageActivation.Size = new System.Drawing.Size(479, 308);
			this.tabPageActivation.TabIndex = 2;
			this.tabPageActivation.Text = "License Activation";
			this.tabPageActivation.UseVisualStyleBackColor = true;
			// 
			// tabPageRegistration
			// 
			this.tabPageRegistration.Location = new System.Drawing.Point(4, 22);
			this.tabPageRegistration.Name = "tabPageRegistration";
			this.tabPageRegistration.Size = new System.Drawing.Size(479, 308);
			this.tabPageRegistration.TabIndex = 3;
			this.tabPageRegistration.Text = "User Registration";
			this.tabPageRegistration.UseVisualStyleBackColor = true;
			// 
			// radioButtonPermanent
			// 
			this.radioButtonPermanent.AutoSize = true;
			this.radioButtonPermanent.Location = new System.Drawing.Point(33, 28);
			this.radioButtonPermanent.Name = "radioButtonPermanent";
			this.radioButtonPermanent.Size = new System.Drawing.Size(76, 17);
			this.radioButtonPermanent.TabIndex = 0;
			this.radioButtonPermanent.TabStop = true;
			this.radioButtonPermanent.Text = "Permanent";
			this.radioButtonPermanent.UseVisualStyleBackColor = true;
			// 
			// radioButtonSubscription
			// 
			this.radioButtonSubscription.AutoSize = true;
			this.radioButtonSubscription.Location = new System.Drawing.Point(33, 62);
			this.radioButtonSubscription.Name = "radioButtonSubscription";
			this.radioButtonSubscription.Size = new System.Drawing.Size(101, 17);
			this.radioButtonSubscription.TabIndex = 1;
			this.radioButtonSubscription.TabStop = true;
			this.radioButtonSubscription.Text = "Subscription for ";
			this.radioButtonSubscription.UseVisualStyleBackColor = true;
			// 
			// numericUpDown1
			// 
			this.numericUpDown1.Location = new System.Drawing.Point(142, 60);
			this.numericUpDown1.Name = "numericUpDown1";
			this.numericUpDown1.Size = new System.Drawing.Size(49, 20);
			this.numericUpDown1.TabIndex = 2;
			// 
			// labelMonths
			// 
			this.labelMonths.AutoSize = true;
			this.labelMonths.Location = new System.Drawing.Point(198, 64);
			this.labelMonths.Name = "labelMonths";
			this.labelMonths.Size = new System.Drawing.Size(41, 13);
			this.labelMonths.TabIndex = 3;
			this.labelMonths.Text = "months";
			// 
			// labelNumberOfKeys
			// 
			this.labelNumberOfKeys.AutoSize = true;
			this.labelNumberOfKeys.Location = new System.Drawing.Point(33, 101);
			this.labelNumberOfKeys.Name = "labelNumberOfKeys";
			this.labelNumberOfKeys.Size = new System.Drawing.Size(82, 13);
			this.labelNumberOfKeys.TabIndex = 4;
			this.labelNumberOfKeys.Text = "Number of Keys";
			// 
			// numericUpDownNumberOfKeys
			// 
			this.numericUpDownNumberOfKeys.Location = new System.Drawing.Point(142, 97);
			this.numericUpDownNumberOfKeys.Name = "numericUpDownNumberOfKeys";
			this.numericUpDownNumberOfKeys.Size = new System.Drawing.Size(49, 20);
			this.numericUpDownNumberOfKeys.TabIndex = 5;
			// 
			// textBoxSerialNumbers
			// 
			this.textBoxSerialNumbers.Location = new System.Drawing.Point(33, 160);
			this.textBoxSerialNumbers.Multiline = true;
			this.textBoxSerialNumbers.Name = "textBoxSerialNumbers";
			this.textBoxSerialNumbers.ReadOnly = true;
			this.textBoxSerialNumbers.Size = new System.Drawing.Size(330, 126);
			this.textBoxSerialNumbers.TabIndex = 6;
			// 
			// buttonGenerateKeys
			// 
			this.buttonGenerateKeys.Location = new System.Drawing.Point(36, 131);
			this.buttonGenerateKeys.Name = "buttonGenerateKeys";
			this.buttonGenerateKeys.Size = new System.Drawing.Size(75, 23);
			this.buttonGenerateKeys.TabIndex = 7;
			this.buttonGenerateKeys.Text = "Generate";
			this.buttonGenerateKeys.UseVisualStyleBackColor = true;
			// 
			// labelSerialNumber
			// 
			this.labelSerialNumber.AutoSize = true;
			this.labelSerialNumber.Location = new System.Drawing.Point(19, 21);
			this.labelSerialNumber.Name = "labelSerialNumber";
			this.labelSerialNumber.Size = new System.Drawing.Size(71, 13);
			this.labelSerialNumber.TabIndex = 0;
			this.labelSerialNumber.Text = "Serial number";
			// 
			// labelExtensionCode
			// 
			this.labelExtensionCode.AutoSize = true;
			this.labelExtensionCode.Location = new System.Drawing.Point(22, 49);
			this.labelExtensionCode.Name = "labelExtensionCode";
			this.labelExtensionCode.Size = new System.Drawing.Size(80, 13);
			this.labelExtensionCode.TabIndex = 1;
			this.labelExtensionCode.Text = "Extension code";
			// 
			// textBoxSerialNumber
			// 
			this.textBoxSerialNumber.Location = new System.Drawing.Point(108, 18);
			this.textBoxSerialNumber.Name = "textBoxSerialNumber";
			this.textBoxSerialNumber.Size = new System.Drawing.Size(340, 20);
			this.textBoxSerialNumber.TabIndex = 2;
			// 
			// textBoxExtensionCOde
			// 
			this.textBoxExtensionCOde.Location = new System.Drawing.Point(108, 46);
			this.textBoxExtensionCOde.Name = "textBoxExtensionCOde";
			this.textBoxExtensionCOde.Size = new System.Drawing.Size(340, 20);
			this.textBoxExtensionCOde.TabIndex = 3;
			// 
			// textBox3
			// 
			this.textBox3.Location = new System.Drawing.Point(22, 119);
			this.textBox3.Name = "textBox3";
			this.textBox3.Size = new System.Drawing.Size(340, 20);
			this.textBox3.TabIndex = 4;
			// 
			// buttonGenerateExtension
			// 
			this.buttonGenerateExtension.Location = new System.Drawing.Point(22, 79);
			this.buttonGenerateExtension.Name = "buttonGenerateExtension";
			this.buttonGenerateExtension.Size = new System.Drawing.Size(75, 23);
			this.buttonGenerateExtension.TabIndex = 5;
			this.buttonGenerateExtension.Text = "Generate";
			this.buttonGenerateExtension.UseVisualStyleBackColor = true;
			// 
			// buttonActivate
			// 
			this.buttonActivate.Location = new System.Drawing.Point(28, 68);
			this.buttonActivate.Name = "buttonActivate";
			this.buttonActivate.Size = new System.Drawing.Size(160, 23);
			this.buttonActivate.TabIndex = 9;
			this.buttonActivate.Text = "Activate And Get Activation Code";
			this.buttonActivate.UseVisualStyleBackColor = true;
			// 
			// textBoxActivationCode
			// 
			this.textBoxActivationCode.Location = new System.Drawing.Point(114, 110);
			this.textBoxActivationCode.Name = "textBoxActivationCode";
			this.textBoxActivationCode.Size = new System.Drawing.Size(340, 20);
			this.textBoxActivationCode.TabIndex = 8;
			// 
			// textBoxSerialNUmberForLicenseActivation
			// 
			this.textBoxSerialNUmberForLicenseActivation.Location = new System.Drawing.Point(114, 28);
			this.textBoxSerialNUmberForLicenseActivation.Name = "textBoxSerialNUmberForLicenseActivation";
			this.textBoxSerialNUmberForLicenseActivation.Size = new System.Drawing.Size(340, 20);
			this.textBoxSerialNUmberForLicenseActivation.TabIndex = 7;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(25, 31);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(71, 13);
			this.label1.TabIndex = 6;
			this.label1.Text = "Serial number";
			// 
			// labelActivationCode
			// 
			this.labelActivationCode.AutoSize = true;
			this.labelActivationCode.Location = new System.Drawing.Point(25, 113);
			this.labelActivationCode.Name = "labelActivationCode";
			this.labelActivationCode.Size = new System.Drawing.Size(82, 13);
			this.labelActivationCode.TabIndex = 10;
			this.labelActivationCode.Text = "Activation Code";
			// 
			// InternalLicenseManager
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(509, 453);
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.groupBox1);
			this.Name = "InternalLicenseManager";
			this.Text = "Internal License Manager";
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.tabControl.ResumeLayout(false);
			this.tabPageKey.ResumeLayout(false);
			this.tabPageKey.PerformLayout();
			this.tabPageExtension.ResumeLayout(false);
			this.tabPageExtension.PerformLayout();
			this.tabPageActivation.ResumeLayout(false);
			this.tabPageActivation.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownNumberOfKeys)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#endregion
	
		
	}
}
