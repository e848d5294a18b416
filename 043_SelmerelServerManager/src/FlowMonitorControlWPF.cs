/*
 * Hosts one or more monitoring views under a workflow monitor toolbar. The constructor builds the
 * views (by default a single FlowTraceControlWPF) and stacks them in the placeholder panel. It
 * then builds the toolbar, shows the view remembered in the user context or else the first one,
 * and hooks Timer so each tick refreshes the toolbar's enabled states and label texts. Assigning
 * Monitor records its process id and hands the same monitor to every view. One view is made
 * visible at a time, and its type name is stored under a user-context key so that a later instance
 * can show it again.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using System;
using System.Windows.Controls;
using System.Windows.Media;

namespace Selmerel.ServerManager
{
    public partial class FlowMonitorControlWPF : BaseUserControlWPF, IJobMonitoringControl
    {
        /// <summary>
        /// User-context key that holds the type name of the view last made visible.
        /// </summary>
        private const string MonitorControlCurrentViewKey = "MonitorControlCurrentViewKey";

        public FlowMonitorControlWPF()
        {
            InitializeComponent();

            // In design mode the constructor stops here, leaving MonitoringViews null, no toolbar
            // built and no timer handler attached.
            if (DesignMode)
            {
                return;
            }

            MonitoringViews = BuildViews();

            if (MonitoringViews != null)
            {
                foreach (Control monitoringControl in MonitoringViews)
                {
                    monitoringControl.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    flowLayoutPanelPlaceholder.Children.Add(monitoringControl);
                }
            }

            BuildToolbar();
            SetControlVisibility();
            Timer.Tick += Timer_Tick;
        }

        public long ProcessId { get; set; }

        internal IJobMonitoringControl[] MonitoringViews { get; }

        public virtual bool ShowingActionLevelDetails()
        {
            return true;
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            RefreshStatus();
        }

        /// <summary>
        /// The default toolbar is filled by FlowMonitorToolbarBuilder into the toolbar's command
        /// links using the IDE bar manager, which is then assigned to the toolbar.
        /// </summary>
        protected virtual void BuildToolbar()
        {
            var barManager = IdeManager.Instance.BarManager;
            var builder = new FlowMonitorToolbarBuilder(this);
            builder.Build(ToolBarWorkflowMonitor.CommandLinks, barManager, true);
            ToolBarWorkflowMonitor.BarManager = barManager;
        }

        public ViewBuilderStrategyType ViewBuilderStrategy { get; set; }

        /// <summary>
        /// Each returned view is also cast to Control and to IJobMonitoringControlView elsewhere in
        /// this class, so an override needs to return objects of both kinds.
        /// </summary>
        internal virtual IJobMonitoringControl[] BuildViews()
        {
            return new IJobMonitoringControl[] { new FlowTraceControlWPF() };
        }

        private void SetControlVisibility()
        {
            if (MonitoringViews == null || MonitoringViews.Length == 0)
            {
                return;
            }

            IJobMonitoringControlView view = GetLastViewShown();

            if (view != null)
            {
                SetActiveView(view);
            }
            else
            {
                // When nothing is remembered, or the remembered name matches no current view, the
                // first view is shown.
                SetActiveView((IJobMonitoringControlView)MonitoringViews[0]);
            }
        }

        private void PassMonitorToViews(TransferMonitor monitor)
        {
            if (MonitoringViews == null)
            {
                return;
            }

            foreach (var control in MonitoringViews)
            {
                control.Monitor = monitor;
            }
        }

        /// <summary>
        /// Collapses every view, then shows the requested one and stores its type name, so that
        /// afterwards only that view is set Visible.
        /// </summary>
        internal void SetActiveView(IJobMonitoringControlView monitoringView)
        {
            foreach (var monitoringControl in MonitoringViews)
            {
                ((Control)(IJobMonitoringControlView)monitoringControl).Visibility = System.Windows.Visibility.Collapsed;
            }

            ((Control)monitoringView).Visibility = System.Windows.Visibility.Visible;
            SetLastViewShown(monitoringView);
        }

        /// <summary>
        /// Returns the first view whose IsVisible is true, or null. WPF's IsVisible is also false
        /// while this control itself is not displayed, so null can come back even though one view
        /// is set Visible.
        /// </summary>
        internal IJobMonitoringControlView GetActiveView()
        {
            foreach (IJobMonitoringControlView monitoringControl in MonitoringViews)
            {
                if (((Control)monitoringControl).IsVisible)
                {
                    return monitoringControl;
                }
            }

            return null;
        }

        internal IJobMonitoringControlView GetLastViewShown()
        {
            string viewName = GetLastViewNameShown();

            if (string.IsNullOrEmpty(viewName))
            {
                return null;
            }

            foreach (IJobMonitoringControlView monitoringView in MonitoringViews)
            {
                // Views are matched by short type name only, so among several views of the same
                // class the first one wins.
                if (monitoringView.GetType().Name == viewName)
                {
                    return monitoringView;
                }
            }

            return null;
        }

        private void SetLastViewShown(IJobMonitoringControlView view)
        {
            if (view == null)
            {
                return;
            }

            SetLetViewNameShown(view.GetType().Name);
        }

        private string GetLastViewNameShown()
        {
            // A negative IndexOfDefault result means the key is absent, which yields an empty name
            // and therefore no remembered view.
            if (JaldaLinContext.Client.UserContext.IndexOfDefault(MonitorControlCurrentViewKey) >= 0)
            {
                return JaldaLinContext.Client.UserContext[MonitorControlCurrentViewKey].Value;
            }

            return string.Empty;
        }

        private void SetLetViewNameShown(string controlName)
        {
            // The entry is created the first time a view is shown and updated in place afterwards.
            if (JaldaLinContext.Client.UserContext.IndexOfDefault(MonitorControlCurrentViewKey) == -1)
            {
                JaldaLinContext.Client.UserContext.DepositDefault(MonitorControlCurrentViewKey, controlName);
            }
            else
            {
                JaldaLinContext.Client.UserContext[MonitorControlCurrentViewKey].Value = controlName;
            }
        }

        private TransferMonitor _Monitor;

        [System.ComponentModel.Browsable(false)]
        public TransferMonitor Monitor
        {
            get
            {
                return _Monitor;
            }
            set
            {
                _Monitor = value;

                // A null monitor leaves ProcessId at its previous value but is still passed to
                // every view.
                if (value != null)
                {
                    ProcessId = value.CurrentProcessId;
                }

                PassMonitorToViews(value);
            }
        }

        public void RefreshStatus()
        {
            // Recomputes enabled states and label texts for all command links, then redraws the
            // toolbar.
            IdeManager.Instance.RefreshEnabledDisabled(ToolBarWorkflowMonitor.CommandLinks);
            IdeManager.Instance.SetLabelCommandTexts(ToolBarWorkflowMonitor.CommandLinks);
            ToolBarWorkflowMonitor.Refresh();
        }

        public void UpdateToolbarCommandButton(string commandFullName, ImageSource image, string tooltip)
        {
            // Nothing is updated when there are no command links, and an unknown command name
            // leaves cmd null, which also changes nothing.
            if (ToolBarWorkflowMonitor?.CommandLinks == null || ToolBarWorkflowMonitor?.CommandLinks.Count == 0)
            {
                return;
            }

            int cmdIndex = ToolBarWorkflowMonitor.CommandLinks.IndexOf(commandFullName);
            ISelmerelBarCommandLink cmd = null;

            if (cmdIndex > -1)
            {
                cmd = ToolBarWorkflowMonitor.CommandLinks[cmdIndex];
            }

            if (cmd?.CommandCore != null)
            {
                cmd.CommandCore.Image = image;
                // The tooltip string is used as both the button's text and its tooltip.
                cmd.CommandCore.Text = tooltip;
                cmd.CommandCore.ToolTipText = tooltip;
            }
        }

        public void RefreshToolbar()
        {
            // Hides and immediately reshows the toolbar without changing its command links.
            ToolBarWorkflowMonitor.Visible = false;
            ToolBarWorkflowMonitor.Visible = true;
        }
    }
}
