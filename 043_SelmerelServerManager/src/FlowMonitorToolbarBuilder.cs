/*
 * Fills a monitor toolbar's command link collection with trace commands bound to the
 * FlowMonitorControlWPF given at construction. Build creates each command, points its
 * MonitorControl at that control and hands it to the inherited AddLink helpers in display order.
 * One filter command and one search text box are shared by the commands that take them in their
 * constructors, so they must exist before those commands. The stop command and the status labels
 * appear only when showStopCommand is true, and view buttons appear only when there is more than
 * one view.
 */
using Selmerel.Core;
using Selmerel.IDE;
   using Selmerel.ServerManager.Controls;
   using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.WindowsControls;



namespace Selmerel.ServerManager
{
    class FlowMonitorToolbarBuilder : ToolBarBuilderBase
    {
        protected readonly FlowMonitorControlWPF _MonitorControl;
        public FlowMonitorToolbarBuilder(FlowMonitorControlWPF monitorControl)
        {
            _MonitorControl = monitorControl;
            
        }

        public virtual void Build(ISelmerelBarCommandLinkCollection commandLinks, ISelmerelBarManager barManager, bool showStopCommand = true)
        {

			if (showStopCommand)
			{
				var stop = new WorkflowMonitorCommandStop();
				stop.MonitorControl = _MonitorControl;
				AddLink(commandLinks, stop, barManager);
			}

			

            // The filter is created before the paging commands because first-page and last-page
            // take it in their constructors, but its own link is added later, after last-page.
            var filter = new WorkflowMonitorCommandFilterTraceGrid();
            filter.MonitorControl = _MonitorControl;
            var first = new WorkflowMonitorCommandGoToFirstPage(filter);
            first.MonitorControl = _MonitorControl;
            AddLink(commandLinks, first, true, barManager);

			var pause = new WorkflowMonitorCommandPause();
			pause.MonitorControl = _MonitorControl;
			AddLink(commandLinks, pause, false, barManager);

            var refresh = new WorkflowMonitorCommandRefreshTrace();
            refresh.MonitorControl = _MonitorControl;
            AddLink(commandLinks, refresh, false, barManager);

            var last = new WorkflowMonitorCommandGoToLastPage(filter);
            last.MonitorControl = _MonitorControl;
            AddLink(commandLinks, last, false, barManager);

            AddLink(commandLinks, filter, false, barManager);

            var clear = new WorkflowMonitorCommandClearTrace();
            clear.MonitorControl = _MonitorControl;
            AddLink(commandLinks, clear, false, barManager);


            // One text box instance is shared: search reads it and clear-search resets it together
            // with the filter; false gives it width 100.
            var seachText = new WorkflowMonitorTraceSearchTextBox(false);

            AddLink(commandLinks, seachText.CreateCommandLink(), true);

            var search = new WorkflowMonitorCommandSearchTraceGrid(seachText, false);
            search.MonitorControl = _MonitorControl;
            AddLink(commandLinks, search, false, barManager);

            var clearSearch = new WorkflowMonitorCommandClearSearch(seachText, filter);
            clearSearch.MonitorControl = _MonitorControl;
            AddLink(commandLinks, clearSearch, false, barManager);


            // With zero or one view there is nothing to switch, so no buttons are added; only the
            // first view button gets the true flag, as the first-page button does.
            if (_MonitorControl.MonitoringViews != null && _MonitorControl.MonitoringViews.Length > 1)
            {
                var first1 = true;
                foreach (var view in _MonitorControl.MonitoringViews)
                {
                    var command = new WorkflowMonitorCommandActivateView((IJobMonitoringControlView)view);
                    command.MonitorControl = _MonitorControl;
                    AddLink(commandLinks, command, first1, barManager);
                    first1 = false;
                }
            }

            if (showStopCommand)
            {
				// These labels go straight into the collection rather than through AddLink, each
				// with BeginAGroup set.
				var duration = new WorkflowMonitorDurationLabel();
				duration.MonitorControl = _MonitorControl;
				var link = duration.CreateCommandLink();
				link.BeginAGroup = true;
				commandLinks.Add(link);

				var completedJobStatus = new WorkflowMonitorCompletedJobStatus();
				completedJobStatus.MonitorControl = _MonitorControl;
				var completedJobStatusLink = completedJobStatus.CreateCommandLink();
				completedJobStatusLink.BeginAGroup = true;
				commandLinks.Add(completedJobStatusLink);
			}
			


		}

    }
}
