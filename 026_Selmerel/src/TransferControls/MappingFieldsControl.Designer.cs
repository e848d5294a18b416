namespace Selmerel.TransferControls
{
    partial class MappingFieldsControl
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
            this.navigationBarPanel = new Selmerel.IDE.SelmerelNavigationBarPanel();
            this.panelMapping = new System.Windows.Forms.Panel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.ToolBar = new Selmerel.IDE.SelmerelToolbar();
            this.mappingFieldsGridControl1 = new Selmerel.TransferControls.MappingFieldsGridControl();
            this.mappingFieldEditMapControl1 = new Selmerel.TransferControls.MappingFieldEditMapControl();
            ((System.ComponentModel.ISupportInitialize)(this.navigationBarPanel)).BeginInit();
            this.navigationBarPanel.SuspendLayout();
            this.panelMapping.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // navigationBarPanel
            // 
            this.navigationBarPanel.BackColor = System.Drawing.SystemColors.Window;
            this.navigationBarPanel.Controls.Add(this.panelMapping);
            this.navigationBarPanel.Controls.Add(this.ToolBar);
            this.navigationBarPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.navigationBarPanel.Location = new System.Drawing.Point(0, 0);
            this.navigationBarPanel.Margin = new System.Windows.Forms.Padding(0);
            this.navigationBarPanel.Name = "navigationBarPanel";
            this.navigationBarPanel.Size = new System.Drawing.Size(560, 428);
            this.navigationBarPanel.Style = QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanelStyle.Outlook2007;
            this.navigationBarPanel.TabIndex = 3;
            this.navigationBarPanel.Text = "Data Field Mapping for Destination Entities";
            // 
            // panelMapping
            // 
            this.panelMapping.BackColor = System.Drawing.SystemColors.Window;
            this.panelMapping.Controls.Add(this.splitContainer1);
            this.panelMapping.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelMapping.Location = new System.Drawing.Point(1, 49);
            this.panelMapping.Name = "panelMapping";
            this.panelMapping.Size = new System.Drawing.Size(558, 378);
            this.panelMapping.TabIndex = 3;
            // 
            // splitContainer1
            // 
            this.splitContainer1.BackColor = System.Drawing.SystemColors.Window;
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.BackColor = System.Drawing.SystemColors.Window;
            this.splitContainer1.Panel1.Controls.Add(this.mappingFieldsGridControl1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.BackColor = System.Drawing.SystemColors.Window;
            this.splitContainer1.Panel2.Controls.Add(this.mappingFieldEditMapControl1);
            this.splitContainer1.Size = new System.Drawing.Size(558, 378);
            this.splitContainer1.SplitterDistance = 216;
            this.splitContainer1.TabIndex = 0;
            // 
            // ToolBar
            // 
            this.ToolBar.BackColor = System.Drawing.SystemColors.Window;
            this.ToolBar.Cursor = System.Windows.Forms.Cursors.Default;
            this.ToolBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.ToolBar.Location = new System.Drawing.Point(1, 26);
            this.ToolBar.Name = "ToolBar";
            this.ToolBar.Size = new System.Drawing.Size(558, 23);
            this.ToolBar.TabIndex = 0;
            this.ToolBar.Text = "toolBar1";
            // 
            // mappingFieldsGridControl1
            // 
            this.mappingFieldsGridControl1.AllowSkinning = true;
            this.mappingFieldsGridControl1.BackColor = System.Drawing.SystemColors.Window;
            this.mappingFieldsGridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mappingFieldsGridControl1.Entity = null;
            this.mappingFieldsGridControl1.EntitySelected = "";
            this.mappingFieldsGridControl1.FieldsData = null;
            this.mappingFieldsGridControl1.Location = new System.Drawing.Point(0, 0);
            this.mappingFieldsGridControl1.Map = null;
            this.mappingFieldsGridControl1.Name = "mappingFieldsGridControl1";
            this.mappingFieldsGridControl1.Size = new System.Drawing.Size(556, 214);
            this.mappingFieldsGridControl1.TabIndex = 0;
            // 
            // mappingFieldEditMapControl1
            // 
            this.mappingFieldEditMapControl1.AllowSkinning = true;
            this.mappingFieldEditMapControl1.BackColor = System.Drawing.SystemColors.Window;
            this.mappingFieldEditMapControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mappingFieldEditMapControl1.Entity = null;
            this.mappingFieldEditMapControl1.FieldsData = null;
            this.mappingFieldEditMapControl1.Location = new System.Drawing.Point(0, 0);
            this.mappingFieldEditMapControl1.Map = null;
            this.mappingFieldEditMapControl1.MapType = Selmerel.Transfer.DataModelMapType.None;
            this.mappingFieldEditMapControl1.Name = "mappingFieldEditMapControl1";
            this.mappingFieldEditMapControl1.Size = new System.Drawing.Size(556, 156);
            this.mappingFieldEditMapControl1.TabIndex = 0;
            // 
            // MappingFieldsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.navigationBarPanel);
            this.Name = "MappingFieldsControl";
            this.Size = new System.Drawing.Size(560, 428);
            ((System.ComponentModel.ISupportInitialize)(this.navigationBarPanel)).EndInit();
            this.navigationBarPanel.ResumeLayout(false);
            this.panelMapping.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        protected Selmerel.IDE.SelmerelNavigationBarPanel navigationBarPanel;
        public Selmerel.IDE.SelmerelToolbar ToolBar;
        private System.Windows.Forms.Panel panelMapping;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private MappingFieldsGridControl mappingFieldsGridControl1;
        private MappingFieldEditMapControl mappingFieldEditMapControl1;
    }
}
