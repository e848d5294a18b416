/*
 * WPF monitor control for workflows that adds a workflow grid to the views built by its base
 * class. It re-raises the grid's sub-process link clicks as its own SubProcessLinkClicked event,
 * with this control as sender.
 */
using Selmerel.BaseControls;
using Selmerel.WindowsControls;
using System;
using System.Windows.Media.Animation;

namespace Selmerel.ServerManager
{
    public class WorkFlowMonitorControl : FlowMonitorControlWPF
    {

        public WorkFlowMonitorControl()
        {
            ViewBuilderStrategy =  ViewBuilderStrategyType.WorkFlowMonitorBuilderStrategy;
        }

		public event EventHandler<MonitorEventArgs> SubProcessLinkClicked;
		protected virtual void OnSubProcessLinkClicked(MonitorEventArgs e)
        {
            SubProcessLinkClicked?.Invoke(this, e);
        }

        internal override IJobMonitoringControl[] BuildViews()
        {
            var parentViews = base.BuildViews();
            // The grid always takes the extra last slot: two base views give an array of three
            // with the grid at index 2.
            var views = new IJobMonitoringControl[parentViews.Length + 1];
            Array.Copy(parentViews, views, parentViews.Length);

            var grid = new WorkflowMonitoringGridControlWPF();
            grid.SubProcessLinkClicked += grid_SubProcessLinkClicked;
            views[^1] = grid;
            return views;
        }

        private void grid_SubProcessLinkClicked(object sender, MonitorEventArgs e)
        {
            OnSubProcessLinkClicked(e);
        }

        public override bool ShowingActionLevelDetails()
        {
            var v = GetActiveView();
            // The workflow grid always reports action-level details; other views defer to the
            // base.
            if(v is WorkflowMonitoringGridControlWPF)
            {
                return true;
            }

            return base.ShowingActionLevelDetails();

        }
    }
}
