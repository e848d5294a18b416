/*
 * Adapts the tree-join processor for scoped use, giving each scope a real-time context and running
 * setup at initialization.
 */
using System.Xml.XPath;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Dataflow;

internal class TreeJoinProcessorRt : TreeJoinProcessor, IScopedProcessor
{
    public TreeJoinProcessorRt(DataflowRuntimeContext context, DataflowItemDataTreeJoin join) : base(context, join)
    {
    }

    public override IScopedProcessContext CreateContext()
    {
        // Each call builds a new context bound to this processor.
        return new RealTimeContextTreeJoin(this);
    }

    protected override void OnInitialize()
    {
        SetupComparerAndPaths();
    }

    protected override void OnClose()
    {
    }

    protected override void OnTerminate()
    {
    }
}
