/*
 * A SortProcessor built from metadata and a comparer instead of a flow item, named from the
 * metadata name plus the action, and carrying an index.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

internal class InplaceSortProcessor : SortProcessor
{
    public int Index;

    public InplaceSortProcessor(IFlowRuntimeContext context, KeyComparer comparer, IMetaObject meta, int index, string action, bool errorOnDuplicate)
        : base(meta, comparer)
    {
        Context = context;
        Name = meta.Name + "_" + action;
        Index = index;
        ErrorOnDuplicate = errorOnDuplicate;
    }
}
