/*
 * Dataflow step that applies each task's expressions and then passes the mapped record to a
 * FlowAggregateMapProcessorImp for grouping. At end of input every cached aggregate record is
 * emitted as a completed task, followed by the completion signal.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

internal class AggregateProcessor : ExpressionListSetProcessor, INotifiesCompletion
{
    private readonly FlowAggregateMapProcessorImp _Processor;

    public AggregateProcessor(DataflowItemDataAggregate aggregate, DataflowRuntimeContext context)
        : base(context, aggregate)
    {
        Context = context;
        _Processor = new FlowAggregateMapProcessorImp(aggregate.Layout as AggregateMapperLayout, aggregate.IsCaseSensitive, Context);
    }

    protected override void OnInitialize()
    {
        base.OnInitialize();

        _Processor.Initialize();
    }

    public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
    {
        foreach (var aggregateRecord in _Processor.CachedRecords)
            RaiseTaskCompleted(aggregateRecord.GetRecord());
        RaiseCompleted();
    }

    public override void Process(IDataflowTask task)
    {
        // The expression result replaces task.Mapped before aggregation, so grouping sees the
        // transformed values.
        task.Mapped = Processor.Process(task.Mapped);
        _Processor.Add(task.Mapped);
    }

    protected override void OnClose()
    {
        _Processor.Close();
        base.OnClose();
    }


}
