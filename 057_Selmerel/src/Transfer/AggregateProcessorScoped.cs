/*
 * Expression-list processor for an aggregate item; it stores the aggregate and context and adds no
 * processing of its own.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

internal class AggregateProcessorScoped : ExpressionListSetProcessor
{
    private readonly DataflowItemDataAggregate Aggregate;

    public AggregateProcessorScoped(DataflowItemDataAggregate aggregate, DataflowRuntimeContext context)
        : base(context, aggregate)
    {
        Aggregate = aggregate;
        Context = context;
    }
}
