namespace Selmerel.TransferControls
{
	partial class CalculatedFieldEditor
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
			this.navigationPanel = new Selmerel.IDE.SelmerelNavigationBarPanel();
			this.enumComboBoxDataType = new Selmerel.WindowsControls.EnumComboBox();
			this.label14 = new System.Windows.Forms.Label();
			this.labelName = new System.Windows.Forms.Label();
			this.textBoxFieldName = new System.Windows.Forms.TextBox();
			this.userControlExpressionBuilder = new Selmerel.WindowsControls.UserControlExpressionBuilder();
			this.panelBotom.SuspendLayout();
			this.panelBody.SuspendLayout();
			this.panelTop.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.navigationPanel)).BeginInit();
			this.navigationPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// bitmapButtonOK
			// 
			this.bitmapButtonOK.Location = new System.Drawing.Point(459, 0);
			// 
			// bitmapButtonCancel
			// 
			this.bitmapButtonCancel.Location = new System.Drawing.Point(529, 0);
			// 
			// panelBotom
			// 
			this.panelBotom.Location = new System.Drawing.Point(0, 444);
			this.panelBotom.Size = new System.Drawing.Size(599, 23);
			// 
			// panelBody
			// 
			this.panelBody.Controls.Add(this.navigationPanel);
			this.panelBody.Controls.Add(this.panelTop);
			this.panelBody.Size = new System.Drawing.Size(599, 444);
			// 
			// panelTop
			// 
			this.panelTop.BackColor = System.Drawing.SystemColors.Window;
			this.panelTop.Controls.Add(this.enumComboBoxDataType);
			this.panelTop.Controls.Add(this.label14);
			this.panelTop.Controls.Add(this.labelName);
			this.panelTop.Controls.Add(this.textBoxFieldName);
			this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelTop.Location = new System.Drawing.Point(0, 0);
			this.panelTop.Name = "panelTop";
			this.panelTop.Size = new System.Drawing.Size(599, 70);
			this.panelTop.TabIndex = 33;
			// 
			// navigationPanel
			// 
			this.navigationPanel.BackColor = System.Drawing.SystemColors.Window;
			this.navigationPanel.Controls.Add(this.userControlExpressionBuilder);
			this.navigationPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.navigationPanel.Location = new System.Drawing.Point(0, 70);
			this.navigationPanel.Name = "navigationPanel";
			this.navigationPanel.Size = new System.Drawing.Size(599, 374);
			this.navigationPanel.Style = (QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanelStyle)2;
			this.navigationPanel.TabIndex = 14;
			this.navigationPanel.Text = "Formula for the calculated field";
			// 
			// enumComboBoxDataType
			// 
			this.enumComboBoxDataType.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.enumComboBoxDataType.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.enumComboBoxDataType.BackColor = System.Drawing.SystemColors.Window;
			this.enumComboBoxDataType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.enumComboBoxDataType.FormattingEnabled = true;
			this.enumComboBoxDataType.Location = new System.Drawing.Point(96, 37);
			this.enumComboBoxDataType.Name = "enumComboBoxDataType";
			this.enumComboBoxDataType.Size = new System.Drawing.Size(185, 21);
			this.enumComboBoxDataType.TabIndex = 13;
			this.enumComboBoxDataType.SelectedIndexChanged += new System.EventHandler(this.enumComboBoxDataType_SelectedIndexChanged);
			// 
			// label14
			// 
			this.label14.AutoSize = true;
			this.label14.BackColor = System.Drawing.SystemColors.Window;
			this.label14.Location = new System.Drawing.Point(12, 41);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(60, 13);
			this.label14.TabIndex = 2;
			this.label14.Text = "Data Type:";
			// 
			// labelName
			// 
			this.labelName.AutoSize = true;
			this.labelName.BackColor = System.Drawing.SystemColors.Window;
			this.labelName.Location = new System.Drawing.Point(13, 13);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size(38, 13);
			this.labelName.TabIndex = 0;
			this.labelName.Text = "Name:";
			// 
			// textBoxFieldName
			// 
			this.textBoxFieldName.BackColor = System.Drawing.SystemColors.Window;
			this.textBoxFieldName.Location = new System.Drawing.Point(96, 10);
			this.textBoxFieldName.Name = "textBoxFieldName";
			this.textBoxFieldName.Size = new System.Drawing.Size(423, 20);
			this.textBoxFieldName.TabIndex = 1;
			this.textBoxFieldName.TextChanged += new System.EventHandler(this.textBoxFieldName_TextChanged);
			// 
			// userControlExpressionBuilder
			// 
			this.userControlExpressionBuilder.AllowSkinning = true;
			this.userControlExpressionBuilder.BackColor = System.Drawing.SystemColors.Window;
			this.userControlExpressionBuilder.CompileError = "";
			this.userControlExpressionBuilder.CompileStatus = Selmerel.WindowsControls.CompileStatus.None;
			this.userControlExpressionBuilder.Dock = System.Windows.Forms.DockStyle.Fill;
			this.userControlExpressionBuilder.Expression = "";
			this.userControlExpressionBuilder.IncludeAggregateFunctions = false;
			this.userControlExpressionBuilder.Interpreter = null;
			this.userControlExpressionBuilder.Location = new System.Drawing.Point(0, 18);
			this.userControlExpressionBuilder.Name = "userControlExpressionBuilder";
			this.userControlExpressionBuilder.ReturnType = null;
			this.userControlExpressionBuilder.ShowRuntimeError = true;
			this.userControlExpressionBuilder.Size = new System.Drawing.Size(599, 356);
			this.userControlExpressionBuilder.TabIndex = 0;
			// 
			// CalculatedFieldEditor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(599, 467);
			this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
			this.Name = "CalculatedFieldEditor";
			this.helpProvider.SetShowHelp(this, true);
			this.panelBotom.ResumeLayout(false);
			this.panelBody.ResumeLayout(false);
			this.panelTop.ResumeLayout(false);
			this.panelTop.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.navigationPanel)).EndInit();
			this.navigationPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.Panel panelTop;
		private Selmerel.WindowsControls.EnumComboBox enumComboBoxDataType;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.TextBox textBoxFieldName;
		private Selmerel.IDE.SelmerelNavigationBarPanel navigationPanel;
		private Selmerel.WindowsControls.UserControlExpressionBuilder userControlExpressionBuilder;
	}
}
