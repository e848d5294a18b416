namespace Selmerel.QueryEditor
{
	partial class QueryExecutionControl
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel Panel;
		private System.Windows.Forms.Panel ResultPanel;
		private System.Windows.Forms.Splitter splitter1;
		public System.Windows.Forms.Panel QueryPanel;
		private QueryResultControl queryResultControl;
		private QueryStatusBar StatusBar;

		private void InitializeComponent()
		{
			this.Panel = new System.Windows.Forms.Panel();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.ResultPanel = new System.Windows.Forms.Panel();
			this.queryResultControl = new QueryResultControl();
			this.QueryPanel = new System.Windows.Forms.Panel();
			this.StatusBar = new QueryStatusBar();
			this.Panel.SuspendLayout();
			this.ResultPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// Timer
			// 
			this.Timer.Interval = 1000;
			// 
			// Panel
			// 
			this.Panel.BackColor = System.Drawing.SystemColors.Window;
			this.Panel.Controls.Add(this.splitter1);
			this.Panel.Controls.Add(this.ResultPanel);
			this.Panel.Controls.Add(this.QueryPanel);
			this.Panel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Panel.Location = new System.Drawing.Point(0, 0);
			this.Panel.Name = "Panel";
			this.Panel.Size = new System.Drawing.Size(700, 698);
			this.Panel.TabIndex = 0;
			this.Panel.Resize += new System.EventHandler(this.Panel_Resize);
			// 
			// splitter1
			// 
			this.splitter1.BackColor = System.Drawing.SystemColors.Window;
			this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitter1.Location = new System.Drawing.Point(0, 355);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(700, 3);
			this.splitter1.TabIndex = 1;
			this.splitter1.TabStop = false;
			this.splitter1.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitter1_SplitterMoved);
			// 
			// ResultPanel
			// 
			this.ResultPanel.BackColor = System.Drawing.SystemColors.Window;
			this.ResultPanel.Controls.Add(this.queryResultControl);
			this.ResultPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ResultPanel.Location = new System.Drawing.Point(0, 355);
			this.ResultPanel.Margin = new System.Windows.Forms.Padding(0);
			this.ResultPanel.Name = "ResultPanel";
			this.ResultPanel.Size = new System.Drawing.Size(700, 343);
			this.ResultPanel.TabIndex = 3;
			this.ResultPanel.Text = "navigationBarPanel2";
			// 
			// queryResultControl
			// 
			this.queryResultControl.BackColor = System.Drawing.SystemColors.Window;
			this.queryResultControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.queryResultControl.Location = new System.Drawing.Point(0, 0);
			this.queryResultControl.Margin = new System.Windows.Forms.Padding(0);
			this.queryResultControl.Name = "queryResultControl";
			this.queryResultControl.Size = new System.Drawing.Size(700, 343);
			this.queryResultControl.TabIndex = 0;
			// 
			// QueryPanel
			// 
			this.QueryPanel.BackColor = System.Drawing.SystemColors.Window;
			this.QueryPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.QueryPanel.Location = new System.Drawing.Point(0, 0);
			this.QueryPanel.Margin = new System.Windows.Forms.Padding(0);
			this.QueryPanel.Name = "QueryPanel";
			this.QueryPanel.Size = new System.Drawing.Size(700, 355);
			this.QueryPanel.TabIndex = 0;
			this.QueryPanel.Text = "navigationBarPanel1";
			// 
			// StatusBar
			// 
			this.StatusBar.AllowMerge = false;
			this.StatusBar.BackColor = System.Drawing.SystemColors.Window;
			this.StatusBar.Location = new System.Drawing.Point(0, 698);
			this.StatusBar.Name = "StatusBar";
			this.StatusBar.ShowItemToolTips = true;
			this.StatusBar.Size = new System.Drawing.Size(700, 22);
			this.StatusBar.TabIndex = 1;
			this.StatusBar.Text = "statusStrip1";
			// 
			// QueryExecutionControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.Panel);
			this.Controls.Add(this.StatusBar);
			this.Name = "QueryExecutionControl";
			this.Size = new System.Drawing.Size(700, 720);
			this.Panel.ResumeLayout(false);
			this.ResultPanel.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
