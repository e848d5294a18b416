/*
 * Runs an aggregate step in a dataflow. Each incoming task has its expressions applied and is
 * handed to an AggregateDataKeeper, which groups and accumulates records. At end of input the kept
 * records are emitted one by one as completed tasks, sorted when there is any group-by field, and
 * then completion is raised. The keeper is created and started in OnInitialize, so Process and
 * EndOfInput depend on that having run. Close, terminate and dispose are passed on to the keeper.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using System.Linq;

namespace Selmerel.Transfer;

/// <summary>
/// Event data that wraps one finished aggregate record in a new record list.
/// </summary>
public class AggregateMapperCompletionEventArgs : EventArgs
{
    public RecordList DestinationRecords { get; } = new RecordList();

    public AggregateMapperCompletionEventArgs(RecordObject record)
    {
        DestinationRecords.Add(record);
    }
}

internal class AggregateMapProcessor2 : ExpressionListSetProcessor, INotifiesCompletion
{
    private readonly DataflowItemDataAggregate Aggregate;
    private readonly AggregateMapperLayout Layout;
    private AggregateDataKeeper DataKeeper;

    private IEnumerable<IAggregateField> Fields => Layout.Fields.Cast<IAggregateField>();
    private AggregateProcessor2Info Info;

    public AggregateMapProcessor2(DataflowItemDataAggregate aggregate, IFlowRuntimeContext context)
        : base(context, aggregate)
    {
        Context = context;
        Layout = (AggregateMapperLayout)aggregate.Layout;
        Aggregate = aggregate;
    }

    protected override void OnInitialize()
    {
        base.OnInitialize();
        Info = new AggregateProcessor2Info(Layout, Context, Aggregate.IsCaseSensitive);
        DataKeeper = new AggregateDataKeeper(Info, Context);
        // Errors raised by the keeper are forwarded through this processor's own
        // unhandled-exception event.
        DataKeeper.UnhandledException += (_, e) => RaiseUnhandledException(e);
        DataKeeper.Initialize();
        DataKeeper.Start();
    }

    public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
    {
        //If there is atleast one group by field we need to sort.

        IEnumerable<RecordObject> records;
        if (Aggregate.GetGroupByFieldIndexes().Length > 0)
        {
            // Sorting uses only the first comparer the aggregate provides.
            var sortedRecords = DataKeeper.GetRecords().OrderBy(item => item, Aggregate.GetComparers()[0]);
            records = sortedRecords;
        }
        else
        {
            records = DataKeeper.GetRecords();
        }

        foreach (var record in records)
            RaiseTaskCompleted(record);

        RaiseCompleted();
    }

    public override void Process(IDataflowTask task)
    {
        var mapped = TransformAndRunExpressions(task.Mapped);
        DataKeeper.Add(mapped);
    }

    /// <summary>
    /// Copies the values at the given field indexes, in index order, into a new array.
    /// </summary>
    private static object[] GetValues(IDataObject obj, int[] indexes)
    {
        var result = new object[indexes.Length];
        for (var i = 0; i < indexes.Length; i++)
            result[i] = obj.GetValue(indexes[i]);
        return result;
    }

    protected override void OnClose()
    {
        DataKeeper?.Close();
        base.OnClose();
    }

    protected override void OnTerminate()
    {
        DataKeeper?.Terminate();
        base.OnTerminate();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
            DataKeeper?.Dispose();

        base.Dispose(disposing);
    }
}
