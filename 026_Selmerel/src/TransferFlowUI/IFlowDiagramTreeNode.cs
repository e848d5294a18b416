using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI;

/// <summary>
/// A tree row of a flow diagram node that a drag can be dropped onto: it marks its port while
/// the drag is over it and tells where the drop goes.
/// </summary>
public interface IFlowDiagramTreeNode : IFlowTreeNode, IDiagramTextNode
{
	void HighlightPort(IDiagramViewComponent viewComponent);

	void UnhighlightPorts();

	DropAction GetDropAction(IDiagramViewComponent viewComponent = null);
}
