namespace Selmerel.TransferControls
{
    partial class MappingFieldEditMapControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        public Selmerel.IDE.SelmerelToolbar selmerelToolbar1;
        protected Selmerel.IDE.SelmerelNavigationBarPanel navigationBarPanel1;
        private System.Windows.Forms.Panel panelFieldMapControl;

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
            ((System.ComponentModel.ISupportInitialize)(this.navigationBarPanel1)).BeginInit();
            this.navigationBarPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // navigationBarPanel1
            // 
            this.navigationBarPanel1.BackColor = System.Drawing.SystemColors.Window;
            this.navigationBarPanel1.Controls.Add(this.panelFieldMapControl);
            this.navigationBarPanel1.Controls.Add(this.selmerelToolbar1);
            this.navigationBarPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.navigationBarPanel1.Location = new System.Drawing.Point(0, 0);
            this.navigationBarPanel1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.navigationBarPanel1.Name = "navigationBarPanel1";
            this.navigationBarPanel1.Renderer = new QuaneniaSoftware.UIStudio.NavigationBar.MetroLightNavigationBarRenderer();
            this.navigationBarPanel1.Size = new System.Drawing.Size(723, 422);
            this.navigationBarPanel1.Style = QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanelStyle.OutlookProfessional2007;
            this.navigationBarPanel1.TabIndex = 3;
            this.navigationBarPanel1.Text = "Edit Map";
            // 
            // panelFieldMapControl
            // 
            this.panelFieldMapControl.BackColor = System.Drawing.SystemColors.Window;
            this.panelFieldMapControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelFieldMapControl.Location = new System.Drawing.Point(0, 48);
            this.panelFieldMapControl.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.panelFieldMapControl.Name = "panelFieldMapControl";
            this.panelFieldMapControl.Size = new System.Drawing.Size(723, 374);
            this.panelFieldMapControl.TabIndex = 7;
            // 
            // selmerelToolbar1
            // 
            this.selmerelToolbar1.BackColor = System.Drawing.SystemColors.Window;
            this.selmerelToolbar1.Cursor = System.Windows.Forms.Cursors.Default;
            this.selmerelToolbar1.Dock = System.Windows.Forms.DockStyle.Top;
            this.selmerelToolbar1.Location = new System.Drawing.Point(0, 25);
            this.selmerelToolbar1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.selmerelToolbar1.Name = "selmerelToolbar1";
            this.selmerelToolbar1.Renderer = new Selmerel.IDE.NewMetroLightBarRenderer();
            this.selmerelToolbar1.Size = new System.Drawing.Size(723, 23);
            this.selmerelToolbar1.TabIndex = 0;
            this.selmerelToolbar1.Text = "toolBar1";
            // 
            // MappingFieldEditMapControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.navigationBarPanel1);
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "MappingFieldEditMapControl";
            this.Size = new System.Drawing.Size(723, 422);
            ((System.ComponentModel.ISupportInitialize)(this.navigationBarPanel1)).EndInit();
            this.navigationBarPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
