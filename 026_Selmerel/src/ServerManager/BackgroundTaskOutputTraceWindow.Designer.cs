using Selmerel.WindowsControls;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Selmerel.ServerManager
{
    partial class BackgroundTaskOutputTraceWindow
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        protected RichTextBoxWithLinks textBoxTracerWindow;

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
            this.textBoxTracerWindow = new RichTextBoxWithLinks();
            this.SuspendLayout();
            // 
            // textBoxTracerWindow
            // 
            this.textBoxTracerWindow.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxTracerWindow.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxTracerWindow.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxTracerWindow.Location = new System.Drawing.Point(0, 0);
            this.textBoxTracerWindow.Name = "textBoxTracerWindow";
            this.textBoxTracerWindow.ReadOnly = true;
            this.textBoxTracerWindow.Size = new System.Drawing.Size(150, 150);
            this.textBoxTracerWindow.TabIndex = 5;
            this.textBoxTracerWindow.Text = "";
            // 
            // BackgroundTaskOutputTraceWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.textBoxTracerWindow);
            this.Name = "BackgroundTaskOutputTraceWindow";
            this.ResumeLayout(false);

        }

        #endregion

    }
}
