namespace Selmerel.IDE
{
    partial class DockableWindowWrapper
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private QuaneniaSoftware.UIStudio.Dock.DockManager dockManager1;
        private QuaneniaSoftware.UIStudio.Dock.AutoHideContainer autoHideContainer3;
        private QuaneniaSoftware.UIStudio.Dock.AutoHideTabStripPanel autoHideTabStripPanel3;
        private QuaneniaSoftware.UIStudio.Dock.AutoHideContainer autoHideContainer4;
        private QuaneniaSoftware.UIStudio.Dock.AutoHideTabStripPanel autoHideTabStripPanel4;
        private QuaneniaSoftware.UIStudio.Dock.AutoHideTabStripPanel autoHideTabStripPanel2;
        private QuaneniaSoftware.UIStudio.Dock.AutoHideTabStripPanel autoHideTabStripPanel1;
        private QuaneniaSoftware.UIStudio.Dock.AutoHideContainer autoHideContainer1;
        private QuaneniaSoftware.UIStudio.Dock.AutoHideContainer autoHideContainer2;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            dockManager1 = new QuaneniaSoftware.UIStudio.Dock.DockManager(components);
            autoHideTabStripPanel1 = new QuaneniaSoftware.UIStudio.Dock.AutoHideTabStripPanel();
            autoHideContainer1 = new QuaneniaSoftware.UIStudio.Dock.AutoHideContainer();
            autoHideTabStripPanel2 = new QuaneniaSoftware.UIStudio.Dock.AutoHideTabStripPanel();
            autoHideContainer2 = new QuaneniaSoftware.UIStudio.Dock.AutoHideContainer();
            autoHideTabStripPanel3 = new QuaneniaSoftware.UIStudio.Dock.AutoHideTabStripPanel();
            autoHideContainer3 = new QuaneniaSoftware.UIStudio.Dock.AutoHideContainer();
            autoHideTabStripPanel4 = new QuaneniaSoftware.UIStudio.Dock.AutoHideTabStripPanel();
            autoHideContainer4 = new QuaneniaSoftware.UIStudio.Dock.AutoHideContainer();
            ((System.ComponentModel.ISupportInitialize)dockManager1).BeginInit();
            SuspendLayout();
            // 
            // dockManager1
            // 
            dockManager1.DocumentMdiStyle = QuaneniaSoftware.UIStudio.Dock.DocumentMdiStyle.TabbedMdi;
            dockManager1.HostContainerControl = (System.Windows.Forms.ContainerControl)(this);
            dockManager1.DockRenderer = new ColorSchemeFactory().GetColorModeDockRenderer();
            dockManager1.TabbedMdiContainerTabStripRenderer = new ColorSchemeFactory().GetColorModeToolWindowTabStripRenderer();
            dockManager1.ToolWindowContainerTabStripRenderer = new ColorSchemeFactory().GetColorModeToolWindowTabStripRenderer();
            autoHideTabStripPanel1.AllowDrop = true;
            autoHideTabStripPanel1.Dock = System.Windows.Forms.DockStyle.Left;
            autoHideTabStripPanel1.DockManager = dockManager1;
            autoHideTabStripPanel1.Location = new System.Drawing.Point(0, 0);
            autoHideTabStripPanel1.Name = "autoHideTabStripPanel1";
            autoHideTabStripPanel1.Size = new System.Drawing.Size(6, 398);
            autoHideTabStripPanel1.TabIndex = 0;
            // 
            // autoHideContainer1
            // 
            autoHideContainer1.AutoHideTabStripPanel = autoHideTabStripPanel1;
            autoHideContainer1.DockManager = dockManager1;
            autoHideContainer1.Location = new System.Drawing.Point(6, 0);
            autoHideContainer1.Name = "autoHideContainer1";
            autoHideContainer1.Size = new System.Drawing.Size(0, 398);
            autoHideContainer1.TabIndex = 1;
            // 
            // autoHideTabStripPanel2
            // 
            autoHideTabStripPanel2.AllowDrop = true;
            autoHideTabStripPanel2.Dock = System.Windows.Forms.DockStyle.Top;
            autoHideTabStripPanel2.DockManager = dockManager1;
            autoHideTabStripPanel2.Location = new System.Drawing.Point(6, 0);
            autoHideTabStripPanel2.Name = "autoHideTabStripPanel2";
            autoHideTabStripPanel2.Size = new System.Drawing.Size(598, 6);
            autoHideTabStripPanel2.TabIndex = 2;
            // 
            // autoHideContainer2
            // 
            autoHideContainer2.AutoHideTabStripPanel = autoHideTabStripPanel2;
            autoHideContainer2.DockManager = dockManager1;
            autoHideContainer2.Location = new System.Drawing.Point(6, 6);
            autoHideContainer2.Name = "autoHideContainer2";
            autoHideContainer2.Size = new System.Drawing.Size(598, 0);
            autoHideContainer2.TabIndex = 3;
            // 
            // autoHideTabStripPanel3
            // 
            autoHideTabStripPanel3.AllowDrop = true;
            autoHideTabStripPanel3.Dock = System.Windows.Forms.DockStyle.Right;
            autoHideTabStripPanel3.DockManager = dockManager1;
            autoHideTabStripPanel3.Location = new System.Drawing.Point(604, 0);
            autoHideTabStripPanel3.Name = "autoHideTabStripPanel3";
            autoHideTabStripPanel3.Size = new System.Drawing.Size(6, 398);
            autoHideTabStripPanel3.TabIndex = 4;
            // 
            // autoHideContainer3
            // 
            autoHideContainer3.AutoHideTabStripPanel = autoHideTabStripPanel3;
            autoHideContainer3.DockManager = dockManager1;
            autoHideContainer3.Location = new System.Drawing.Point(604, 0);
            autoHideContainer3.Name = "autoHideContainer3";
            autoHideContainer3.Size = new System.Drawing.Size(0, 398);
            autoHideContainer3.TabIndex = 5;
            // 
            // autoHideTabStripPanel4
            // 
            autoHideTabStripPanel4.AllowDrop = true;
            autoHideTabStripPanel4.Dock = System.Windows.Forms.DockStyle.Bottom;
            autoHideTabStripPanel4.DockManager = dockManager1;
            autoHideTabStripPanel4.Location = new System.Drawing.Point(6, 392);
            autoHideTabStripPanel4.Name = "autoHideTabStripPanel4";
            autoHideTabStripPanel4.Size = new System.Drawing.Size(598, 6);
            autoHideTabStripPanel4.TabIndex = 6;
            // 
            // autoHideContainer4
            // 
            autoHideContainer4.AutoHideTabStripPanel = autoHideTabStripPanel4;
            autoHideContainer4.DockManager = dockManager1;
            autoHideContainer4.Location = new System.Drawing.Point(6, 392);
            autoHideContainer4.Name = "autoHideContainer4";
            autoHideContainer4.Size = new System.Drawing.Size(598, 0);
            autoHideContainer4.TabIndex = 7;
            // 
            // DockableWindowWrapper
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(autoHideContainer3);
            Controls.Add(autoHideContainer4);
            Controls.Add(autoHideTabStripPanel2);
            Controls.Add(autoHideTabStripPanel4);
            Controls.Add(autoHideTabStripPanel3);
            Controls.Add(autoHideTabStripPanel1);
            Controls.Add(autoHideContainer1);
            Controls.Add(autoHideContainer2);
            Name = "DockableWindowWrapper";
            Size = new System.Drawing.Size(610, 398);
            ((System.ComponentModel.ISupportInitialize)dockManager1).EndInit();
            ResumeLayout(false);
        }

        public QuaneniaSoftware.UIStudio.Dock.DockManager DockManager
        {
            get { return dockManager1;}
        }

        #endregion
    }
}
