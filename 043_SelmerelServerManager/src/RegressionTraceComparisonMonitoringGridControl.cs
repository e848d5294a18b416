/*
 * Shows two trace viewers side by side: the baseline in a left group box and the current trace
 * filling the right, with a draggable splitter between them. On Load, the left panel's width is
 * restored from a stored default. After that, every splitter move writes the new width back under
 * the same key, so the layout persists between sessions.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class RegressionTraceComparisonMonitoringGridControl : FlowMonitoringGridControl
    {
        private System.ComponentModel.IContainer components;
        public RegressionTraceViewerControl currentFlowTraceControl;
        public RegressionTraceViewerControl baselineFlowTraceControl;
        private GroupBox panelleft;
        private GroupBox panelRight;
        private Splitter splitter;
        private const string TraceSplitterWidth = "TraceSplitterWidth";

        public RegressionTraceComparisonMonitoringGridControl()
        {
            InitializeComponent();
            // The width is restored on Load rather than in the constructor, and the splitter
            // handler is attached only afterwards, so the restore happens before any width is
            // saved.
            Load += RegressionTraceComparisonMonitoringGridControl_Load;
        }

        private void RegressionTraceComparisonMonitoringGridControl_Load(object sender, EventArgs e)
        {
            SetWidth();
            splitter.SplitterMoved += splitContainer_SplitterMoved;
        }

        private void SetWidth()
        {
            // If the value is missing or empty, the designer width of 314 stays. A stored "400"
            // makes the left panel 400 pixels wide. A non-numeric value makes Convert.ToInt32
            // throw.
            var width = DefaultManager.GetDefault(TraceSplitterWidth);

            if (!string.IsNullOrEmpty(width))
            {
                panelleft.SuspendLayout();
                panelRight.SuspendLayout();
                panelleft.Width = Convert.ToInt32(width);
                panelleft.ResumeLayout(false);
                panelRight.ResumeLayout(false);
            }
        }

        void splitContainer_SplitterMoved(object sender, SplitterEventArgs e)
        {
            // SplitPosition is the size of the control the splitter resizes, so this saves the
            // same number that SetWidth later applies to panelleft.
            DefaultManager.SetDefault(TraceSplitterWidth, splitter.SplitPosition.ToString());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.currentFlowTraceControl = new Selmerel.ServerManager.RegressionTraceViewerControl();
            this.baselineFlowTraceControl = new Selmerel.ServerManager.RegressionTraceViewerControl();
            this.panelleft = new System.Windows.Forms.GroupBox();
            this.panelRight = new System.Windows.Forms.GroupBox();
            this.splitter = new System.Windows.Forms.Splitter();
            this.panelleft.SuspendLayout();
            this.panelRight.SuspendLayout();
            this.SuspendLayout();
            // 
            // baselineFlowTraceControl
            // 
            this.baselineFlowTraceControl.AllowSkinning = true;
            this.baselineFlowTraceControl.BackColor = System.Drawing.SystemColors.Window;
            this.baselineFlowTraceControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.baselineFlowTraceControl.Location = new System.Drawing.Point(0, 0);
            this.baselineFlowTraceControl.Name = "baselineFlowTraceControl";
            this.baselineFlowTraceControl.Size = new System.Drawing.Size(848, 263);
            this.baselineFlowTraceControl.TabIndex = 3;
            // 
            // currentFlowTraceControl
            // 
            this.currentFlowTraceControl.AllowSkinning = true;
            this.currentFlowTraceControl.BackColor = System.Drawing.SystemColors.Window;
            this.currentFlowTraceControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.currentFlowTraceControl.Location = new System.Drawing.Point(0, 0);
            this.currentFlowTraceControl.Name = "currentFlowTraceControl";
            this.currentFlowTraceControl.Size = new System.Drawing.Size(848, 263);
            this.currentFlowTraceControl.TabIndex = 3;
            // 
            // panelleft
            // 
            this.panelleft.Text = "Baseline Trace";
            this.panelleft.BackColor = System.Drawing.SystemColors.Window;
            this.panelleft.Controls.Add(this.baselineFlowTraceControl);
            this.panelleft.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelleft.Location = new System.Drawing.Point(0, 0);
            this.panelleft.Name = "panelleft";
            this.panelleft.Size = new System.Drawing.Size(314, 263);
            this.panelleft.TabIndex = 5;
            // 
            // panelRight
            // 
            this.panelRight.Text = "Current Trace";
            this.panelRight.BackColor = System.Drawing.SystemColors.Window;
            this.panelRight.Controls.Add(this.currentFlowTraceControl);
            this.panelRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelRight.Location = new System.Drawing.Point(317, 0);
            this.panelRight.Name = "panelRight";
            this.panelRight.Size = new System.Drawing.Size(848, 263);
            this.panelRight.TabIndex = 6;
            // 
            // splitter
            // 
            this.splitter.BackColor = System.Drawing.SystemColors.Window;
            this.splitter.Location = new System.Drawing.Point(314, 0);
            this.splitter.Name = "splitter";
            this.splitter.Size = new System.Drawing.Size(3, 263);
            this.splitter.TabIndex = 7;
            this.splitter.TabStop = false;

            // 
            // DataflowMonitoringGridControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.panelRight);
            this.Controls.Add(this.splitter);
            this.Controls.Add(this.panelleft);
            this.Name = "DataflowMonitoringGridControl";
            this.Size = new System.Drawing.Size(893, 263);
            this.panelleft.ResumeLayout(false);
            this.panelRight.ResumeLayout(false);
            this.ResumeLayout(false);
        }


    }
}
