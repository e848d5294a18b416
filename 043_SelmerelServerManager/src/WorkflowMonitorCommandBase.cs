/*
 * Base for monitor toolbar commands: each command's Name is its runtime class name, and
 * MonitorControl must be set before IsSupportedView is read.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.ServerManager.Controls;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    abstract class WorkflowMonitorCommandBase : CommandBaseWPF
    {
      
        public WorkflowMonitorCommandBase()
        {
            Name = GetType().Name;
        }

        /// <summary>
        /// True when the last view shown is the flow trace or dataflow grid, and for any view on an
        /// endpoint monitor control.
        /// </summary>
        protected bool IsSupportedView => (MonitorControl.GetLastViewShown() is FlowTraceControlWPF) || 
                                          (MonitorControl.GetLastViewShown() is DataflowMonitoringGridControlWPF) || 
                                          MonitorControl is EndpointMonitorControl;


		public FlowMonitorControlWPF MonitorControl { get; set; }
      
    }
}
