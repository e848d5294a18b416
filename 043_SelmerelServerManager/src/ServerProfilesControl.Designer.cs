namespace Selmerel.ServerManager
{
    partial class ServerProfilesControl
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
            this.splitter1 = new System.Windows.Forms.Splitter();
            this. groupBox = new System.Windows.Forms.GroupBox();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.listBox = new System.Windows.Forms.ListBox();
            this.selmerelToolbar = new Selmerel.IDE.SelmerelToolbar();
            this.serverProfileEditor = new Selmerel.ServerManager.ServerProfileEditor();
            this.publishingServerProfileEditor = new Selmerel.ServerManager.Controls.PublishingServerProfileEditor();
            ((System.ComponentModel.ISupportInitialize)(this.navigationBarPanel)).BeginInit();
            this.navigationBarPanel.SuspendLayout();
            this.groupBox.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.SuspendLayout();
            // 
            // navigationBarPanel
            // 
            this.navigationBarPanel.BackColor = System.Drawing.SystemColors.Window;
            this.navigationBarPanel.Controls.Add(this.splitter1);
            this.navigationBarPanel.Controls.Add(this. groupBox);
            this.navigationBarPanel.Controls.Add(this.listBox);
            this.navigationBarPanel.Controls.Add(this.selmerelToolbar);
            this.navigationBarPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.navigationBarPanel.Location = new System.Drawing.Point(0, 0);
            this.navigationBarPanel.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.navigationBarPanel.Name = "navigationBarPanel";
            this.navigationBarPanel.Size = new System.Drawing.Size(1177, 919);
            this.navigationBarPanel.TabIndex = 2;
            this.navigationBarPanel.Text = "Server Profiles";
            // 
            // splitter1
            // 
            this.splitter1.BackColor = System.Drawing.SystemColors.Window;
            this.splitter1.Location = new System.Drawing.Point(201, 31);
            this.splitter1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(4, 887);
            this.splitter1.TabIndex = 4;
            this.splitter1.TabStop = false;
            // 
            // groupBox
            // 
            this.groupBox.BackColor = System.Drawing.SystemColors.Window;
            this.groupBox.Controls.Add(this.tabControl1);
            this.groupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox.Location = new System.Drawing.Point(201, 31);
            this.groupBox.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.groupBox.Name = "groupBox";
            this.groupBox.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.groupBox.Size = new System.Drawing.Size(975, 887);
            this.groupBox.TabIndex = 3;
            this.groupBox.TabStop = false;
            this.groupBox.Text = "No Server Profile selected ";
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(4, 19);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(967, 864);
            this.tabControl1.TabIndex = 1;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.serverProfileEditor);
            this.tabPage1.Location = new System.Drawing.Point(4, 25);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(959, 835);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Profile Settings";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.publishingServerProfileEditor);
            this.tabPage2.Location = new System.Drawing.Point(4, 25);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(763, 835);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Publishing Settings";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // listBox
            // 
            this.listBox.BackColor = System.Drawing.SystemColors.Window;
            this.listBox.Dock = System.Windows.Forms.DockStyle.Left;
            this.listBox.FormattingEnabled = true;
            this.listBox.ItemHeight = 16;
            this.listBox.Items.AddRange(new object[] {
            "Please click on the Add button to create a new Server Profile"});
            this.listBox.Location = new System.Drawing.Point(1, 31);
            this.listBox.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.listBox.MaximumSize = new System.Drawing.Size(180, 887);
            this.listBox.Name = "listBox";
            this.listBox.Size = new System.Drawing.Size(180, 887);
            this.listBox.TabIndex = 2;
            // 
            // selmerelToolbar
            // 
            this.selmerelToolbar.BackColor = System.Drawing.SystemColors.Window;
            this.selmerelToolbar.Dock = System.Windows.Forms.DockStyle.Top;
            this.selmerelToolbar.Location = new System.Drawing.Point(1, 1);
            this.selmerelToolbar.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.selmerelToolbar.Name = "selmerelToolbar";
            this.selmerelToolbar.Size = new System.Drawing.Size(1175, 30);
            this.selmerelToolbar.TabIndex = 1;
            this.selmerelToolbar.Text = "selmerelToolbar";
            // 
            // serverProfileEditor
            // 
            this.serverProfileEditor.AllowSkinning = true;
            this.serverProfileEditor.ApplyControlFormatting = false;
            this.serverProfileEditor.AutoScroll = true;
            this.serverProfileEditor.BackColor = System.Drawing.Color.White;
            this.serverProfileEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.serverProfileEditor.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.serverProfileEditor.Location = new System.Drawing.Point(3, 3);
            this.serverProfileEditor.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
            this.serverProfileEditor.Name = "serverProfileEditor";
            this.serverProfileEditor.Size = new System.Drawing.Size(953, 829);
            this.serverProfileEditor.TabIndex = 0;
            // 
            // publishingServerProfileEditor
            // 
            this.publishingServerProfileEditor.AllowSkinning = true;
            this.publishingServerProfileEditor.ApplyControlFormatting = false;
            this.publishingServerProfileEditor.AutoScroll = true;
            this.publishingServerProfileEditor.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.publishingServerProfileEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.publishingServerProfileEditor.Location = new System.Drawing.Point(3, 3);
            this.publishingServerProfileEditor.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.publishingServerProfileEditor.Name = "publishingServerProfileEditor1";
            this.publishingServerProfileEditor.Size = new System.Drawing.Size(757, 829);
            this.publishingServerProfileEditor.TabIndex = 0;
            // 
            // ServerProfilesControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.navigationBarPanel);
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "ServerProfilesControl";
            this.Size = new System.Drawing.Size(1177, 919);
            ((System.ComponentModel.ISupportInitialize)(this.navigationBarPanel)).EndInit();
            this.navigationBarPanel.ResumeLayout(false);
            this.groupBox.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        private Selmerel.IDE.SelmerelNavigationBarPanel navigationBarPanel;
        private Selmerel.IDE.SelmerelToolbar selmerelToolbar;
        private System.Windows.Forms.GroupBox groupBox;
        private ServerProfileEditor serverProfileEditor;
        private System.Windows.Forms.ListBox listBox;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private Controls.PublishingServerProfileEditor publishingServerProfileEditor;
    }
}
