/*
 * Turns monitor updates and command-trace scroll updates into grid refreshes. Both paths go
 * through RefreshView, which moves the work onto the UI thread when needed. The info is then cast
 * to JobMonitoringInfoBase and handed to the overridable RefreshTaskGrid, which is empty here, so
 * subclasses draw the grid.
 */
using Selmerel.Core;
using Selmerel.Localization;
using System;
using System.Windows.Forms;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
	public class FlowMonitoringGridControl : FlowMonitoringViewBaseControl
	{
		private System.ComponentModel.IContainer components;

        public FlowMonitoringGridControl()
		{
			InitializeComponent();
		}

		public override System.Windows.Media.ImageSource Image
		{
			get { return IconManager.GetImage(Localizable.Images.MonitorGrid16); }
		}

		public override string Description
		{
			get { return "grid"; }
		}

		protected override void Subscribe(TransferMonitor monitor)
		{
			base.Subscribe(monitor);
			// This handler is added alongside the base subscription. Scroll updates therefore
			// refresh the view directly, skipping the base class's Parent check.
			monitor.CommandTraceScrollUpdate += new EventHandler<MonitorScrollUpdateEventArgs>(Monitor_CommandTraceScrollUpdate);
		}

		private void Monitor_CommandTraceScrollUpdate(object sender, MonitorScrollUpdateEventArgs e)
		{
			RefreshView(e.MonitoringInfo);
		}

		protected override void OnMonitorUpdated(TransferMonitorEventArgs e)
		{
			// A null info returns before the base call, so MonitorUpdated is not raised for that
			// update.
			if (e.MonitoringInfo == null) return;
			
			RefreshView(e.MonitoringInfo);

			base.OnMonitorUpdated(e);
		}

		delegate void MonitoringDelegate(IJobMonitoringInfo info);

		/// <summary>
		/// Refreshes the view.
		/// </summary>
		/// <param name="info">All the data that needs to be shown.</param>
		protected void RefreshView(IJobMonitoringInfo info)
		{
			try
			{
				if (info == null) return;

				// Invoke is synchronous, so the monitor's calling thread waits until the grid
				// refresh has finished on the UI thread.
				if (InvokeRequired)
					Invoke(new MonitoringDelegate(PerformRefreshView), info);
				else
					PerformRefreshView(info);
			}
			catch (ObjectDisposedException)
			{
			}
			catch (NullReferenceException)
			{
			}
		}

		private void PerformRefreshView(IJobMonitoringInfo info)
		{
			// The info must be a JobMonitoringInfoBase. Any other implementation throws an
			// InvalidCastException, which RefreshView does not catch.
			var flowInfo = (JobMonitoringInfoBase)info;
            RefreshTaskGrid(flowInfo);
		}
		
		/// <summary>
		/// This does nothing by default; subclasses override it to fill their grid from the flow
		/// info.
		/// </summary>
		protected virtual void RefreshTaskGrid(JobMonitoringInfoBase flowInfo)
        { }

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
			this.SuspendLayout();
			// 
			// FlowMonitoringGridControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Name = "FlowMonitoringGridControl";
			this.Size = new System.Drawing.Size(430, 184);
			this.ResumeLayout(false);
		}
	}
}
