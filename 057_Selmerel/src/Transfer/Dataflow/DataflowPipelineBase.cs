/*
 * Runs a verified dataflow chain: it checks the flow document, sets up shared pipeline resources,
 * initializes chain items in stages, and closes or terminates them at the end. Chain, Document,
 * Job and the job's cancellation source must be set before OnInitialize runs, because every stage
 * reads them. Context and singleton-source items start first, then single actions, then one run of
 * each singleton destination, and the remaining set actions only if no termination has begun.
 * Errors from items and shared resources all go through RaiseUnhandledException. Closing skips
 * shared connections and handles pushdown or constrained database destinations last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Extensions;
using Selmerel.Transfer.Server;
using AiToolFlowDocument = Selmerel.DataTransfer.REST.AiToolFlowDocument;

namespace Selmerel.Transfer.Dataflow;

internal abstract class DataflowPipelineBase : ProcessorBase, IDataflowPipeline
{
    /// <summary>
    /// Falls back to TraceWriter.Null, so trace calls need no null check when no job writer has
    /// been assigned yet.
    /// </summary>
    public override TraceWriter TraceWriter => _TraceWriter ?? TraceWriter.Null;

    protected TraceWriter _TraceWriter;

    protected PipelineTaskRunner TaskRunner;

    protected IServerComponentHost Host;

    /// <summary>
    /// Taken from the job rather than created here, so cancelling the job marks this pipeline as
    /// terminated.
    /// </summary>
    protected CancellationTokenSource JobCancellationTokenSource;

    internal Job Job;
    
    public DataflowDocument Document { get; protected set; }
    
    protected FlowDocumentItemAction OutputAction { get; set; }
    public DataflowMonitoringInfo MonitoringInfo { get; set; }

    protected int MaxRecordsToProcess { get; set; }

    protected SharedPipelineResources SharedResources;

    protected DataflowChain Chain { get; set; }

    public CancellationToken Cancel => JobCancellationTokenSource.Token;

    protected bool IsTerminated => JobCancellationTokenSource.IsCancellationRequested;

    bool IDataflowPipeline.IsTerminating => IsTerminating;

    /// <summary>
    /// The verifier passed in is used only for the default case.
    /// </summary>
    protected virtual void VerifyDocument(DataflowVerifier verifier)
    {
        // Dataprep documents check only script errors, and the passed verifier is never run. AI
        // tool and R documents replace it with their own full verifier.
        switch (Document)
        {
            case DataprepFlowDocument flowDocument:
                flowDocument.VerifyScriptErrors();
                break;
            case AiToolFlowDocument:
                verifier = new AiToolFlowVerifier(Chain.DocumentContext, Job);
                ((AiToolFlowVerifier)verifier).VerifyFull();
                break;
            case RDataflowDocument:
                verifier = new RtDataflowVerifier(Chain.DocumentContext, Job);
                ((RtDataflowVerifier)verifier).VerifyFull();
                break;
            default:
                verifier.Verify();
                break;
        }

		// Whichever verifier ended up in use has its messages traced, warnings included.
		foreach (VerificationMessage message in verifier.Messages.AllMessages)
		    TraceWriter?.Write(new TraceItem(message));

        // Newlines become double spaces so the whole error text fits one exception message line.
        if (verifier.Messages.ErrorCount > 0)
            throw new VerificationException(verifier.Messages.ErrorText.Replace("\n", "  "));
	}

    /// <summary>
    /// Job must already be assigned, because it is copied into the verifier before verification.
    /// </summary>
    protected virtual void Init(DataflowChain chain)
    {
        Chain = chain;
        MonitoringInfo = chain.MonitoringInfo;
        
        Document = (DataflowDocument)Chain.Document;

        var verifier = new DataflowVerifier(chain.DocumentContext, null) {Job = Job};
        VerifyDocument(verifier);
    }

    /// <summary>
    /// Clears the initializing flag as well, so a pipeline reset during initialization does not
    /// stay flagged.
    /// </summary>
    protected override void OnReset()
    {
        Chain.AllItems.ForEach(item => item.Reset());
        _Initializing = false;
        base.OnReset();
    }

    protected abstract void InitializeItem(DataflowChainItemBase item);

    /// <summary>
    /// True only while InitializePipeline runs. The finally block in OnInitialize clears it even
    /// when initialization throws.
    /// </summary>
    protected bool _Initializing;

    protected override void OnInitialize()
    {
        _Initializing = true;
        try
        {
            InitializePipeline();
        }
        finally
        {
            _Initializing = false;
        }
    }

    ErrorInfo IDataflowPipeline.ErrorInfo
    {
        get => ErrorInfo;
        set => ErrorInfo = value;
    }

    protected virtual void InitializePipeline()
    {
        try
        {
            // Makes repeated calls no-ops, so items are never initialized twice.
            if (EverInitialized) return;

            // Shared resources come first because RunSingletonDependentItems takes its tasks from
            // their task pool.
            InitializeSharedResource();

            InitializeContextAndSingleton();

            // Single actions go through PerformInitializeItem, which resolves parameters and wires
            // error events. Context and singleton items go straight to InitializeItem.
            InitializeActions(Chain.SingleActions);
            RunSingletonDependentItems();

            // An abort or error raised while the singleton destinations ran leaves the set actions
            // uninitialized.
            if (!IsTerminating)
            {
                InitializeActions(Chain.NonSingletonSetActions);
            }
        }
        catch (Exception ex)
        {
            // The failure is reported here and still reaches the caller through the rethrow.
            RaiseUnhandledException(ex);
            throw;
        }
    }

    protected void InitializeSharedResource()
    {
        SharedResources = new SharedPipelineResources(Host, Chain, MonitoringInfo, TraceWriter)
        {
            Job = Job,
            CancelTokenSource = JobCancellationTokenSource
        };
        // Both handlers are attached before Initialize, so errors raised during shared-resource
        // setup are already caught.
        SharedResources.AbortEvent += SharedResources_AbortEvent;
        SharedResources.UnhandledException += item_UnhandledException;
        SharedResources.Initialize();
    }

    private void SharedResources_AbortEvent(object sender, AbortEventArgs e)
    {
        // Turns an abort call from an action into an error message that names the action and
        // carries its message.
        ErrorInfo errorInfo = new ErrorInfo(string.Format(Localizable.Messages.AbortFunctionCalledFromActionP0WithMessageP1.Text, e.ActionName, e.ErrorMessage));
        RaiseUnhandledException(errorInfo);
    }

    protected void item_UnhandledException(object sender, UnhandledErrorEventArgs e)
    {
        RaiseUnhandledException(e.ErrorInfo);
    }

    protected void InitializeActions(IEnumerable<DataflowChainItemBase> items)
    {
        void InitializeAction(DataflowChainItemBase item)
        {
            item.UnhandledException += item_UnhandledException;
            PerformInitializeItem(item);
        }

        foreach (DataflowChainItemBase item in items)
        {
            InitializeAction(item);
        }
    }

    /// <summary>
    /// A new ParallelOptions is built on each read, always bound to the current job token.
    /// </summary>
    protected ParallelOptions parallelOptions => new ParallelOptions { CancellationToken = JobCancellationTokenSource.Token };

    private void InitializeContextAndSingleton()
    {
        Chain.ContextItems.ForEach(InitializeItem);
        Chain.SingletonSourceItems.ForEach(InitializeItem);
    }

    /// <summary>
    /// Each singleton destination is initialized and processed once, using a task from the shared
    /// pool whose Processed value is set to its Instance first.
    /// </summary>
    private void RunSingletonDependentItems()
    {
        foreach (DataflowChainItem item in Chain.SingletonDestinationItems)
        {
            InitializeItem(item);
            DataflowTask task = SharedResources.TaskPool.Take(item);
            task.Processed = task.Instance;
            item.Process(task);
        }
    }

    private void PerformInitializeItem(object state)
    {
        // The cast throws for any state that is not a chain item.
        DataflowChainItemBase item = (DataflowChainItemBase) state;

        try
        {
            // Once termination has begun, the remaining items are skipped silently.
            if (IsTerminating) return;
            // Each item gets a fresh context. Action parameters and, where the item data supports
            // it, interpolated values are resolved before the item itself is initialized.
            var parameterContext = GetParameterContext();
            item.Action.ResolveParameters(parameterContext);
            (item.Action.ItemData as ISupportsParameters2)?.ResolveInterpolated(parameterContext);

            InitializeItem(item);
        }
        catch (Exception ex)
        {
            // The item is marked failed and the error is reported before the rethrow sends it on
            // to InitializePipeline's handler.
            item.Status = ChainItemStatus.InitializationFailed;
            RaiseUnhandledException(ex);
            throw;
        }
    }

    ParameterContext GetParameterContext(ParameterOperation operation = ParameterOperation.ResolveExpressions)
    {
        // Uses the job archive's config file when there is one. A job without an archive passes
        // null.
        return new ParameterContext
        {
            Interpreter = Document.CreateParameterInterpreter(true, Job?.Archive?.ConfigFile),
            TraceWriter = MonitoringInfo?.TraceWriter,
            Operation = operation,
        };
    }

    public void UpdateMonitoringInfo(DataflowMonitoringInfo info)
    {
        // Chain and shared resources may still be null before initialization, but the error info
        // is copied regardless.
        Chain?.UpdateMonitoringInfo(info, SharedResources?.RuntimeParameterManager);
        info.ErrorInfo = ErrorInfo;
    }

    protected override void OnTerminate()
    {
        if (Chain != null)
        {
            // Items are terminated in dependency order, and shared connections are left running.
            foreach (DataflowChainItemBase item in Chain.ItemsByDependency.Where(item => !item.Action.IsSharedConnection))
                item.Terminate();

            // Detached items and single processors without an incoming set processor are
            // terminated next. An item that matches both filters is terminated in both passes.
            foreach (DataflowChainItemBase item in
                Chain.AllItems.Where(item =>
                    item.Action.IsDetached || item.IsSingleProcessorWithNoIncomingSetProcessor))
                item.Terminate();

            if (SharedResources != null)
            {
                SharedResources.Terminate();
                SharedResources.UnhandledException -= item_UnhandledException;
            }
        }
        base.OnTerminate();
    }

    protected void CloseAllItems()
    {
        try
        {
            long maxProcessedRecordCount = 0;

            if (Chain != null)
            {
                // Dependency order comes first, followed by any items it lacks. DistinctBy keeps
                // the first item of each name, and already closed items are skipped.
                foreach (DataflowChainItemBase item in Chain.ItemsByDependency.Concat(Chain.AllItems)
                    .DistinctBy(item => item.Name).Where(item => !item.IsClosed))
                {
                    // Shared connections are never closed here. Pushdown destinations close later,
                    // and only in pushdown mode.
                    if (item.Action.IsSharedConnection || CommonPushdownMethods.IsPushdownDestination(item.Action))
                        continue;
                    
                    // Outside pushdown mode, constrained database destinations are deferred until
                    // every other item has closed.
                    if (item.Action.IsDbDestinationWithConstraint && !(MonitoringInfo?.IsPushdown ?? false))
                        continue;

                    // Reports the largest count, not the sum: items with 100, 250 and 80 records
                    // report 250.
                    if (item.ProcessedRecordCount > maxProcessedRecordCount)
                        maxProcessedRecordCount = item.ProcessedRecordCount;
                    
                    CloseItem(item);
                }

                if (MonitoringInfo?.IsPushdown ?? false)
                {
                    ClosePushdownDestinations();
                }
                else
                {
                    CloseDbDestinationsWithRestriction();
                }


                // Uses the tenant name when there is no host.
                JaldaLinContext.EventManager.RaiseEvent(new Selmerel.Events.ServerEvents.RecordsCountEvent(maxProcessedRecordCount, Host?.Name ?? TenantContext.TenantName, Job?.UserInfo));
            }

            if (SharedResources != null)
            {
                // A terminating pipeline terminates its shared resources instead of closing them
                // normally.
                if (IsTerminating)
                    SharedResources.Terminate();
                else
                    SharedResources.Close();
                SharedResources.UnhandledException -= item_UnhandledException;
            }
        }
        catch (Exception ex)
        {
            // Errors during closing are reported but not rethrown, so the caller carries on.
            RaiseUnhandledException(ex);
        }
	}

    /// <summary>
    /// Only DataflowChainItem instances are closed or terminated here, and other item kinds are
    /// left untouched.
    /// </summary>
    protected virtual void CloseItem(DataflowChainItemBase item)
    {
        if (item is DataflowChainItem)
        {
            if (IsTerminating)
                item.Terminate();
            else
                item.Close();
        }
    }

    void CloseDbDestinationsWithRestriction()
    {
        foreach (DataflowChainItemBase item in Chain.DbDestinationsWithConstraint)
        {
            item.Close();
        }
    }

    void ClosePushdownDestinations()
    {
        foreach (DataflowChainItemBase item in Chain.AllItems.Where(item =>
                    CommonPushdownMethods.IsPushdownDestination(item.Action)))
        {
            item.Close();
        }
    }
}
