using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
	partial class FormApiBrowserImportFile
	{
		private System.ComponentModel.IContainer components = null;
		private Infragistics.Win.UltraWinEditors.UltraRadioButton radioFileButton;
		private System.Windows.Forms.Label labelSource;
		private Infragistics.Win.UltraWinEditors.UltraRadioButton radioUrlButton;
		private System.Windows.Forms.Label lableUrl;
		private System.Windows.Forms.TextBox textBoxUrl;
		private FileTextBoxAndButton fileTextBoxAndButton1;

		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.radioFileButton = new Infragistics.Win.UltraWinEditors.UltraRadioButton();
			this.radioUrlButton = new Infragistics.Win.UltraWinEditors.UltraRadioButton();
			this.labelSource = new System.Windows.Forms.Label();
			this.textBoxUrl = new System.Windows.Forms.TextBox();
			this.lableUrl = new System.Windows.Forms.Label();
			this.fileTextBoxAndButton1 = new Selmerel.WindowsControls.FileTextBoxAndButton();
			this.panelBody.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.radioFileButton)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radioUrlButton)).BeginInit();
			this.SuspendLayout();
			// 
			// panelBody
			// 
			this.panelBody.Controls.Add(this.lableUrl);
			this.panelBody.Controls.Add(this.textBoxUrl);
			this.panelBody.Controls.Add(this.fileTextBoxAndButton1);
			this.panelBody.Controls.Add(this.labelSource);
			this.panelBody.Controls.Add(this.radioUrlButton);
			this.panelBody.Controls.Add(this.radioFileButton);
			this.panelBody.Size = new System.Drawing.Size(550, 277);
			// 
			// radioFileButton
			// 
			this.radioFileButton.Location = new System.Drawing.Point(96, 19);
			this.radioFileButton.Name = "radioFileButton";
			this.radioFileButton.Size = new System.Drawing.Size(67, 20);
			this.radioFileButton.TabIndex = 0;
			this.radioFileButton.Text = "File";
			// 
			// radioUrlButton
			// 
			this.radioUrlButton.Location = new System.Drawing.Point(174, 19);
			this.radioUrlButton.Name = "radioUrlButton";
			this.radioUrlButton.Size = new System.Drawing.Size(50, 20);
			this.radioUrlButton.TabIndex = 1;
			this.radioUrlButton.Text = "Url";
			// 
			// labelSource
			// 
			this.labelSource.AutoSize = true;
			this.labelSource.Location = new System.Drawing.Point(18, 22);
			this.labelSource.Name = "labelSource";
			this.labelSource.Size = new System.Drawing.Size(47, 13);
			this.labelSource.TabIndex = 2;
			this.labelSource.Text = "Source :";
			// 
			// textBoxUrl
			// 
			this.textBoxUrl.Location = new System.Drawing.Point(94, 61);
			this.textBoxUrl.Name = "textBoxUrl";
			this.textBoxUrl.Size = new System.Drawing.Size(419, 20);
			this.textBoxUrl.TabIndex = 4;
			this.textBoxUrl.Visible = false;
			// 
			// lableUrl
			// 
			this.lableUrl.AutoSize = true;
			this.lableUrl.Location = new System.Drawing.Point(18, 64);
			this.lableUrl.Name = "lableUrl";
			this.lableUrl.Size = new System.Drawing.Size(26, 13);
			this.lableUrl.TabIndex = 5;
			this.lableUrl.Text = "Url :";
			this.lableUrl.Visible = false;
			// 
			// fileTextBoxAndButton1
			// 
			this.fileTextBoxAndButton1.AllowFileEdit = true;
			this.fileTextBoxAndButton1.AllowSkinning = true;
			this.fileTextBoxAndButton1.ApplyControlFormatting = false;
			this.fileTextBoxAndButton1.DesignerContext = null;
			this.fileTextBoxAndButton1.DirectoryDefaultTag = "GeneralDirectory";
			this.fileTextBoxAndButton1.FileContext = null;
			this.fileTextBoxAndButton1.FilePathLabelText = "File Path:";
			this.fileTextBoxAndButton1.FileTypes = Selmerel.Core.FileTypes.WebPageUrl;
			this.fileTextBoxAndButton1.FileUsage = Selmerel.Core.FileUsage.None;
			this.fileTextBoxAndButton1.IsDirectory = false;
			this.fileTextBoxAndButton1.Location = new System.Drawing.Point(18, 62);
			this.fileTextBoxAndButton1.Name = "fileTextBoxAndButton1";
			this.fileTextBoxAndButton1.RemoveLeftMargin = false;
			this.fileTextBoxAndButton1.Size = new System.Drawing.Size(528, 54);
			this.fileTextBoxAndButton1.TabIndex = 3;
			// 
			// FormApiBrowserImportFile
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(550, 300);
			this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
			this.MinimumSize = this.ClientSize;
			this.Name = "FormApiBrowserImportFile";
			this.ShowCancel = true;
			this.helpProvider.SetShowHelp(this, true);
			this.ShowIcon = false;
			this.Text = "Import";
			this.panelBody.ResumeLayout(false);
			this.panelBody.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.radioFileButton)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radioUrlButton)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
