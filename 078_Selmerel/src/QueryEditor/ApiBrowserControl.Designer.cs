namespace Selmerel.QueryEditor
{
    partial class ApiBrowserControl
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
            this.navigationBar1 = new Selmerel.IDE.SelmerelNavigationBar();
            this.Toolbar = new Selmerel.IDE.SelmerelToolbar();
            ((System.ComponentModel.ISupportInitialize)(this.navigationBar1)).BeginInit();
            this.Timer = new System.Windows.Forms.Timer();
            this.SuspendLayout();
            // 
            // navigationBar1
            // 
            this.navigationBar1.BackColor = System.Drawing.SystemColors.Window;
            this.navigationBar1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.navigationBar1.Location = new System.Drawing.Point(0, 23);
            this.navigationBar1.Name = "navigationBar1";
            this.navigationBar1.Size = new System.Drawing.Size(380, 474);
            this.navigationBar1.TabIndex = 0;
            this.navigationBar1.Text = "navigationBar1";
            // 
            // Toolbar
            // 
            this.Toolbar.BackColor = System.Drawing.SystemColors.Window;
            this.Toolbar.Dock = System.Windows.Forms.DockStyle.Top;
            this.Toolbar.Location = new System.Drawing.Point(0, 0);
            this.Toolbar.Name = "Toolbar";
            this.Toolbar.Size = new System.Drawing.Size(380, 23);
            this.Toolbar.TabIndex = 1;
            this.Toolbar.Text = "toolBar1";
            // 
            // Timer
            // 
            this.Timer.Interval = 1000;
            // 
            // ApiBrowserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.navigationBar1);
            this.Controls.Add(this.Toolbar);
            this.helpProvider.SetHelpKeyword(this, "Overview_of_the_Database_Browser.htm");
            this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.Name = "DbBrowserControl";
            this.helpProvider.SetShowHelp(this, true);
            this.Size = new System.Drawing.Size(380, 497);
            this.Controls.SetChildIndex(this.Toolbar, 0);
            this.Controls.SetChildIndex(this.navigationBar1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.navigationBar1)).EndInit();
            this.ResumeLayout(false);

        }


        #endregion

        private Selmerel.IDE.SelmerelNavigationBar navigationBar1;
        private System.Windows.Forms.Timer Timer;
    }
}
