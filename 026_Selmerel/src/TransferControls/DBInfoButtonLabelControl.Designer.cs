using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	public partial class DBInfoButtonLabelControl : BaseUserControl
	{
		private IContainer components = null;

		private Label labelDBInfo;

		private Button buttonDBInfo;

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
			this.labelDBInfo = new System.Windows.Forms.Label();
			this.buttonDBInfo = new System.Windows.Forms.Button();
			this.SuspendLayout();
			labelDBInfo.AutoSize = true;
			labelDBInfo.BackColor = System.Drawing.SystemColors.Window;
			labelDBInfo.Location = new System.Drawing.Point(37, 5);
			labelDBInfo.Name = "labelDBInfo";
			labelDBInfo.Size = new System.Drawing.Size(84, 13);
			labelDBInfo.TabIndex = 20;
			labelDBInfo.Text = "(DB Info not set)";
			buttonDBInfo.BackColor = System.Drawing.SystemColors.Window;
			buttonDBInfo.Location = new System.Drawing.Point(0, 0);
			buttonDBInfo.Name = "buttonDBInfo";
			buttonDBInfo.Size = new System.Drawing.Size(26, 23);
			buttonDBInfo.TabIndex = 21;
			buttonDBInfo.Text = "...";
			buttonDBInfo.UseVisualStyleBackColor = false;
			buttonDBInfo.Click += new System.EventHandler(buttonDBInfo_Click);
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.Controls.Add(this.labelDBInfo);
			base.Controls.Add(this.buttonDBInfo);
			base.Name = "DBInfoButtonLabelControl";
			base.Size = new System.Drawing.Size(141, 23);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
