/*
 * Base for monitoring views. Assigning Monitor stores it and calls the virtual Subscribe, which
 * subclasses extend with their own handlers. The base subscription sends TransferMonitoringUpdate
 * through OnMonitorUpdated to the MonitorUpdated event, but only while the control has a parent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
	public class FlowMonitoringViewBaseControl : BaseUserControl, IJobMonitoringControlView
	{
		private TransferMonitor _Monitor;
		private System.ComponentModel.IContainer components;

        public FlowMonitoringViewBaseControl()
		{
			InitializeComponent();
		}

		[Browsable(false)]
		public TransferMonitor Monitor
		{
			get { return _Monitor; }
			set
			{
				_Monitor = value;
				// A null value only clears the field, so Subscribe overrides can rely on receiving
				// a non-null monitor.
				if (value != null)
					Subscribe(value);
			}
		}

		public event EventHandler<EventArgs> MonitorUpdated;

		public virtual void RefreshStatus()
		{

		}

		/// <summary>
		/// This always returns true, whatever the monitor holds.
		/// </summary>
		public bool ShowingActionLevelDetails()
		{
			return true;
		}

		/// <summary>
		/// Override to subscribe to monitor events.
		/// </summary>
		protected virtual void Subscribe(TransferMonitor monitor)
		{
			monitor.TransferMonitoringUpdate += new EventHandler<TransferMonitorEventArgs>(monitor_TransferMonitoringUpdate);
		}

		void monitor_TransferMonitoringUpdate(object sender, TransferMonitorEventArgs e)
		{
			// Updates that arrive while the control is not placed in a parent are dropped, so
			// neither OnMonitorUpdated overrides nor MonitorUpdated listeners see them.
			if (Parent != null)
			{
				OnMonitorUpdated(e);
			}
		}

		/// <summary>
		/// Overrides must call this base method to keep raising MonitorUpdated.
		/// </summary>
		protected virtual void OnMonitorUpdated(TransferMonitorEventArgs e)
		{
			MonitorUpdated?.Invoke(this, e);
		}

		public virtual System.Windows.Media.ImageSource Image
		{
			get { return IconManager.GetImage(Selmerel.Localization.Localizable.Images.Transfer16); }
		}

		public virtual string Description
		{
			get { return "monitor control"; }
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// This creates the components container that Dispose later releases.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = AutoScaleMode.Font;
        }
	}
}
