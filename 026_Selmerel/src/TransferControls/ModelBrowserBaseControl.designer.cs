namespace Selmerel.TransferControls
{
	partial class ModelBrowserBaseControl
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
			this.navigationBarPanelDataModelTree = new Selmerel.IDE.SelmerelNavigationBarPanel();
			this.toolbarDatamodelBrowser = new Selmerel.IDE.SelmerelToolbar();
			this.panelTree = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.searchTextBox = new Selmerel.WindowsControls.SearchTextBox();
            this.textboxTitle = new System.Windows.Forms.Label();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
            ((System.ComponentModel.ISupportInitialize)(this.navigationBarPanelDataModelTree)).BeginInit();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// navigationBarPanelDataModelTree
			// 
			this.navigationBarPanelDataModelTree.Location = new System.Drawing.Point(0, 0);
			this.navigationBarPanelDataModelTree.Name = "navigationBarPanelDataModelTree";
			this.navigationBarPanelDataModelTree.Size = new System.Drawing.Size(300, 200);
			this.navigationBarPanelDataModelTree.TabIndex = 0;
			// 
			// toolbarDatamodelBrowser
			// 
			this.toolbarDatamodelBrowser.BackColor = System.Drawing.SystemColors.Window;
			this.toolbarDatamodelBrowser.Dock = System.Windows.Forms.DockStyle.Top;
			this.toolbarDatamodelBrowser.Location = new System.Drawing.Point(0, 0);
			this.toolbarDatamodelBrowser.Name = "toolbarDatamodelBrowser";
			this.toolbarDatamodelBrowser.Size = new System.Drawing.Size(279, 23);
			this.toolbarDatamodelBrowser.TabIndex = 3;
			this.toolbarDatamodelBrowser.Text = "selmerelToolbar1";
            this.toolbarDatamodelBrowser.CommandClick += toolbarDatamodelBrowser_CommandClick;
            this.toolbarDatamodelBrowser.Click += toolbarDatamodelBrowser_Click;
            // 
            // panelTree
            // 
            this.panelTree.BackColor = System.Drawing.SystemColors.Window;
			this.panelTree.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelTree.Location = new System.Drawing.Point(0, 100);
			this.panelTree.Name = "panelTree";
			this.panelTree.Size = new System.Drawing.Size(279, 652);
			this.panelTree.TabIndex = 4;
			// 
			// panel1
			// 
			this.panel1.AutoSize = true;
			this.panel1.Controls.Add(this.searchTextBox);
			this.panel1.Controls.Add(this.textboxTitle);
			this.panel1.Controls.Add(this.progressBar1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 23);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(279, 70);
			this.panel1.TabIndex = 5;
			// 
			// searchTextBox
			// 
			this.searchTextBox.ActiveFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.searchTextBox.BackColor = System.Drawing.SystemColors.InactiveBorder;
			this.searchTextBox.MinimumSize = new System.Drawing.Size(279, 35);
			this.searchTextBox.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.searchTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.searchTextBox.ForeColor = System.Drawing.SystemColors.GrayText;
			this.searchTextBox.Location = new System.Drawing.Point(0, 14);
			this.searchTextBox.MinimumWaitAfterLastKeystroke = 500;
			this.searchTextBox.Name = "searchTextBox";
			this.searchTextBox.Size = new System.Drawing.Size(279, 20);
			this.searchTextBox.TabIndex = 7;
			this.searchTextBox.TimerInterval = 200;
            // 
            // textboxTitle
            // 
            this.textboxTitle.BackColor = System.Drawing.Color.Transparent;
            this.textboxTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.textboxTitle.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.textboxTitle.Location = new System.Drawing.Point(0, 0);
            this.textboxTitle.Name = "textboxTitle";
            this.textboxTitle.Size = new System.Drawing.Size(279, 14);
            this.textboxTitle.TabIndex = 8;
            this.textboxTitle.BackColorChanged += new System.EventHandler(this.textboxTitle_BackColorChanged);
            // 
            // progressBar1
            // 
            this.progressBar1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.progressBar1.Location = new System.Drawing.Point(0, 50);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(279, 3);
			this.progressBar1.TabIndex = 9;
			// 
			// ModelBrowserBaseControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panelTree);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.toolbarDatamodelBrowser);
			this.Name = "ModelBrowserBaseControl";
			this.Size = new System.Drawing.Size(279, 712);
            ((System.ComponentModel.ISupportInitialize)(this.navigationBarPanelDataModelTree)).EndInit();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private IDE.SelmerelNavigationBarPanel navigationBarPanelDataModelTree;
		protected IDE.SelmerelToolbar toolbarDatamodelBrowser;
		protected System.Windows.Forms.Panel panelTree;
		private System.Windows.Forms.Panel panel1;
        public System.Windows.Forms.Label textboxTitle;
		private WindowsControls.SearchTextBox searchTextBox;
		private System.Windows.Forms.ProgressBar progressBar1;
	}
}
