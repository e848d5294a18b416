namespace Selmerel.QueryEditor
{
	partial class QueryResultControl
	{
		private System.ComponentModel.IContainer components;
		private Selmerel.IDE.SelmerelTabStrip tabStripResult;
		private QuaneniaSoftware.UIStudio.TabStrip.TabStripPage tabStripPageMessages;
		private LogControlMessages logControlMessages1;

		private void InitializeComponent()
		{
			this.tabStripResult = new Selmerel.IDE.SelmerelTabStrip();
			this.tabStripPageMessages = new QuaneniaSoftware.UIStudio.TabStrip.TabStripPage();
			this.logControlMessages1 = new LogControlMessages();
			((System.ComponentModel.ISupportInitialize)(this.tabStripResult)).BeginInit();
			this.tabStripResult.SuspendLayout();
			this.tabStripPageMessages.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabStripResult
			// 
			this.tabStripResult.AutoScroll = true;
			this.tabStripResult.AutoInternalDragDrop = true;
			this.tabStripResult.AutoSetFocusOnClick = true;
			this.tabStripResult.BackColor = System.Drawing.SystemColors.Window;
			this.tabStripResult.CloseButtonVisible = true;
			this.tabStripResult.Controls.Add(this.tabStripPageMessages);
			this.tabStripResult.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabStripResult.KeyboardNavigationEnabled = true;
			this.tabStripResult.Location = new System.Drawing.Point(0, 0);
			this.tabStripResult.MaximumTabExtent = 100;
			this.tabStripResult.Name = "tabStripResult";
			this.tabStripResult.ScrollDelta = 10;
			this.tabStripResult.Size = new System.Drawing.Size(746, 262);
			this.tabStripResult.TabIndex = 1;
			this.tabStripResult.TabOverflowStyle = QuaneniaSoftware.UIStudio.TabStrip.TabStripTabOverflowStyle.ShrinkToFit;
			this.tabStripResult.Text = "tabStrip1";
			// 
			// tabStripPageMessages
			// 
			this.tabStripPageMessages.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.tabStripPageMessages.BackColor = System.Drawing.SystemColors.Window;
			this.tabStripPageMessages.Controls.Add(this.logControlMessages1);
			this.tabStripPageMessages.Key = "TabStripPage";
			this.tabStripPageMessages.Location = new System.Drawing.Point(0, 21);
			this.tabStripPageMessages.Name = "tabStripPageMessages";
			this.tabStripPageMessages.Size = new System.Drawing.Size(746, 241);
			this.tabStripPageMessages.TabIndex = 0;
			this.tabStripPageMessages.Text = "Messages";
			// 
			// logControlMessages1
			// 
			this.logControlMessages1.AllowSkinning = true;
			this.logControlMessages1.BackColor = System.Drawing.SystemColors.Window;
			this.logControlMessages1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.logControlMessages1.Location = new System.Drawing.Point(0, 0);
			this.logControlMessages1.Name = "logControlMessages1";
			this.logControlMessages1.Size = new System.Drawing.Size(746, 241);
			this.logControlMessages1.TabIndex = 0;
			// 
			// QueryResultControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tabStripResult);
			this.Name = "QueryResultControl";
			this.Size = new System.Drawing.Size(746, 262);
			((System.ComponentModel.ISupportInitialize)(this.tabStripResult)).EndInit();
			this.tabStripResult.ResumeLayout(false);
			this.tabStripPageMessages.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
