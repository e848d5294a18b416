/*
 * A workflow link type that adds nothing to WorkflowLinkData beyond its constructor.
 */
using Selmerel.Transfer;

namespace Selmerel.TransferFlowUI;

internal class WorkflowMonitorLinkData : WorkflowLinkData
{
	public WorkflowMonitorLinkData(FlowDocumentItemLink link)
	{
	}
}
