/*
 * Node data for monitoring a running flow. It carries the job's current status and its monitoring
 * info, and both can be set only from within this assembly.
 */
using Selmerel.Transfer;
using Selmerel.Core;
using Selmerel.TransferControls;

namespace Selmerel.TransferFlowUI
{
	internal class FlowMonitoringNodeData : BaseNodeData
	{
		public JobStatus CurrentStatus { get; internal set; }
		public TaskMonitoringInfo UserObject { get; internal set; }
		public FlowMonitoringNodeData(IFlowActionTemplate taskTemplate, string name, DiagramViewFlowBaseWpf view, bool workflowMaps) : base(taskTemplate, name, view, workflowMaps)
		{
		}

		internal void Clean()
		{

		}
	}
}
