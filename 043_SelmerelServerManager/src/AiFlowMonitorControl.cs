/*
 * Adds one extra view to the base flow monitor: a workflow monitoring grid placed after the views
 * the base class builds. Clicks on a sub-process link in that grid are raised again from this
 * control through SubProcessLinkClicked. While the grid is the active view,
 * ShowingActionLevelDetails reports true.
 */
using System;
using Selmerel.BaseControls;

namespace Selmerel.ServerManager
{
	public class AiFlowMonitorControl : FlowMonitorControlWPF
	{
		public AiFlowMonitorControl() : base()
		{
            ViewBuilderStrategy = ViewBuilderStrategyType.WorkFlowMonitorBuilderStrategy;
		}

        internal override IJobMonitoringControl[] BuildViews()
        {
            var views = base.BuildViews();

            // The base views are copied into an array one slot longer, so the grid always goes
            // last; with three base views the grid sits at index 3.
            var extendedViews = new IJobMonitoringControl[views.Length + 1];
            Array.Copy(views, extendedViews, views.Length);
            var grid = new WorkflowMonitoringGridControlWPF();
            grid.SubProcessLinkClicked += grid_SubProcessLinkClicked;
            extendedViews[extendedViews.Length - 1] = grid;

            return extendedViews;
        }

        private void grid_SubProcessLinkClicked(object sender, MonitorEventArgs e)
        {
            OnSubProcessLinkClicked(e);
        }

        public event EventHandler<MonitorEventArgs> SubProcessLinkClicked;

        protected virtual void OnSubProcessLinkClicked(MonitorEventArgs e)
        {
            SubProcessLinkClicked?.Invoke(this, e);
        }

        public override bool ShowingActionLevelDetails()
        {
            if (GetActiveView() is WorkflowMonitoringGridControlWPF)
            {
                return true;
            }
            else
            {
                return base.ShowingActionLevelDetails();
            }
        }
    }
}
