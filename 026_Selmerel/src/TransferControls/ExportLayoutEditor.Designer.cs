namespace Selmerel.TransferControls
{
	partial class ExportLayoutEditor
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.panelTop = new System.Windows.Forms.Panel();
			this.panelFilePath = new System.Windows.Forms.Panel();
			this.labelFilePath = new System.Windows.Forms.Label();
			this.filePathTextBoxAndButtonControl = new Selmerel.WindowsControls.FilePathTextBoxAndButtonControl();
			this.labelName = new System.Windows.Forms.Label();
			this.textBoxFieldName = new System.Windows.Forms.TextBox();
			this.navigationPanel = new Selmerel.IDE.SelmerelNavigationBarPanel();
			this.layoutEditorControl = new Selmerel.BaseControls.IDE.LayoutEditorControl();
			this.selmerelToolbar = new Selmerel.IDE.SelmerelToolbar();
			this.panelBody.SuspendLayout();
			this.panelTop.SuspendLayout();
			this.panelFilePath.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.navigationPanel)).BeginInit();
			this.navigationPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelBody
			// 
			this.panelBody.Controls.Add(this.navigationPanel);
			this.panelBody.Controls.Add(this.panelTop);
			this.panelBody.Margin = new System.Windows.Forms.Padding(5, 5, 5, 5);
			this.panelBody.Size = new System.Drawing.Size(799, 547);
			// 
			// panelTop
			// 
			this.panelTop.BackColor = System.Drawing.SystemColors.Window;
			this.panelTop.Controls.Add(this.panelFilePath);
			this.panelTop.Controls.Add(this.labelName);
			this.panelTop.Controls.Add(this.textBoxFieldName);
			this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelTop.Location = new System.Drawing.Point(0, 0);
			this.panelTop.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.panelTop.Name = "panelTop";
			this.panelTop.Size = new System.Drawing.Size(799, 111);
			this.panelTop.TabIndex = 33;
			// 
			// panelFilePath
			// 
			this.panelFilePath.BackColor = System.Drawing.SystemColors.Window;
			this.panelFilePath.Controls.Add(this.labelFilePath);
			this.panelFilePath.Controls.Add(this.filePathTextBoxAndButtonControl);
			this.panelFilePath.Location = new System.Drawing.Point(4, 44);
			this.panelFilePath.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.panelFilePath.Name = "panelFilePath";
			this.panelFilePath.Size = new System.Drawing.Size(791, 66);
			this.panelFilePath.TabIndex = 4;
			// 
			// labelFilePath
			// 
			this.labelFilePath.AutoSize = true;
			this.labelFilePath.BackColor = System.Drawing.SystemColors.Window;
			this.labelFilePath.Location = new System.Drawing.Point(13, 7);
			this.labelFilePath.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.labelFilePath.Name = "labelFilePath";
			this.labelFilePath.Size = new System.Drawing.Size(67, 17);
			this.labelFilePath.TabIndex = 3;
			this.labelFilePath.Text = "File Path:";
			// 
			// filePathTextBoxAndButtonControl
			// 
			this.filePathTextBoxAndButtonControl.AllowFileEdit = true;
			this.filePathTextBoxAndButtonControl.AllowSkinning = true;
			this.filePathTextBoxAndButtonControl.ApplyControlFormatting = false;
			this.filePathTextBoxAndButtonControl.BackColor = System.Drawing.SystemColors.Window;
			this.filePathTextBoxAndButtonControl.FileTypes = Selmerel.Core.FileTypes.Excel;
			this.filePathTextBoxAndButtonControl.FileUsage = Selmerel.Core.FileUsage.Write;
			this.filePathTextBoxAndButtonControl.IsDirectory = false;
			this.filePathTextBoxAndButtonControl.Location = new System.Drawing.Point(124, 3);
			this.filePathTextBoxAndButtonControl.Margin = new System.Windows.Forms.Padding(5, 5, 5, 5);
			this.filePathTextBoxAndButtonControl.Name = "filePathTextBoxAndButtonControl";
			this.filePathTextBoxAndButtonControl.Size = new System.Drawing.Size(611, 64);
			this.filePathTextBoxAndButtonControl.TabIndex = 2;
			// 
			// labelName
			// 
			this.labelName.AutoSize = true;
			this.labelName.BackColor = System.Drawing.SystemColors.Window;
			this.labelName.Location = new System.Drawing.Point(17, 16);
			this.labelName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size(49, 17);
			this.labelName.TabIndex = 0;
			this.labelName.Text = "Name:";
			// 
			// textBoxFieldName
			// 
			this.textBoxFieldName.BackColor = System.Drawing.SystemColors.Window;
			this.textBoxFieldName.Location = new System.Drawing.Point(128, 13);
			this.textBoxFieldName.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.textBoxFieldName.Name = "textBoxFieldName";
			this.textBoxFieldName.Size = new System.Drawing.Size(563, 22);
			this.textBoxFieldName.TabIndex = 1;
			this.textBoxFieldName.TextChanged += new System.EventHandler(this.textBoxFieldName_TextChanged);
			// 
			// navigationPanel
			// 
			this.navigationPanel.BackColor = System.Drawing.SystemColors.Window;
			this.navigationPanel.Controls.Add(this.layoutEditorControl);
			this.navigationPanel.Controls.Add(this.selmerelToolbar);
			this.navigationPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.navigationPanel.Location = new System.Drawing.Point(0, 111);
			this.navigationPanel.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.navigationPanel.Name = "navigationPanel";
			this.navigationPanel.Size = new System.Drawing.Size(799, 436);
			this.navigationPanel.Style = (QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanelStyle)2;
			this.navigationPanel.TabIndex = 14;
			this.navigationPanel.Text = "Export Layout";
			// 
			// layoutEditorControl
			// 
			this.layoutEditorControl.AllowSkinning = true;
			this.layoutEditorControl.AllowUserToAddRows = true;
			this.layoutEditorControl.ApplyControlFormatting = false;
			this.layoutEditorControl.BackColor = System.Drawing.SystemColors.Window;
			this.layoutEditorControl.Commands = null;
			this.layoutEditorControl.DesignerContext = null;
			this.layoutEditorControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.layoutEditorControl.ItemData = null;
			this.layoutEditorControl.Location = new System.Drawing.Point(0, 45);
			this.layoutEditorControl.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
			this.layoutEditorControl.Name = "layoutEditorControl";
			this.layoutEditorControl.ShowTreeVisibilityCommand = false;
			this.layoutEditorControl.Size = new System.Drawing.Size(799, 391);
			this.layoutEditorControl.TabIndex = 0;
			this.layoutEditorControl.Title = null;
			this.layoutEditorControl.TreeVisible = true;
			// 
			// selmerelToolbar
			// 
			this.selmerelToolbar.BackColor = System.Drawing.SystemColors.Window;
			this.selmerelToolbar.Dock = System.Windows.Forms.DockStyle.Top;
			this.selmerelToolbar.Location = new System.Drawing.Point(0, 22);
			this.selmerelToolbar.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.selmerelToolbar.Name = "selmerelToolbar";
			this.selmerelToolbar.Size = new System.Drawing.Size(799, 23);
			this.selmerelToolbar.TabIndex = 1;
			this.selmerelToolbar.Text = "selmerelToolbar1";
			// 
			// ExportLayoutEditor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(799, 575);
			this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
			this.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
			this.Name = "ExportLayoutEditor";
			this.ShowCancel = true;
			this.helpProvider.SetShowHelp(this, true);
			this.panelBody.ResumeLayout(false);
			this.panelTop.ResumeLayout(false);
			this.panelTop.PerformLayout();
			this.panelFilePath.ResumeLayout(false);
			this.panelFilePath.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.navigationPanel)).EndInit();
			this.navigationPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.Panel panelTop;
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.TextBox textBoxFieldName;
		private Selmerel.IDE.SelmerelNavigationBarPanel navigationPanel;
		private Selmerel.IDE.SelmerelToolbar selmerelToolbar;
		private Selmerel.BaseControls.IDE.LayoutEditorControl layoutEditorControl;
		private System.Windows.Forms.Panel panelFilePath;
		private System.Windows.Forms.Label labelFilePath;
		private Selmerel.WindowsControls.FilePathTextBoxAndButtonControl filePathTextBoxAndButtonControl;
	}
}
