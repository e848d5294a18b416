/*
 * Port direction values, plus a node contract that exposes its tree and port direction.
 */
namespace Selmerel.TransferControls
{
	public enum PortDirection
	{
		None,
		OutGoing,
		InComing,
		Both
	}

    public interface IGoTreeNode
    {
        GoTree Tree { get; }
        PortDirection PortDirection { get; }
    }
}
