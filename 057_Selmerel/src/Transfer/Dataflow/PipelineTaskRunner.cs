/*
 * Base class for runners that move tasks through a dataflow chain. Subclasses decide how each
 * following step runs, and this class supplies two shared helpers. CreateNextTask builds a task
 * that continues from a previous one. RunSucceedingAnchoredSteps walks a processed object and its
 * nested data to launch the set processors anchored on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Selmerel.Core;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Dataflow;

internal abstract class PipelineTaskRunner
{
    protected readonly DataflowChain Chain;
    private readonly IDataflowPipeline Pipeline;

    public abstract void RunTask(IFlowPipelineTask task);
    protected abstract void RunFollowingStep(IFlowPipelineTask task, DataflowChainItemBase followingStep, bool parallelize);

    protected PipelineTaskRunner(DataflowChain chain, IDataflowPipeline pipeline)
    {
        Chain = chain;
        Pipeline = pipeline;
    }

    protected DataflowDocument Document => Pipeline.Document!;
    protected bool IsTerminating => Pipeline.IsTerminating;

    protected CancellationToken Cancel => Pipeline.Cancel;

    public event EventHandler<ReturnRecordEventArgs>? ReturnRecord;

    protected void RaiseReturnRecord(IDataflowTask task)
    {
        ReturnRecord?.Invoke(this, new ReturnRecordEventArgs
        {
            Processed = task.Processed!
        });
    }

    /// <summary>
    /// Stops when the pipeline is terminating, when there are no following set processors, or when
    /// the data is null. Example: if a set processor yields map group indexes 0 and 2 for the
    /// object's path, two tasks run, one per index, and the walk then recurses into referenced,
    /// child and message objects.
    /// </summary>
    protected void RunSucceedingAnchoredSteps(IFlowPipelineTask task, IDataObject? data, DataflowChainItemBase step)
    {
        if (IsTerminating || step.FollowingSetProcessors.Count == 0 || data == null) return;

        // if a simple wrapper object, get its reference
        var obj = data is SimpleWrapperObject
            ? data.GetReferenced(0)
            : data;

        foreach (DataflowChainItemBase item in step.FollowingSetProcessors)
        {
            // The path comes from the CDataObject itself, otherwise from the context's path cache,
            // and otherwise a new ObjectPath is built.
            var indexes = item.GetMapGroupIndexes(
                obj is CDataObject cdataObject
                    ? cdataObject.Path
                    : Pipeline.Context?.ObjectPathCache.Get(obj)
                      ?? new ObjectPath(obj)).ToArray();

            if (indexes.Length == 0) continue;

            foreach (var index in indexes)
            {
                var nextTask = CreateNextTask(item, task);
                nextTask.MapGroupIndex = index;
                nextTask.Processed = obj;
                RunFollowingStep(nextTask, item, parallelize: false);
            }
        }

        // The recursion checks IsTerminating at each step, so a shutdown cuts the walk short.
        for (var index = 0; index < obj.Meta.Referenced.Count && !IsTerminating; index++)
        {
            if (!obj.IsReferencedNull(index))
            {
                RunSucceedingAnchoredSteps(task, obj.GetReferenced(index), step);
            }
        }

        for (int i = 0; i < obj.Meta.Children.Count && !IsTerminating; i++)
        {
            var children = obj.GetChild(i);

            // Wrap to stop if exception encountered
            foreach (IDataObject child in children!.Cast<IDataObject>().TakeWhile(_ => !IsTerminating))
            {
                RunSucceedingAnchoredSteps(task, child, step);
            }
        }

        // Messages are visited only when the document uses messages, the step maps them, the meta
        // supports messages and the object is a CDataObject.
        if (Document.VisualInfo is  { UseMessages: true } && step.MessagesMapped && obj.Meta is IMetaObjectWithMessages)
        {
            var cdata = obj as CDataObject;

            if (cdata != null)
            {
                RunSucceedingAnchoredSteps(task, cdata.MessageObject!, step);
            }
        }
    }

    /// <summary>
    ///     Prepares a task so it is ready to flow through the pipeline.
    /// </summary>
    /// <param name="step">The step to run next.</param>
    /// <param name="prevTask">The previous task.</param>
    /// <returns>A task ready to be run by the pipeline.</returns>
    public DataflowTask CreateNextTask(DataflowChainItemBase? step, IFlowPipelineTask? prevTask) {
        // With no previous task, the task processes its own fresh Instance.
        var task = new DataflowTask { Step = step };

        if (prevTask == null)
        {
            task.Processed = task.Instance;
            return task;
        }

        // A continuing task shares the previous task's instance and processed record.
        task.Instance = prevTask.Instance;

        var prevItem = prevTask.Step;

        if (prevItem == null) return task;
            
        task.Processed = prevTask.Processed;

        // The previous result is stored in the shared instance at the previous step's outbound
        // index, and only when that index is zero or more.
        if (prevTask.Processed != null && prevItem.OutboundReferencedIndex >= 0)
        {
            task.Instance.SetReferenced(prevTask.Processed, prevItem.OutboundReferencedIndex);
        }
            
        // API context handling applies only to pipelines that carry one. Processors that need a
        // start notification are notified each time a task is created, and reader set processors
        // receive the API runtime on the task.
        if (Pipeline is not IHasApiPipelineContext contextedPipline) return task;

        var apiRuntimeContext = contextedPipline.ApiContext;

        if (step.Processor is IRequiresStartofInputNotification onStartingProcessor)
            onStartingProcessor.OnStarting(apiRuntimeContext);

        if (step.Processor is ReaderSetProcessorBase)
        {
            task.ApiRuntime = apiRuntimeContext;
        }

        return task;
    }
}
