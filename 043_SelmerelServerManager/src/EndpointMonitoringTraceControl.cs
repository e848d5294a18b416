/*
 * Wraps one docked trace control in a monitoring view. When a monitor is assigned, the base class
 * subscribes first and then the same monitor is passed on to the inner trace control.
 */
using System.Windows.Forms;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
	public class EndpointMonitoringTraceControl : FlowMonitoringViewBaseControl
	{
		private System.ComponentModel.IContainer components;

		private EndpointTraceControl traceControl;

        public EndpointMonitoringTraceControl()
		{
			InitializeComponent();
		}

		public override System.Drawing.Image Image
		{
			get
			{
				return IconManager.GetImage(Selmerel.Localization.Localizable.Images.TraceOutput16);
			}
		}

		public override string Description
		{
			get
			{
				return Selmerel.Localization.Localizable.Controls.EndpointTraceDescription;
			}
		}

		protected override void Subscribe(TransferMonitor monitor)
		{
			base.Subscribe(monitor);
			// Without this forwarding, the docked trace control would get no monitor from this
			// view and would show no output.
			traceControl.Subscribe(monitor);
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
			this.traceControl = new Selmerel.ServerManager.EndpointTraceControl();
			this.SuspendLayout();
			// 
			// logControlTransfer
			// 
			this.traceControl.AllowSkinning = true;
			this.traceControl.BackColor = System.Drawing.SystemColors.Window;
			this.traceControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.traceControl.Location = new System.Drawing.Point(0, 0);
			this.traceControl.Margin = new System.Windows.Forms.Padding(5);
			this.traceControl.Name = "logControlTransfer";
			this.traceControl.Size = new System.Drawing.Size(356, 215);
			this.traceControl.TabIndex = 6;
			// 
			// FlowTraceControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.traceControl);
			this.Name = "FlowTraceControl";
			this.Size = new System.Drawing.Size(356, 215);
			this.ResumeLayout(false);
		}
	}
}
