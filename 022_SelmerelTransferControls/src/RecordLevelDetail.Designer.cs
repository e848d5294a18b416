using System.Drawing;
using System.Windows.Forms;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    partial class RecordLevelDetail
    {
        private System.ComponentModel.IContainer components;
        private TransferLogControl transferLogControl1;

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
            transferLogControl1 = new TransferLogControl();
            SuspendLayout();
            // 
            // transferLogControl1
            // 
            transferLogControl1.AllowSkinning = true;
            transferLogControl1.BackColor = SystemColors.Window;
            transferLogControl1.Dock = DockStyle.Fill;
            transferLogControl1.Location = new Point(0, 0);
            transferLogControl1.LogFilePath = "";
            transferLogControl1.LogLevelType = LogLevelType.Verbose;
            transferLogControl1.Name = "transferLogControl1";
            transferLogControl1.SettingName = "";
            transferLogControl1.Size = new Size(719, 525);
            transferLogControl1.TabIndex = 0;
            transferLogControl1.TransferSetting = null;
            // 
            // RecordLevelDetail
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScroll = true;
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(transferLogControl1);
            Name = "TransferDetail";
            Size = new Size(719, 525);
            ResumeLayout(false);
        }
    }
}
