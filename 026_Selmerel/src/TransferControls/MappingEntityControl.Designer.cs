namespace Selmerel.TransferControls
{
    partial class MappingEntityControl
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
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.dataModelEntityMapControl1 = new Selmerel.TransferControls.DataModelEntityMapControl();
            this.entityListControl1 = new Selmerel.TransferControls.EntityListMapControl();
            ((System.ComponentModel.ISupportInitialize)(this.navigationBarPanel)).BeginInit();
            this.navigationBarPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // navigationBarPanel
            // 
            this.navigationBarPanel.BackColor = System.Drawing.SystemColors.Window;
            this.navigationBarPanel.Controls.Add(this.splitContainer1);
            this.navigationBarPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.navigationBarPanel.Location = new System.Drawing.Point(0, 0);
            this.navigationBarPanel.Margin = new System.Windows.Forms.Padding(0);
            this.navigationBarPanel.Name = "navigationBarPanel";
            this.navigationBarPanel.Size = new System.Drawing.Size(632, 418);
            this.navigationBarPanel.Style = QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanelStyle.Outlook2007;
            this.navigationBarPanel.TabIndex = 27;
            this.navigationBarPanel.Text = "Destination Entity Mapping and Configuration";
            // 
            // splitContainer1
            // 
            this.splitContainer1.BackColor = System.Drawing.SystemColors.Window;
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(1, 26);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.BackColor = System.Drawing.SystemColors.Window;
            this.splitContainer1.Panel1.Controls.Add(this.entityListControl1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.BackColor = System.Drawing.SystemColors.Window;
            this.splitContainer1.Panel2.Controls.Add(this.dataModelEntityMapControl1);
            this.splitContainer1.Size = new System.Drawing.Size(630, 391);
            this.splitContainer1.SplitterDistance = 287;
            this.splitContainer1.TabIndex = 26;
            // 
            // dataModelEntityMapControl1
            // 
            this.dataModelEntityMapControl1.AllowSkinning = true;
            this.dataModelEntityMapControl1.BackColor = System.Drawing.SystemColors.Window;
            this.dataModelEntityMapControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataModelEntityMapControl1.Entity = null;
            this.dataModelEntityMapControl1.Location = new System.Drawing.Point(0, 0);
            this.dataModelEntityMapControl1.Map = null;
            this.dataModelEntityMapControl1.Name = "dataModelEntityMapControl1";
            this.dataModelEntityMapControl1.Size = new System.Drawing.Size(337, 389);
            this.dataModelEntityMapControl1.TabIndex = 0;
            // 
            // entityListControl1
            // 
            this.entityListControl1.AllowSkinning = true;
            this.entityListControl1.BackColor = System.Drawing.SystemColors.Window;
            this.entityListControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.entityListControl1.HeaderText = "Destination Entities";
            this.entityListControl1.Location = new System.Drawing.Point(0, 0);
            this.entityListControl1.Name = "entityListControl1";
            this.entityListControl1.Size = new System.Drawing.Size(285, 389);
            this.entityListControl1.TabIndex = 0;
            // 
            // MappingEntityControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.navigationBarPanel);
            this.Name = "MappingEntityControl";
            this.Size = new System.Drawing.Size(632, 418);
            ((System.ComponentModel.ISupportInitialize)(this.navigationBarPanel)).EndInit();
            this.navigationBarPanel.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.SplitContainer splitContainer1;
        private DataModelEntityMapControl dataModelEntityMapControl1;
        protected Selmerel.IDE.SelmerelNavigationBarPanel navigationBarPanel;
        private EntityListMapControl entityListControl1;
    }
}
