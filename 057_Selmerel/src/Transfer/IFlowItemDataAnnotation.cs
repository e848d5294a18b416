namespace Selmerel.Transfer
{
	/// <summary>
	/// Marks a flow item that only annotates the flow (a comment, a note) and does no work; such
	/// items are removed before a flow is built or run.
	/// </summary>
	public interface IFlowItemDataAnnotation
	{
	}
}
