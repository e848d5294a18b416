/*
 * A diagram tree that also exposes flow item data.
 */
using Selmerel.Transfer;

namespace Selmerel.TransferFlowUI
{
    public interface IFlowTree : IDiagramTree
    {
        IFlowItemData ItemData { get; }
    }
}
