/*
 * Polls and shows the runtime trace of one endpoint. StartMonitortingTrace stores the endpoint,
 * attaches a new trace monitor for its trace session and starts a 400 ms timer. Each tick
 * refreshes the control's status through Invoke, then asks the monitor for trace data when polling
 * is due and allowed and monitoring is not paused. The timer is disposed together with the window.
 */
using QuaneniaSoftware.UI.WinForms.Controls.Docking;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.WindowsControls.ScheduleUI;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// A Document Window that's used to show the runtime trace
    /// of an endpoint.
    /// </summary>
    /// <remarks>repeats poll anytime the timer ticks</remarks>
    internal class DocumentWindowEndpointRuntimeTrace : DocumentWindowBase
	{
		private EndpointMonitorControl _MonitorControl;
		private EndpointDetailsDisplayObject _Endpoint;
		Timer _Timer;

		private delegate void RefreshStatus();

		public DocumentWindowEndpointRuntimeTrace()
		{
			InitializeComponent();

			_Timer.Tick += _Timer_Tick;
			this.Disposed += (s, e) => _Timer.Dispose();
		}

		public long EndpointTraceSessionID
		{
			// Returns -1 until StartMonitortingTrace has attached an endpoint.
			get { return _Endpoint?.TraceSessionId ?? -1; }
		}

		private async void _Timer_Tick(object sender, EventArgs e)
		{
			await GetTrace();
		}

		public void StartMonitortingTrace(EndpointDetailsDisplayObject endpoint)
		{
			_Endpoint = endpoint;
			CreateAndAssignTraceMonitor();
			_Timer.Start();
		}

		void CreateAndAssignTraceMonitor()
		{
			EndpointTraceMonitor m = new EndpointTraceMonitor(0, _Endpoint.TraceSessionId);
			m.MonitoringTraceSession = true;
			_MonitorControl.Monitor = m;
		}

		private async Task GetTrace()
		{
			_MonitorControl.Invoke(new RefreshStatus(_MonitorControl.RefreshStatus));

			// While LastMonitored is DateTime.MinValue, a query runs without the login check.
			// Otherwise, if LastMonitored is t, ticks before t + 3 s only refresh the status; at
			// 400 ms intervals that is about seven ticks.
			if (_MonitorControl.Monitor.LastMonitored == DateTime.MinValue || (((DateTime.Now - _MonitorControl.Monitor.LastMonitored).TotalMilliseconds > 3000) && canExecuteQueryToMonitorGraphics()))
			{
				if (_MonitorControl.Monitor.MonitoringTraceSession && !_MonitorControl.Monitor.IsMonitoringPaused())
				{
					await _MonitorControl.Monitor.MonitorTrace();
				}
			}
		}

		private void InitializeComponent()
		{
			this._MonitorControl = new Selmerel.WindowsControls.ScheduleUI.EndpointMonitorControl();
			this.SuspendLayout();

            _Timer = new Timer
            {
                Interval = 400,
            };

            // 
            // _MonitorControl
            // 
            this._MonitorControl.AllowSkinning = true;
			this._MonitorControl.ApplyControlFormatting = false;
			this._MonitorControl.AutoScroll = true;
			this._MonitorControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._MonitorControl.Location = new System.Drawing.Point(0, 0);
			this._MonitorControl.Margin = new System.Windows.Forms.Padding(4);
			this._MonitorControl.Monitor = null;
			this._MonitorControl.Name = "monitorControl1";
			this._MonitorControl.ProcessId = 0;
			this._MonitorControl.Size = new System.Drawing.Size(1063, 376);
			this._MonitorControl.TabIndex = 0;
			// 
			// DocumentWindowEndpointRuntimeTrace
			// 
			this.Controls.Add(this._MonitorControl);
			this.Name = "DocumentWindowEndpointRuntimeTrace";
			this.Size = new System.Drawing.Size(1063, 376);
			this.ResumeLayout(false);
		}

		internal static Boolean canExecuteQueryToMonitorGraphics()
		{
			return JaldaLinContext.ProductType == ProductType.ServerApp || JaldaLinContext.IsUserLoggedIn;
		}
	}
}
