/*
 * Runs a dataflow chain behind an API endpoint. The request record is passed to the chain's REST
 * request reader through a delegate, and the record produced by a REST response item is sent back
 * through the API context. OnInitialize finds the request item and the response items, subscribes
 * to the response items' completion and wires the request delegate. OnReInitialize repeats that
 * wiring and also initializes the remaining actions. ProcessRequest stores the context and the
 * record before the subclass starts the pipeline, and Release builds the reply from ErrorInfo or
 * Processed.
 */
using System.Collections;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using DataflowItemDataRestResponse = Selmerel.DataTransfer.REST.DataflowItemDataRestResponse;
using DataflowItemDataRestRequest = Selmerel.DataTransfer.REST.DataflowItemDataRestRequest;
using RestRequestReaderProcessor = Selmerel.DataTransfer.REST.RestRequestReaderProcessor;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Log;
using System.Linq;

namespace Selmerel.Transfer.Server;

/// <summary>
/// Handles client's endpoint requests whose dataflow contains REST request and response 
/// </summary>
internal abstract class DataflowPipelineEndpoint : ApiRuntimePipelineBase, IHasApiPipelineContext
{
    /// <summary>
    /// Last record taken from a response item; GetResponse returns it as Data unless ErrorInfo is
    /// set.
    /// </summary>
    public IDataObject Processed;
    /// <summary>
    /// Request record set by ProcessRequest; the request processor reads it on demand through the
    /// delegate from AttachRequestDelegate.
    /// </summary>
    protected RecordObject Mapped;
    protected DataflowPipelineEndpoint(Job job, IServerComponentHost host, DataflowChain chain)
    {
        Job = job;
        Host = host;
        // Shares the job's cancellation source, so a cancellation requested on the job is seen by
        // TimerElapsed.
        JobCancellationTokenSource = job.CancellationTokenSource;
        Init(chain);
        _TraceWriter = job.TraceWriter;
    }

    private DataflowChainItemBase RequestItem { get; set; }

    protected DataflowChainItem[] ResponseItems { get; set; }
    public ApiRuntimeContext ApiContext { get; set; }

    /// <summary>
    /// Uses the same filter as AttachOtherActionsEventHandlers: every non-singleton set action
    /// except the request item and the response items.
    /// </summary>
    public IEnumerable<DataflowChainItemBase> AllNonRequestResponseItems =>
        Chain.NonSingletonSetActions.Where(action => action != RequestItem && !ResponseItems.Contains(action));

    protected override void OnReInitialize()
    {
        base.OnReInitialize();
        AttachRequestDelegate();
        AttachResponseEventHandler();
        AttachOtherActionsEventHandlers();

        // Feeders are set up only when the chain has starting items.
        if (Chain.StartingItems.Count > 0)
        {
            InitializeFeeders();
        }
    }

    private void AttachOtherActionsEventHandlers()
    {
        if (IsTerminating)
        {
            return;
        }

        List<DataflowChainItemBase> otherActions = Chain.NonSingletonSetActions
                                                        .Where(action => action != RequestItem && !ResponseItems.Contains(action))
                                                        .ToList();

        InitializeActions(otherActions);
    }

    /// <summary>
    /// Order matters: cancellation closes the pipeline only if it is not already terminating; once
    /// terminating, OnTerminate runs instead of normal state handling.
    /// </summary>
    protected override void TimerElapsed(object sender, BackoffTimerEventArgs args)
    {
        if (!IsTerminating && JobCancellationTokenSource.IsCancellationRequested)
        {
            ClosePipelineDueToCancellationToken();
            return;
        }

        if (IsTerminating)
        {
            OnTerminate();
            return;
        }

        ManagePipelineState(args);
    }

    private void ClosePipelineDueToCancellationToken()
    {
        try
        {
            // Any exception from closing or completing is caught and not rethrown, so the timer
            // callback returns normally.
            CloseAllItems();
            RaiseCompleted();
        }
        catch (Exception)
        {
        }
    }

    protected override void OnInitialize()
    {
        Processed = Mapped = null;

        base.OnInitialize();
        // First throws when no item carries REST request data, so every chain used here must
        // contain a request item.
        RequestItem = Chain.AllItems.First(item => item.Action.ItemData is DataflowItemDataRestRequest);

        ResponseItems = Chain.AllItems
                             .Where(item => item.Action.ItemData is DataflowItemDataRestResponse)
                             .Cast<DataflowChainItem>()
                             .ToArray();

        TaskRunner = new PipelineTaskRunnerBatch(Chain, this);
        AttachResponseEventHandler();
        AttachRequestDelegate();
    }


    protected virtual void AttachResponseEventHandler()
    {
        ResponseItems.ForEach(x => x.TaskCompleted += ResponseFromFlow);
    }

    private void ResponseFromFlow(object sender, FlowPipelineEventArgs e)
    {
        // With several response items, a completion carrying neither a processed nor a mapped
        // record is ignored and does not overwrite Processed. With a single response item, every
        // completion is taken.
        if (ResponseItems.Length > 1 && e.Task.Processed == null && e.Task.Mapped == null)
        {
            return;
        }

        Processed = e.Task.Processed;

        // Base does nothing; the paginated endpoint clears IsRunning here.
        StopSuspending();
    }


    private void AttachRequestDelegate()
    {
        if (RequestItem?.Processor is RestRequestReaderProcessor processor)
        {
            // A delegate rather than a value, so the reader gets whatever Mapped holds when it
            // reads, after ProcessRequest has set it.
            processor.GetRequestRecord = () => Mapped;
        }
    }

    public void ProcessRequest(ApiRuntimeContext context)
    {
        ApiContext = context;
        // Set before StartProcessing so the request reader and Release both see this call's record
        // and context.
        Mapped = context.RequestRecord;
        StartProcessing();
    }

    protected abstract void StartProcessing();


    public static DataflowPipelineEndpoint Create(Job job, IServerComponentHost host, DataflowChain chain)
    {
        // Any REST response item that reports pagination selects the paginated variant.
        DataflowChainItemBase paginatedItem = GetPaginatedItem(chain);
        if (paginatedItem is null)
        {
            return new DataflowPipelineEndpointSingular(job, host, chain);
        }

        return new DataflowPipelineEndpointPaginated(job, host, chain);
    }

    private static DataflowChainItemBase GetPaginatedItem(DataflowChain chain)
    {
        return chain.AllItems.FirstOrDefault(item =>
            item.Action.ItemData is DataflowItemDataRestResponse response && response.IsPaginated());
    }

    protected virtual void StopSuspending()
    {
    }

    public void Release()
    {
        EndpointResponse response = GetResponse();

        // With no context or request, nothing is raised, though the response is still built.
        ApiContext?.Request?.RaiseCompleted(response);
    }

    private EndpointResponse GetResponse()
    {
        var response = new EndpointResponse();

        // An error takes precedence, and Processed is then not sent.
        if (ErrorInfo != null)
        {
            response.SetException(ErrorInfo);
        }
        else
        {
            response.Data = Processed;
        }

        return response;
    }
}
