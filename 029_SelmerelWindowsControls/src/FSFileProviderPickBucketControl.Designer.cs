namespace Selmerel.WindowsControls
{
	partial class FSFileProviderPickBucketControl
	{
		private System.ComponentModel.IContainer components = null;

		public TreeViewBase treeView1;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.treeView1 = new TreeViewBase();
			this.SuspendLayout();
			// 
			// treeView1
			// 
			this.treeView1.BackColor = System.Drawing.SystemColors.Window;
			this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeView1.HideSelection = false;
			this.treeView1.Location = new System.Drawing.Point(0, 0);
			this.treeView1.MultiSelect = false;
			this.treeView1.Name = "treeView1";
			this.treeView1.PathSeparator = "\\";
			this.treeView1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			this.treeView1.ShowCheckBoxes = false;
			this.treeView1.Size = new System.Drawing.Size(295, 347);
			this.treeView1.TabIndex = 0;
			this.treeView1.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeView1_BeforeLabelEdit);
			this.treeView1.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeView1_AfterLabelEdit);
			this.treeView1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.TreeView1_MouseClick);
			// 
			// FSFileProviderPickBucketControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.treeView1);
			this.Name = "FSFileProviderPickBucketControl";
			this.Size = new System.Drawing.Size(295, 347);
			this.ResumeLayout(false);
		}
	}
}
