/*
 * Base data for workflow nodes. It sets Category to WorkflowNode, which derived node data
 * overwrite in their own constructors, and makes source items show their ports unless they are
 * context parameters or singletons.
 */
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI
{
	public class WorkflowNodeData : BaseNodeData
	{
		public WorkflowNodeData(IFlowActionTemplate taskTemplate, string name, DiagramViewFlowBaseWpf view, bool workflowMaps = false) : base(taskTemplate, name, view, workflowMaps)
		{
			Category = "WorkflowNode";
		}
		public WorkflowNodeData(FlowDocumentItemAction action, DiagramViewFlowBaseWpf view, bool workflowMaps = false) : base(action, view, workflowMaps)
		{
			Category = "WorkflowNode";
		}

		public override void Init()
		{
			// ShowHeader is set before base.Init runs.
			ShowHeader = true;
			base.Init();
		}


		/// <summary>
		/// After the base decoration, a source item shows both port sets unless it is a context
		/// parameter or singleton, in which case both are hidden. Other items keep whatever the
		/// base set.
		/// </summary>
		protected override void DecorateMode()
		{
			base.DecorateMode();

			if (Item.IsSource)
			{
                ShowIncomingPorts = ShowOutgoingPorts = !Item.IsContextParameterOrSingleton;
            }
		}
	}
}
