using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
	partial class FormApiImportWizard 
	{
		private System.ComponentModel.IContainer components;
		private ApiImportControl apiImportControl;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
		    this.apiImportControl = new Selmerel.QueryEditor.ApiImportControl();
		    this.panelBody.SuspendLayout();
		    this.SuspendLayout();
		    // 
		    // panelBody
		    // 
		    this.panelBody.Controls.Add(this.apiImportControl);
		    this.panelBody.Padding = new System.Windows.Forms.Padding(0, 8, 0, 0);
		    this.panelBody.Size = new System.Drawing.Size(575, 261);
		    // 
		    // apiImportControl
		    // 
		    this.apiImportControl.AllowSkinning = true;
		    this.apiImportControl.ApplyControlFormatting = false;
		    this.apiImportControl.AutoScroll = true;
		    this.apiImportControl.Dock = System.Windows.Forms.DockStyle.Fill;
		    this.apiImportControl.Location = new System.Drawing.Point(0, 8);
		    this.apiImportControl.Name = "apiImportControl";
		    this.apiImportControl.Padding = new System.Windows.Forms.Padding(5);
		    this.apiImportControl.Size = new System.Drawing.Size(575, 253);
		    this.apiImportControl.TabIndex = 0;
		    // 
		    // FormApiImportWizard
		    // 
		    this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		    this.ClientSize = new System.Drawing.Size(575, 284);
		    this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
		    this.MinimumSize = this.ClientSize;
		    this.Name = "FormApiImportWizard";
		    this.ShowCancel = true;
		    this.ShowCustomButton = true;
		    this.helpProvider.SetShowHelp(this, true);
		    this.ShowIcon = false;
		    this.Text = "Import Api Set";
		    this.panelBody.ResumeLayout(false);
		    this.ResumeLayout(false);

		}
	}
}
