/*
 * Runs a subflow document as a single callable processor. OnInitialize verifies and builds a chain
 * from the subflow's runtime document, finds its input and output items by name, and installs a
 * task runner that runs following steps inline. Each Process call takes a pooled task for the
 * input item, loads the given record into it, processes it at the output item and returns the
 * result. Errors are raised as unhandled exceptions, and null is returned.
 */
using System;
using System.Linq;
using System.Threading;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

/// <summary>
/// Basic implementation of a processor for a detached subflow with one input and output.
/// </summary>
/// <remarks>
/// This is unsafe for concurrency.
/// </remarks>
internal class DetachedSubflowProcessor : DataflowPipelineBase, ISingleProcessor, IDetachedProcessor
{
    readonly DataflowItemDataSubflow Subflow;
    DataflowChainItemBase? InputItem;
    DataflowChainItemBase? OutputItem;

    public DetachedSubflowProcessor(DataflowItemDataSubflow subflow, IFlowRuntimeContext? context) : base()
    {
        Subflow = subflow;
        // The context must not be null; its cancellation source becomes the job's.
        JobCancellationTokenSource = context!.CancellationTokenSource;
        Context = context;
    }

    public object? Process(string name, object?[] args)
    {
        // The args are written into a record for the input item's outbound meta, taken from the
        // context cache or created. When the result is a data object, only its first value is
        // returned.
        var rec = Context.GetFromCacheOrCreate(InputItem!.OutboundMeta!);

        rec.SetValues(args);

        var result = Process(rec);

        return result is IDataObject data ? data.GetValue(0) : result;
    }

    protected override void OnInitialize()
    {
        Document = Subflow.RuntimeDocument;
        var doc = (SubDataflowDocument)Document;

        OutputAction = doc.GetSubflowOutput();

        var builder = new DataflowChainBuilder(doc, Context?.Job);

        var verifier = new DataflowVerifier(builder.DocumentContext, null)
        {
            IsPreview = false,
            Host = Context?.Host
        };

        VerifyDocument(verifier);

        // The chain is built only after the document passes verification. Input and output are
        // then looked up by name in the built chain.
        Chain = builder.Build(false);

        InputItem = Chain.AllItems[doc.GetSubflowInput()!.Name];
        OutputItem = Chain.AllItems[OutputAction!.Name];
        Document = (DataflowDocument)builder.Document;

        // Following steps run inline rather than in parallel.
        TaskRunner = new PipelineTaskRunnerDetachedSubflow(Chain, this);

        base.OnInitialize();
    }

    protected override void InitializeItem(DataflowChainItemBase item)
    {
        item.UnhandledException += item_UnhandledException;

        if (!Cancel.IsCancellationRequested)
        {
            item.Initialize(SharedResources!, MonitoringInfo);
        }
    }

    /// <summary>
    /// Processes a record through the detached subflow.
    /// </summary>
    public object? Process(RecordObject? mapped)
    {
        try
        {
            // The record becomes both Mapped and Processed and is referenced at the input item's
            // outbound index, so the output item can reach it through the task instance.
            var task = SharedResources!.TaskPool.Take(InputItem!);
            task.Mapped = mapped;
            task.Processed = mapped;
            task.Instance.SetReferenced(mapped, InputItem!.OutboundReferencedIndex);
            OutputItem!.Process(task);
            return task.Processed;
        }
        catch (Exception x)
        {
            RaiseUnhandledException(x);
            return null;
        }
    }

    protected override void OnClose()
    {
        CloseAllItems();
    }

}
