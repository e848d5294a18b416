using Selmerel.IDE;
using Selmerel.WindowsControls;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Selmerel.ServerManager
{
    partial class BackgroundTaskOutputControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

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
            this.toolBarBackgroundTask = new SelmerelToolbar();
            this.panelOutputTextContainer = new System.Windows.Forms.Panel();
            this.SuspendLayout();

            this.toolBarBackgroundTask.BackColor = System.Drawing.SystemColors.Window;
            this.toolBarBackgroundTask.Dock = System.Windows.Forms.DockStyle.Top;
            this.toolBarBackgroundTask.Location = new System.Drawing.Point(0, 0);
            this.toolBarBackgroundTask.Name = "toolBarBackgroundTask";
            this.toolBarBackgroundTask.Size = new System.Drawing.Size(781, 23);
            this.toolBarBackgroundTask.TabIndex = 3;

            this.panelOutputTextContainer.BackColor = System.Drawing.SystemColors.Window;
            this.panelOutputTextContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelOutputTextContainer.Location = new System.Drawing.Point(0, 23);
            this.panelOutputTextContainer.Name = "panelOutputTextContainer";
            this.panelOutputTextContainer.Size = new System.Drawing.Size(781, 263);
            this.panelOutputTextContainer.TabIndex = 4;

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelOutputTextContainer);
            this.Controls.Add(this.toolBarBackgroundTask);
            helpProvider.SetHelpKeyword(this, "Transfer_Progress.htm");
            helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.Name = "BackgroundTaskOutputControl";
            helpProvider.SetShowHelp(this, true);
            this.Size = new System.Drawing.Size(781, 286);
            this.ResumeLayout(false);

        }
        #endregion

        private SelmerelToolbar toolBarBackgroundTask;
        private System.Windows.Forms.Panel panelOutputTextContainer;
    }
}
