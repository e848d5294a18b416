namespace Selmerel.TransferFlowUI
{
    partial class TestCaseRestControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab1 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab2 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab3 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab4 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab5 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            this.ultraTabPageControl1 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.openApiClientEditor1 = new Selmerel.TransferControls.OpenApiClientEditor();
            this.ultraTabPageControl2 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.wizardPageRestParameters1 = new Selmerel.Transfer.Wizards.WizardPageRestParameters();
            this.ultraTabPageControl5 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.wizardPageRestApiInputLayout1 = new Selmerel.Transfer.Wizards.WizardPageRestApiInputLayout();
            this.ultraTabPageControl3 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.wizardPageRestApiOutputLayout1 = new Selmerel.Transfer.Wizards.WizardPageRestApiOutputLayout();
            this.ultraTabPageControl4 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.testConfigControl1 = new Selmerel.TransferFlowUI.TestConfigControl();
            this.baseTabControl1 = new Selmerel.TransferControls.BaseTabControl();
            this.ultraTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            this.selmerelToolbar1 = new Selmerel.IDE.SelmerelToolbar();
            this.ultraTabPageControl1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.ultraTabPageControl2.SuspendLayout();
            this.ultraTabPageControl5.SuspendLayout();
            this.ultraTabPageControl3.SuspendLayout();
            this.ultraTabPageControl4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.baseTabControl1)).BeginInit();
            this.baseTabControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraTabPageControl1
            // 
            this.ultraTabPageControl1.Controls.Add(this.groupBox1);
            this.ultraTabPageControl1.Location = new System.Drawing.Point(1, 23);
            this.ultraTabPageControl1.Name = "ultraTabPageControl1";
            this.ultraTabPageControl1.Size = new System.Drawing.Size(896, 522);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.openApiClientEditor1);
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(890, 398);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Api";
            this.groupBox1.DragEnter += new System.Windows.Forms.DragEventHandler(this.groupBox1_DragEnter);
            // 
            // openApiClientEditor1
            // 
            this.openApiClientEditor1.AllowSkinning = true;
            this.openApiClientEditor1.ApplyControlFormatting = false;
            this.openApiClientEditor1.AutoScroll = true;
            this.openApiClientEditor1.DesignerContext = null;
            this.openApiClientEditor1.Location = new System.Drawing.Point(7, 20);
            this.openApiClientEditor1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.openApiClientEditor1.Name = "openApiClientEditor1";
            this.openApiClientEditor1.Size = new System.Drawing.Size(691, 209);
            this.openApiClientEditor1.TabIndex = 0;
            this.openApiClientEditor1.Title = null;
            // 
            // ultraTabPageControl2
            // 
            this.ultraTabPageControl2.Controls.Add(this.wizardPageRestParameters1);
            this.ultraTabPageControl2.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabPageControl2.Name = "ultraTabPageControl2";
            this.ultraTabPageControl2.Size = new System.Drawing.Size(896, 522);
            // 
            // wizardPageRestParameters1
            // 
            this.wizardPageRestParameters1.AllowSkinning = true;
            this.wizardPageRestParameters1.ApplyControlFormatting = false;
            this.wizardPageRestParameters1.AutoScroll = true;
            this.wizardPageRestParameters1.DesignerContext = null;
            this.wizardPageRestParameters1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizardPageRestParameters1.DocumentMetaObject = null;
            this.wizardPageRestParameters1.ItemData = null;
            this.wizardPageRestParameters1.Location = new System.Drawing.Point(0, 0);
            this.wizardPageRestParameters1.Name = "wizardPageRestParameters1";
            this.wizardPageRestParameters1.Size = new System.Drawing.Size(896, 522);
            this.wizardPageRestParameters1.TabIndex = 0;
            // 
            // ultraTabPageControl5
            // 
            this.ultraTabPageControl5.Controls.Add(this.wizardPageRestApiInputLayout1);
            this.ultraTabPageControl5.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabPageControl5.Name = "ultraTabPageControl5";
            this.ultraTabPageControl5.Size = new System.Drawing.Size(896, 522);
            // 
            // wizardPageRestApiInputLayout1
            // 
            this.wizardPageRestApiInputLayout1.AllowSkinning = true;
            this.wizardPageRestApiInputLayout1.ApplyControlFormatting = false;
            this.wizardPageRestApiInputLayout1.AutoScroll = true;
            this.wizardPageRestApiInputLayout1.DesignerContext = null;
            this.wizardPageRestApiInputLayout1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizardPageRestApiInputLayout1.DocumentMetaObject = null;
            this.wizardPageRestApiInputLayout1.ItemData = null;
            this.wizardPageRestApiInputLayout1.Location = new System.Drawing.Point(0, 0);
            this.wizardPageRestApiInputLayout1.Name = "wizardPageRestApiInputLayout1";
            this.wizardPageRestApiInputLayout1.Padding = new System.Windows.Forms.Padding(5);
            this.wizardPageRestApiInputLayout1.Size = new System.Drawing.Size(896, 522);
            this.wizardPageRestApiInputLayout1.TabIndex = 0;
            // 
            // ultraTabPageControl3
            // 
            this.ultraTabPageControl3.Controls.Add(this.wizardPageRestApiOutputLayout1);
            this.ultraTabPageControl3.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabPageControl3.Name = "ultraTabPageControl3";
            this.ultraTabPageControl3.Size = new System.Drawing.Size(896, 522);
            // 
            // wizardPageRestApiOutputLayout1
            // 
            this.wizardPageRestApiOutputLayout1.AllowSkinning = true;
            this.wizardPageRestApiOutputLayout1.ApplyControlFormatting = false;
            this.wizardPageRestApiOutputLayout1.AutoScroll = true;
            this.wizardPageRestApiOutputLayout1.DesignerContext = null;
            this.wizardPageRestApiOutputLayout1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizardPageRestApiOutputLayout1.DocumentMetaObject = null;
            this.wizardPageRestApiOutputLayout1.ItemData = null;
            this.wizardPageRestApiOutputLayout1.Location = new System.Drawing.Point(0, 0);
            this.wizardPageRestApiOutputLayout1.Name = "wizardPageRestApiOutputLayout1";
            this.wizardPageRestApiOutputLayout1.Padding = new System.Windows.Forms.Padding(5);
            this.wizardPageRestApiOutputLayout1.Size = new System.Drawing.Size(896, 522);
            this.wizardPageRestApiOutputLayout1.TabIndex = 0;
            // 
            // ultraTabPageControl4
            // 
            this.ultraTabPageControl4.Controls.Add(this.testConfigControl1);
            this.ultraTabPageControl4.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabPageControl4.Name = "ultraTabPageControl4";
            this.ultraTabPageControl4.Size = new System.Drawing.Size(896, 522);
            // 
            // testConfigControl1
            // 
            this.testConfigControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.testConfigControl1.ItemData = null;
            this.testConfigControl1.Location = new System.Drawing.Point(0, 0);
            this.testConfigControl1.Name = "testConfigControl1";
            this.testConfigControl1.Size = new System.Drawing.Size(896, 522);
            this.testConfigControl1.TabIndex = 0;
            // 
            // baseTabControl1
            // 
            this.baseTabControl1.Controls.Add(this.ultraTabSharedControlsPage1);
            this.baseTabControl1.Controls.Add(this.ultraTabPageControl1);
            this.baseTabControl1.Controls.Add(this.ultraTabPageControl2);
            this.baseTabControl1.Controls.Add(this.ultraTabPageControl3);
            this.baseTabControl1.Controls.Add(this.ultraTabPageControl4);
            this.baseTabControl1.Controls.Add(this.ultraTabPageControl5);
            this.baseTabControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.baseTabControl1.Location = new System.Drawing.Point(0, 29);
            this.baseTabControl1.Name = "baseTabControl1";
            this.baseTabControl1.SharedControlsPage = this.ultraTabSharedControlsPage1;
            this.baseTabControl1.Size = new System.Drawing.Size(900, 548);
            this.baseTabControl1.TabIndex = 1;
            ultraTab1.TabPage = this.ultraTabPageControl1;
            ultraTab1.Text = "Api Configuration";
            ultraTab2.TabPage = this.ultraTabPageControl2;
            ultraTab2.Text = "Parameters";
            ultraTab3.TabPage = this.ultraTabPageControl5;
            ultraTab3.Text = "Input Layout";
            ultraTab4.TabPage = this.ultraTabPageControl3;
            ultraTab4.Text = "Output Layout";
            ultraTab5.TabPage = this.ultraTabPageControl4;
            ultraTab5.Text = "Test Config";
            this.baseTabControl1.Tabs.AddRange(new Infragistics.Win.UltraWinTabControl.UltraTab[] {
            ultraTab1,
            ultraTab2,
            ultraTab3,
            ultraTab4,
            ultraTab5});
            this.baseTabControl1.ActiveTabChanged += new Infragistics.Win.UltraWinTabControl.ActiveTabChangedEventHandler(this.baseTabControl1_ActiveTabChanged);
            // 
            // ultraTabSharedControlsPage1
            // 
            this.ultraTabSharedControlsPage1.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
            this.ultraTabSharedControlsPage1.Size = new System.Drawing.Size(896, 522);
            // 
            // selmerelToolbar1
            // 
            this.selmerelToolbar1.Dock = System.Windows.Forms.DockStyle.Top;
            this.selmerelToolbar1.Location = new System.Drawing.Point(0, 0);
            this.selmerelToolbar1.Name = "selmerelToolbar1";
            this.selmerelToolbar1.Size = new System.Drawing.Size(900, 23);
            this.selmerelToolbar1.TabIndex = 1;
            this.selmerelToolbar1.Text = "selmerelToolbar1";
            // 
            // TestCaseRestControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.selmerelToolbar1);
            this.Controls.Add(this.baseTabControl1);
            this.Name = "TestCaseRestControl";
            this.Size = new System.Drawing.Size(900, 577);
            this.ultraTabPageControl1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.ultraTabPageControl2.ResumeLayout(false);
            this.ultraTabPageControl5.ResumeLayout(false);
            this.ultraTabPageControl3.ResumeLayout(false);
            this.ultraTabPageControl4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.baseTabControl1)).EndInit();
            this.baseTabControl1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        private Selmerel.TransferControls.OpenApiClientEditor openApiClientEditor1;
        private Selmerel.TransferControls.BaseTabControl baseTabControl1;
        private Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage ultraTabSharedControlsPage1;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl1;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl2;
        private System.Windows.Forms.GroupBox groupBox1;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl3;
        private Selmerel.Transfer.Wizards.WizardPageRestParameters wizardPageRestParameters1;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl4;
        private TestConfigControl testConfigControl1;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl5;
        private Selmerel.Transfer.Wizards.WizardPageRestApiInputLayout wizardPageRestApiInputLayout1;
        private Selmerel.Transfer.Wizards.WizardPageRestApiOutputLayout wizardPageRestApiOutputLayout1;
        private IDE.SelmerelToolbar selmerelToolbar1;
    }
}
