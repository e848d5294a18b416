/*
 * Runs REST set requests for dataflow tasks. Each task gets its own legacy request processor, and
 * each record that processor yields is raised as completed at once, so paged GET results flow
 * downstream page by page. Running processors are kept in a concurrent map so that termination can
 * reach each one still active. Errors from a processor are re-raised as this processor's unhandled
 * exceptions.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using System.Collections.Concurrent;

namespace Selmerel.DataTransfer.REST;

internal class RestSetProcessorLegacy : AsyncSetProcessorBase
{
    private readonly DataflowItemDataRest Rest;
    private readonly ConcurrentDictionary<RestRequestProcessorLegacy, RestRequestProcessorLegacy> _SpawnedProcessors = new();
    private bool _TerminateCalled;
    public RestSetProcessorLegacy(DataflowItemDataRest rest, IFlowRuntimeContext context) : base(rest.Name)
    {
        Context = context;
        Rest = rest;
    }

    private int CallCount { get; set; }

    /// <summary>
    /// Utilizing provided item mapped as a request,
    /// push out new item immediately after rest response arrives.
    /// </summary>
    public override void Process(IDataflowTask task)
    {
        foreach (var item in RunRequest(task))
        {
            RaiseTaskCompleted(item);
        }

        IEnumerable<RecordObject> RunRequest(IDataflowTask task)
        {
            using var processor = new RestRequestProcessorLegacy(Rest, Context);
            processor.CallCount = processor.CallCount = ++CallCount;
            _SpawnedProcessors.TryAdd(processor, processor);

            processor.UnhandledException += Processor_UnhandledException;
            processor.Initialize();
            foreach (var item in processor.ProcessSetRequest(task.Mapped))
                yield return item;

            RemoveProcessorFromTrackedList(processor);
        }
        void RemoveProcessorFromTrackedList(RestRequestProcessorLegacy processor)
        {
            if (_TerminateCalled) return;
            _SpawnedProcessors.TryRemove(processor, out _);
        }

        void Processor_UnhandledException(object? sender, UnhandledErrorEventArgs info)
        {
            RaiseUnhandledException(info);
        }
    }

    protected override void OnTerminate()
    {
        // This flag is set before the spawned processors are terminated, so runs that finish
        // meanwhile stop removing themselves from the map.
        _TerminateCalled = true;

        base.OnTerminate();

        Parallel.ForEach(_SpawnedProcessors.Values.ToArray(), proc =>
        {
            proc?.Terminate();
        });

    }
}
