using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;

namespace Selmerel.TransferControls
{
    partial class EntityListControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected SelmerelNavigationBarPanel navigationBarPanel1;
        private System.Windows.Forms.Panel panelFieldMapControl;
        private SelmerelToolbar selmerelToolbar1;
        private EntityListTree entityListTree1;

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
            this.navigationBarPanel1 = new Selmerel.IDE.SelmerelNavigationBarPanel();
            this.panelFieldMapControl = new System.Windows.Forms.Panel();
            this.selmerelToolbar1 = new Selmerel.IDE.SelmerelToolbar();
            this.entityListTree1 = new Selmerel.TransferControls.EntityListTree();
            ((System.ComponentModel.ISupportInitialize)(this.navigationBarPanel1)).BeginInit();
            this.navigationBarPanel1.SuspendLayout();
            this.panelFieldMapControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // navigationBarPanel1
            // 
            this.navigationBarPanel1.BackColor = System.Drawing.SystemColors.Window;
            this.navigationBarPanel1.Controls.Add(this.panelFieldMapControl);
            this.navigationBarPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.navigationBarPanel1.Location = new System.Drawing.Point(0, 0);
            this.navigationBarPanel1.Name = "navigationBarPanel1";
            this.navigationBarPanel1.Size = new System.Drawing.Size(342, 346);
            this.navigationBarPanel1.Style = QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanelStyle.OfficeXP;
            this.navigationBarPanel1.TabIndex = 31;
            this.navigationBarPanel1.Text = "Destination Entities";
            // 
            // panelFieldMapControl
            // 
            this.panelFieldMapControl.BackColor = System.Drawing.SystemColors.Window;
            this.panelFieldMapControl.Controls.Add(this.selmerelToolbar1);
            this.panelFieldMapControl.Controls.Add(this.entityListTree1);
            this.panelFieldMapControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelFieldMapControl.Location = new System.Drawing.Point(0, 18);
            this.panelFieldMapControl.Name = "panelFieldMapControl";
            this.panelFieldMapControl.Size = new System.Drawing.Size(342, 328);
            this.panelFieldMapControl.TabIndex = 7;
            // 
            // selmerelToolbar1
            // 
            this.selmerelToolbar1.BackColor = System.Drawing.SystemColors.Window;
            this.selmerelToolbar1.Dock = System.Windows.Forms.DockStyle.Top;
            this.selmerelToolbar1.Location = new System.Drawing.Point(0, 0);
            this.selmerelToolbar1.Name = "selmerelToolbar1";
            this.selmerelToolbar1.Size = new System.Drawing.Size(342, 23);
            this.selmerelToolbar1.TabIndex = 4;
            this.selmerelToolbar1.Text = "selmerelToolbar1";
            // 
            // entityListTree1
            // 
            this.entityListTree1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.entityListTree1.BackColor = System.Drawing.SystemColors.Window;
            this.entityListTree1.CheckBoxes = true;
            this.entityListTree1.HideSelection = false;
            this.entityListTree1.Indent = 5;
            this.entityListTree1.Location = new System.Drawing.Point(6, 32);
            this.entityListTree1.Margin = new System.Windows.Forms.Padding(6);
            this.entityListTree1.Name = "entityListTree1";
            this.entityListTree1.PathSeparator = ".";
            this.entityListTree1.ShowLines = false;
            this.entityListTree1.Size = new System.Drawing.Size(330, 290);
            this.entityListTree1.TabIndex = 3;
            // 
            // EntityListControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.navigationBarPanel1);
            this.Name = "EntityListControl";
            this.Size = new System.Drawing.Size(342, 346);
            ((System.ComponentModel.ISupportInitialize)(this.navigationBarPanel1)).EndInit();
            this.navigationBarPanel1.ResumeLayout(false);
            this.panelFieldMapControl.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
