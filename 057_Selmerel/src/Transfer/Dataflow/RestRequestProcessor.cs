/*
 * Emits at most one output record for the life of the instance: the first task whose mapped record
 * builds is completed, and every later task is ignored.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

public class RestRequestProcessor : RestRequestProcessorBase
{
    private bool _ReturnedOnce;

    public RestRequestProcessor(
        DataflowItemDataRestRequest dataflowItemDataRestInput,
        DataflowRuntimeContext context)
        : base(dataflowItemDataRestInput, context)
    {
        _ReturnedOnce = false;
    }

    public override void Process(IDataflowTask task)
    {
        if (_ReturnedOnce)
            return;
        var record = BuildOutput(task);
        // A task without a mapped record leaves the flag unset, so a later task can still produce
        // the output.
        if (record is null) return;
        _ReturnedOnce = true;
        RaiseTaskCompleted(record, false);
    }
}
