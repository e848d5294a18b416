namespace Selmerel.ServerManager
{
    partial class ServerBrowserControl
    {
        private System.ComponentModel.IContainer components = null;
        private IDE.SelmerelToolbar serverBrowserToolbar;
        private System.Windows.Forms.Panel panelTreeTop;
        private System.Windows.Forms.Label currentServerName;
        private WindowsControls.SearchTextBox searchTextBox;
        private System.Windows.Forms.ProgressBar searchProgressBar;
        private System.Windows.Forms.Panel panelTreeBottom;
        private System.Windows.Forms.Panel loadingPanel;
        private System.Windows.Forms.Label labelLoadingMessage;
        private ServerBrowserTree serverBrowserTree;
        private System.Windows.Forms.Panel panelCurrentFilterDetails;
        private System.Windows.Forms.Label currentView;
        private System.Windows.Forms.PictureBox pictureView;



        #region Windows Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var metroLightRenderer = new IDE.NewMetroLightBarRenderer();
            this.serverBrowserToolbar = new Selmerel.IDE.SelmerelToolbar();
            this.panelTreeTop = new System.Windows.Forms.Panel();
            this.searchProgressBar = new System.Windows.Forms.ProgressBar();
            this.searchTextBox = new Selmerel.WindowsControls.SearchTextBox();
            this.currentServerName = new System.Windows.Forms.Label();
            this.panelTreeBottom = new System.Windows.Forms.Panel();
            this.loadingPanel = new System.Windows.Forms.Panel();
            this.labelLoadingMessage = new System.Windows.Forms.Label();
            this.serverBrowserTree = new ServerBrowserTree();
            this.panelCurrentFilterDetails = new System.Windows.Forms.Panel();
            this.currentView = new System.Windows.Forms.Label();
            this.pictureView = new System.Windows.Forms.PictureBox();

            this.panelTreeTop.SuspendLayout();
            this.panelTreeBottom.SuspendLayout();
            this.panelCurrentFilterDetails.SuspendLayout();
            this.loadingPanel.SuspendLayout();
            this.SuspendLayout();
            // serverBrowserToolbar
            // 
            this.serverBrowserToolbar.Dock = System.Windows.Forms.DockStyle.Top;
            this.serverBrowserToolbar.Location = new System.Drawing.Point(0, 0);
            this.serverBrowserToolbar.Name = "selmerelToolbar1";
            this.serverBrowserToolbar.Size = new System.Drawing.Size(250, 45);
            this.serverBrowserToolbar.TabIndex = 3;
            this.serverBrowserToolbar.Text = "selmerelToolbar2";
            this.serverBrowserToolbar.Padding = new System.Windows.Forms.Padding(0,0,0,10);
            // 
            // panelTreeTop
            // 
            this.panelTreeTop.Controls.Add(this.searchProgressBar);
            this.panelTreeTop.Controls.Add(this.searchTextBox);
            this.panelTreeTop.Controls.Add(this.currentServerName);
            this.panelTreeTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTreeTop.Location = new System.Drawing.Point(0, 30);
            this.panelTreeTop.Name = "panel1";
            this.panelTreeTop.Size = new System.Drawing.Size(250, 60);
            this.panelTreeTop.TabIndex = 4;
            this.panelTreeTop.Margin = new System.Windows.Forms.Padding(0, 10, 0, 0);
            // 
            // searchProgressBar
            // 
            this.searchProgressBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.searchProgressBar.Location = new System.Drawing.Point(0, 51);
            this.searchProgressBar.Name = "searchProgressBar";
            this.searchProgressBar.Size = new System.Drawing.Size(250, 2);
            this.searchProgressBar.TabIndex = 2;
            // 
            // searchTextBox
            // 
            this.searchTextBox.ActiveFont = new System.Drawing.Font("Microsoft Sans Serif", 7.8f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.searchTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.searchTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.searchTextBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.searchTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.searchTextBox.ForeColor = System.Drawing.SystemColors.GrayText;
            this.searchTextBox.InactiveFont = new System.Drawing.Font("Microsoft Sans Serif", 7.8f);
            this.searchTextBox.IncreaseHeight = true;
            this.searchTextBox.Location = new System.Drawing.Point(0, 17);
            this.searchTextBox.MinimumSize = new System.Drawing.Size(0, 35);
            this.searchTextBox.MinimumWaitAfterLastKeystroke = 500;
            this.searchTextBox.Name = "searchTextBoxKeyword";
            this.searchTextBox.Size = new System.Drawing.Size(250, 35);
            this.searchTextBox.TabIndex = 1;
            this.searchTextBox.TimerInterval = 200;
            // 
            // headingOfDepBrowser
            // 

            this.currentServerName.BackColor = System.Drawing.Color.WhiteSmoke;
            this.currentServerName.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.currentServerName.Dock = System.Windows.Forms.DockStyle.Top; 
            this.currentServerName.Location = new System.Drawing.Point(0, 0);
            this.currentServerName.Name = "headingOfDepBrowser";
            this.currentServerName.Size = new System.Drawing.Size(91, 17);
            this.currentServerName.TabIndex = 0;
            this.currentServerName.Text = "SelmerelServer";
            // 
            // panelTreeBottom
            // 
            this.panelTreeBottom.Controls.Add(this.loadingPanel);
            this.panelTreeBottom.Controls.Add(this.serverBrowserTree);
            this.panelTreeBottom.Controls.Add(this.panelCurrentFilterDetails);
            this.panelTreeBottom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelTreeBottom.Location = new System.Drawing.Point(0, 100);
            this.panelTreeBottom.Name = "panel2";
            this.panelTreeBottom.Size = new System.Drawing.Size(250, 755);
            this.panelTreeBottom.TabIndex = 5;
            // 
            // panel3
            // 
            this.panelCurrentFilterDetails.BackColor = System.Drawing.SystemColors.Control;
            this.panelCurrentFilterDetails.Controls.Add(this.currentView);
            this.panelCurrentFilterDetails.Controls.Add(this.pictureView);
            this.panelCurrentFilterDetails.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelCurrentFilterDetails.Location = new System.Drawing.Point(0, 0);
            this.panelCurrentFilterDetails.Name = "panel3";
            this.panelCurrentFilterDetails.Size = new System.Drawing.Size(313, 35);
            this.panelCurrentFilterDetails.TabIndex = 1;
            // 
            // labelViewName
            // 
            this.currentView.AutoSize = true;
            this.currentView.Dock = System.Windows.Forms.DockStyle.None;
            this.currentView.Location = new System.Drawing.Point(28, 5);
            this.currentView.Name = "labelViewName";
            this.currentView.Size = new System.Drawing.Size(104, 17);
            this.currentView.TabIndex = 1;
            this.currentView.Text = "labelViewName";
            this.currentView.Padding = new System.Windows.Forms.Padding(5,2,0,2);

            // 
            // pictureView
            // 
            this.pictureView.Dock  = System.Windows.Forms.DockStyle.Left;
            this.pictureView.Location = new System.Drawing.Point(0, 0);
            this.pictureView.Name = "pictureView";
            this.pictureView.Size = new System.Drawing.Size(30, 25);
            this.pictureView.TabIndex = 0;
            this.pictureView.TabStop = false;
            this.pictureView.Padding= new System.Windows.Forms.Padding(5, 5, 2, 2);
            // 
            // loadingPanel
            // 
            this.loadingPanel.Controls.Add(this.labelLoadingMessage);
            this.loadingPanel.Location = new System.Drawing.Point(0, 384);
            this.loadingPanel.Name = "loadingPanel";
            this.loadingPanel.Size = new System.Drawing.Size(244, 35);
            this.loadingPanel.TabIndex = 5;
            // 
            // labelLoadingMessage
            // 
            this.labelLoadingMessage.AutoSize = true;
            this.labelLoadingMessage.Location = new System.Drawing.Point(3, 9);
            this.labelLoadingMessage.Name = "labelLoadingMessage";
            this.labelLoadingMessage.Size = new System.Drawing.Size(127, 17);
            this.labelLoadingMessage.TabIndex = 1;
            this.labelLoadingMessage.Text = "Loading Message !";
            // 
            // depBrowserTree
            // 
            this.serverBrowserTree.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.serverBrowserTree.CurrentView = Selmerel.Core.DeploymentBrowserView.All;
            this.serverBrowserTree.HideSelection = false;
            this.serverBrowserTree.ItemHeight = 22;
            this.serverBrowserTree.KeywordForSearch = "";
            this.serverBrowserTree.Location = new System.Drawing.Point(0, 0);
            this.serverBrowserTree.MultiSelect = false;
            this.serverBrowserTree.Name = "depBrowserTree";
            this.serverBrowserTree.PathSeparator = ".";
            this.serverBrowserTree.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            this.serverBrowserTree.ShowCheckBoxes = false;
            this.serverBrowserTree.ShowLines = false;
            this.serverBrowserTree.ShowNodeToolTips = true;
            this.serverBrowserTree.Size = new System.Drawing.Size(250, 769);
            this.serverBrowserTree.TabIndex = 0;
            this.serverBrowserTree.Dock             = System.Windows.Forms.DockStyle.Fill;
            // 
            // DeploymentBrowserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

            this.Controls.Add(this.panelTreeBottom);
            this.Controls.Add(this.panelTreeTop);
            this.Controls.Add(this.serverBrowserToolbar);
 
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "DeploymentBrowserControl";
            this.Size = new System.Drawing.Size(250, 855);
            this.Controls.SetChildIndex(this.serverBrowserToolbar, 0);
            this.Controls.SetChildIndex(this.panelTreeTop, 0);
            this.Controls.SetChildIndex(this.panelTreeBottom, 0);

            this.panelTreeTop.ResumeLayout(false);
            this.panelTreeTop.PerformLayout();
            this.panelTreeBottom.ResumeLayout(false);
            this.loadingPanel.ResumeLayout(false);
            this.loadingPanel.PerformLayout();
            this.panelCurrentFilterDetails.ResumeLayout(false);
            this.panelCurrentFilterDetails.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
