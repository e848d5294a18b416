/*
 * Status values a workflow node can hold; None comes first, so it is the default value.
 */
namespace Selmerel.TransferControls
{
	public enum WorkFlowNodeStatus
	{
		None,
		Invalid,
		InError,
		InProgress,
		Successful
	}
}
