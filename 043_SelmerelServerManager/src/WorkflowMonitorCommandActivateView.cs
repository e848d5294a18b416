/*
 * Toolbar toggle that makes one monitoring view the active view of its monitor control; the
 * toolbar builder creates one per view. Menu text comes from the view's runtime type name and the
 * tooltip from its Description. It counts as checked while the view, taken as a WPF Control, is
 * visible, and is enabled only when the base allows it and the view is a Control.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.Windows.Controls;


namespace Selmerel.ServerManager
{
    class WorkflowMonitorCommandActivateView : WorkflowMonitorCommandBase
    {
        public WorkflowMonitorCommandActivateView(IJobMonitoringControlView monitorView)
        {
            View = monitorView;
            Category = "Workflow";
            Descriptor = new LocalizableCommand
            {
                MenuItemText = $"View {monitorView.GetType().Name}",
                TooltipText = $"View monitoring information in {monitorView.Description}"
            };
            var img = monitorView.Image;
            MenuImage = img;
            IsCheckable = true;
			ToolbarImage = img;
		}

        internal IJobMonitoringControlView View { get; }

        public override bool Enabled
        {
            get
            {
                return base.Enabled && View is Control;
            }
        }

        public override bool Checked
        {
            get
            {
                return ((Control)View).IsVisible;
            }
        }

        protected override void Perform()
        {
            MonitorControl.SetActiveView(View);
        }
    }
}
