/*
 * A user control that hosts a set of job monitoring views below a toolbar and shows one view at a
 * time. It remembers the last shown view by its type name in the client user context. The
 * constructor builds the views through the overridable BuildViews, docks them into the placeholder
 * panel, builds the toolbar from the IDE bar manager, then shows either the remembered view or the
 * first one. Assigning Monitor records its process id and hands the same monitor to every view.
 * The inherited Timer, set to a one-second interval, refreshes the toolbar buttons on each tick.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.IDE;
using QuaneniaSoftware.UI.WinForms.Controls.Bars;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
	public class FlowMonitorControl : BaseUserControl, IJobMonitoringControl
	{
		#region Constructor

		// Key constants
		private const string MonitorControlCurrentViewKey = "MonitorControlCurrentViewKey";

		// Monitor views
		private readonly IJobMonitoringControl[] _MonitoringViews;

		private TransferMonitor _Monitor;

		private IContainer components;
		protected SelmerelToolbar toolBarWorkflowMonitor;
		private Panel flowLayoutPanelPlaceholder;

		public FlowMonitorControl()
		{
			InitializeComponent();

			// In design mode the constructor stops here, so _MonitoringViews stays null;
			// PassMonitorToViews and SetControlVisibility check for null because of this case.
			if (DesignMode) return;

			// Build views
			_MonitoringViews = BuildViews();
			// Place views in form and set their dock style to fill
			if (MonitoringViews != null)
				foreach (Control control in MonitoringViews)
				{
					// All views fill the same placeholder area, so the view's Visible flag alone
					// decides which one the user sees.
					control.Dock = DockStyle.Fill;
					flowLayoutPanelPlaceholder.Controls.Add(control);
				}

			// Build toolbars
			this.BuildToolbar();

			// Set initial visibility
			this.SetControlVisibility();

			Timer.Tick += Timer_Tick;
		}

		private void Timer_Tick(object sender, EventArgs e)
		{
			this.RefreshStatus();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion Constructor

		#region Public Properties

		/// <summary>
		/// Gets the monitor views contained within the flow monitor control.
		/// </summary>
		internal IJobMonitoringControl[] MonitoringViews => _MonitoringViews;

		public long ProcessId { get; set; }

		[Browsable(false)]
		public TransferMonitor Monitor
		{
			get { return _Monitor; }
			set
			{
				_Monitor = value;
				// A null monitor is still passed on to the views, which clears them, while
				// ProcessId keeps its previous value.
				if (value != null) ProcessId = value.CurrentProcessId;
				this.PassMonitorToViews(value);
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Refreshes the current state of the toolbar command buttons
		/// </summary>

		public void RefreshStatus()
		{
			// The toolbar command states are recomputed first, then their label texts, and only
			// then is the toolbar repainted, so it shows current values.
			IdeManager.Instance.RefreshEnabledDisabled(this.toolBarWorkflowMonitor.CommandLinks);
			IdeManager.Instance.SetLabelCommandTexts(this.toolBarWorkflowMonitor.CommandLinks);
			this.toolBarWorkflowMonitor.Refresh();
		}

		public void UpdateToolbarCommandButton(string commandFullName, Image image, string tooltip)
		{
			if (this.toolBarWorkflowMonitor?.CommandLinks == null ||
				this.toolBarWorkflowMonitor?.CommandLinks.Count == 0) return;

			var index = this.toolBarWorkflowMonitor.CommandLinks.IndexOf(commandFullName, false);

			BarCommandLink commandLink = null;

			// When the command name is not found, IndexOf gives -1, commandLink stays null and
			// nothing is changed.
			if (index > -1)
			{
				commandLink = this.toolBarWorkflowMonitor.CommandLinks[index];
			}

			if (commandLink?.CommandCore != null)
			{
				commandLink.CommandCore.Image = image;
				commandLink.CommandCore.Text = tooltip;
				commandLink.CommandCore.ToolTipText = tooltip;
			}
		}

		public void RefreshToolbar()
		{
			// Hiding and then reshowing the toolbar makes it lay out and paint its command links
			// again.
			this.toolBarWorkflowMonitor.Visible = false;
			this.toolBarWorkflowMonitor.Visible = true;
		}

		#endregion Public Methods

		#region Overridden Methods

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
		}

		protected virtual void BuildToolbar()
		{
			BarManager mgr = IdeManager.Instance.BarManager;

			FlowMonitorToolbarBuilder builder = new FlowMonitorToolbarBuilder(this);
			// The builder receives this control and fills the toolbar's command links through the
			// IDE bar manager; the same manager is then attached to the toolbar.
			builder.Build(this.toolBarWorkflowMonitor.CommandLinks, mgr, true);

			this.toolBarWorkflowMonitor.BarManager = mgr;
		}

		#endregion Overridden Methods

		#region Overridable Methods
		/// <summary>
		/// Subclasses override this method to supply their own views. Each item must also be a
		/// Control and an IJobMonitoringControlView, because other members cast it to both.
		/// </summary>
		internal virtual IJobMonitoringControl[] BuildViews()
		{
			return new IJobMonitoringControl[]
			{
				new FlowTraceControl(),
			};
		}

		#endregion Overridable Methods

		#region Private and Internal methods

		/// <summary>
		/// Sets the control visibility based on the last-shown view.
		/// </summary>
		private void SetControlVisibility()
		{
			// When no view name is stored, or the stored name matches no current view, the first
			// view is shown.
			if (this.MonitoringViews == null || this.MonitoringViews.Length == 0) return;
			IJobMonitoringControlView view = this.GetLastViewShown();

			if (view != null)
				this.SetActiveView(view);
			else    // Set the first view as current
				this.SetActiveView((IJobMonitoringControlView)MonitoringViews[0]);
		}

		/// <summary>
		/// Passes the passed-in transfer monitor to the monitoring controls contained within this control.
		/// </summary>
		/// <param name="monitor"></param>
		private void PassMonitorToViews(TransferMonitor monitor)
		{
			if (this.MonitoringViews == null) return;
			foreach (var view in this.MonitoringViews)
			{
				view.Monitor = monitor;
			}
		}

		/// <summary>
		/// Displays/Hides contents of controls based on mode selection.
		/// </summary>
		internal void SetActiveView(IJobMonitoringControlView monitoringView)
		{
			// Every view is hidden before the chosen one is shown, so at most one is visible; the
			// choice is then saved for the next session.
			foreach (var view in this.MonitoringViews)
			{
				((Control)view).Visible = false;
			}

			((Control)monitoringView).Visible = true;

			this.SetLastViewShown(monitoringView);
		}

		internal IJobMonitoringControlView GetActiveView()
		{
			foreach (IJobMonitoringControlView view in this.MonitoringViews)
				if (((Control)view).Visible) return view;

			return null;
		}

		/// <summary>
		/// Views are matched by their simple type name; if two views share a type, the first one in
		/// the array wins.
		/// </summary>
		internal IJobMonitoringControlView GetLastViewShown()
		{
			string controlName = this.GetLastViewNameShown();
			if (string.IsNullOrEmpty(controlName)) return null;

			foreach (IJobMonitoringControlView view in this.MonitoringViews)
				if (view.GetType().Name == controlName) return view;

			return null;
		}

		private void SetLastViewShown(IJobMonitoringControlView view)
		{
			if (view == null) return;
			this.SetLetViewNameShown(view.GetType().Name);
		}

		private string GetLastViewNameShown()
		{
			// A stored value that is not a string becomes null through the "as" cast, and
			// GetLastViewShown treats that as having no saved view.
			if (JaldaLinContext.Client.UserContext.IndexOfDefault(MonitorControlCurrentViewKey) >= 0)
				return JaldaLinContext.Client.UserContext[MonitorControlCurrentViewKey].Value as string;
			return string.Empty;
		}

		private void SetLetViewNameShown(string controlName)
		{
			// The entry is created on the first save and updated in place after that.
			if (JaldaLinContext.Client.UserContext.IndexOfDefault(MonitorControlCurrentViewKey) == -1)
				JaldaLinContext.Client.UserContext.DepositDefault(MonitorControlCurrentViewKey, controlName);
			else
				JaldaLinContext.Client.UserContext[MonitorControlCurrentViewKey].Value = controlName;
		}

		/// <summary>
		/// Always true in this class; subclasses can override it.
		/// </summary>
		public virtual bool ShowingActionLevelDetails()
		{
			return true;
		}

		#endregion Private and Internal methods

		#region Component Designer generated code

		/// <summary>
		/// A Timer interval of 1000 ms makes RefreshStatus run once a second through Timer_Tick.
		/// </summary>
		private void InitializeComponent()
		{
			this.toolBarWorkflowMonitor = new SelmerelToolbar();
			this.flowLayoutPanelPlaceholder = new Panel();
			this.SuspendLayout();
			// 
			// Timer
			// 
			this.Timer.Interval = 1000;
			// 
			// toolBarWorkflowMonitor
			// 
			this.toolBarWorkflowMonitor.BackColor = SystemColors.Window;
			this.toolBarWorkflowMonitor.Dock = DockStyle.Top;
			this.toolBarWorkflowMonitor.Location = new Point(0, 0);
			this.toolBarWorkflowMonitor.Name = "toolBarWorkflowMonitor";
			this.toolBarWorkflowMonitor.Size = new Size(781, 23);
			this.toolBarWorkflowMonitor.TabIndex = 3;
			// 
			// flowLayoutPanelPlaceholder
			// 
			this.flowLayoutPanelPlaceholder.BackColor = SystemColors.Window;
			this.flowLayoutPanelPlaceholder.Dock = DockStyle.Fill;
			this.flowLayoutPanelPlaceholder.Location = new Point(0, 23);
			this.flowLayoutPanelPlaceholder.Name = "flowLayoutPanelPlaceholder";
			this.flowLayoutPanelPlaceholder.Size = new Size(781, 263);
			this.flowLayoutPanelPlaceholder.TabIndex = 4;
			// 
			// FlowMonitorControl
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.flowLayoutPanelPlaceholder);
			this.Controls.Add(this.toolBarWorkflowMonitor);
			this.helpProvider.SetHelpKeyword(this, "Transfer_Progress.htm");
			this.helpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
			this.Name = "FlowMonitorControl";
			this.helpProvider.SetShowHelp(this, true);
			this.Size = new Size(781, 286);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
