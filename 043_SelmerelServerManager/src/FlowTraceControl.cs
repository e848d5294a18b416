/*
 * Hosts one transfer trace control that fills the whole view and passes monitoring through to it.
 * Subscribing this view to a TransferMonitor also subscribes the embedded control to the same
 * monitor. Sub-process link clicks in the embedded control are raised again as this view's own
 * event, so outer code only has to listen here. Image and Description give the view a fixed icon
 * and label.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class FlowTraceControl : FlowMonitoringViewBaseControl
    {
        private System.ComponentModel.IContainer components;        
        private TransferTraceControl logControlTransfer;    

        public FlowTraceControl()
        {            
            InitializeComponent();
            // This is hooked after InitializeComponent because logControlTransfer is only created
            // there.
            this.logControlTransfer.SubProcessLinkClicked += new System.EventHandler<MonitorEventArgs>(this.LogControlTransfer_SubProcessLinkClicked);
        }

        public event EventHandler<MonitorEventArgs> SubProcessLinkClicked;

        protected void OnSubProcessLinkClicked(MonitorEventArgs e)
        {
            // With no subscribers, the click is dropped.
            SubProcessLinkClicked?.Invoke(this, e);
        }

        private void LogControlTransfer_SubProcessLinkClicked(object sender, MonitorEventArgs e)
        {
            // The child's event args pass through unchanged, but the sender becomes this view
            // instead of the inner control.
            this.OnSubProcessLinkClicked(e);
        }

        public override Image Image
        {
            get { return IconManager.GetImage(Localizable.Images.TraceOutput16); }
        }

        public override string Description
        {
            get
            {
                return "trace output";
            }
        }
        protected override void Subscribe(TransferMonitor monitor)
        {
            // The base runs first, then the embedded trace control subscribes to the same monitor,
            // so both receive its events.
            base.Subscribe(monitor);
            this.logControlTransfer.Subscribe(monitor);
        }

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
            this.logControlTransfer = new Selmerel.ServerManager.TransferTraceControl();
            this.SuspendLayout();
            // 
            // logControlTransfer
            // 
            this.logControlTransfer.AllowSkinning = true;
            this.logControlTransfer.BackColor = System.Drawing.SystemColors.Window;
            this.logControlTransfer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.logControlTransfer.Location = new System.Drawing.Point(0, 0);
            this.logControlTransfer.Margin = new System.Windows.Forms.Padding(5);
            this.logControlTransfer.Name = "logControlTransfer";
            this.logControlTransfer.Size = new System.Drawing.Size(356, 215);
            this.logControlTransfer.TabIndex = 6;
            // 
            // FlowTraceControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.logControlTransfer);
            this.Name = "FlowTraceControl";
            this.Size = new System.Drawing.Size(356, 215);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
