using Selmerel.Core;
using Selmerel.Core.AI.MCP;
using Selmerel.DataContracts.AI.MCP;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Server
{
    /// <summary>
    /// Runs one AI tool call through a dataflow chain: the request record feeds the input item, and
    /// the output item's processed record becomes the result.
    /// </summary>
    internal class AiToolFlowPipeline : DataflowPipelineWithFeeders
    {
        private readonly Job _job;

        public IDataObject Processed;
        private AiToolFlowRuntimeContext _pendingContext;
        private DataflowChain _pendingChain;

        private DataflowChainItemBase RequestItem { get; set; }
        protected DataflowChainItem ResponseItem { get; set; }

        public AiToolFlowPipeline(Job job)
        {
            Job = job;
            _job = job;
            JobCancellationTokenSource = job.CancellationTokenSource;
        }

        public void SetChain(DataflowChain chain)
        {
            _pendingChain = chain;
        }

        public void SetContext(AiToolFlowRuntimeContext context)
        {
            _pendingContext = context;

            // Nothing happens unless SetChain was called first, because the chain is initialized
            // here with the request values already in place.
            if (_pendingChain is not null)
            {
                AiToolFlowContext = context;
                Mapped = context.Request.GetRequestRecord();

                // Populate the RequestItem's input data and re-process parameters before
                // the chain is initialized.
                PopulateInputSingletonBeforeInit(_pendingChain);

                Init(_pendingChain);
            }
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // First throws if the chain has no input or no output item, so both are required for a
            // tool flow.
            RequestItem = Chain.AllItems
                .First(item => item.Action.ItemData is AiToolFlowItemDataInput);

            ResponseItem = (DataflowChainItem)Chain.AllItems
                .First(item => item.Action.ItemData is AiToolFlowItemDataOutput);

            // The runner is created before any request is processed, since ProcessRequestItem asks
            // it for tasks.
            TaskRunner = new PipelineTaskRunnerBatch(Chain, this);

            AttachResponseEventHandler();

            // Bind the record provider now so that every subsequent ReInitialize() (triggered by
            // ProcessParameters / LiveDocument.Accept on every request) can find the handler.
            // The lambda defers reading the property until call time, by which point
            // ProcessRequest() has already set it.
            AttachRequestDelegate();
        }

        public void ProcessRequest(AiToolFlowRuntimeContext context)
        {
            AiToolFlowContext = context;
            Mapped = context.Request.GetRequestRecord();

            // Wire the record provider delegate before the pipeline starts so the request item
            // can supply the record during the upcoming Process() call.
            AttachRequestDelegate();
            // The pipeline starts before the request item is processed, so downstream items are
            // running when the record arrives.
            StartPipeline();
            ProcessRequestItem();
        }

        /// <summary>
        /// Populates the request action's input data from the incoming record and
        /// re-processes the DataflowDocument's parameters so that READ components pick up
        /// the new values.
        /// </summary>
        private void PopulateInputSingletonBeforeInit(DataflowChain chain)
        {
            // With no request record or no document there is nothing to inject, and parameters are
            // not re-processed.
            if (Mapped is null || chain?.Document is null)
                return;

            // Find the AiToolFlowItemDataInput action in the document
            var requestAction = chain.Document.Actions
                .FirstOrDefault(a => a.ItemData is AiToolFlowItemDataInput);

            if (requestAction?.ItemData is AiToolFlowItemDataInput inputData)
            {
                inputData.SetRuntimeValues(Mapped);
            }

            // Re-process the DataflowDocument's parameters so that READ components
            // (e.g. DB_READER_SQLSERVER) pick up request-specific values via their
            // ExpressionData setters.
            chain.Document.ProcessParameters(_job);
        }

        private void ProcessRequestItem()
        {
            // Skipped when the input item is not a plain chain item, so no task is created for it.
            if (RequestItem is not DataflowChainItem requestItem)
                return;

            var task = TaskRunner.CreateNextTask(requestItem, null);
            requestItem.Process(task);
        }

        /// <summary>
        /// Called by ReInitialize() to re-wire the AiToolFlowItemDataInputProcessor's
        /// record provider delegate after LifeCycleItems is rebuilt.
        /// </summary>
        protected override void OnReInitialize()
        {
            base.OnReInitialize();

            // RequestItem.Processor is freshly created by Init(), so the delegate set
            // during the previous Init() is gone. Re-attach it here so every request's
            // Process() call finds the HTTP request record.
            AttachRequestDelegate();
        }

        private void AttachRequestDelegate()
        {
            var processor = RequestItem?.Processor as AiToolFlowItemDataInputProcessor;
            // The lambda reads Mapped when called, so it always yields the current request record.
            processor?.SetRequestRecordDelegate(() => Mapped);
        }

        public RecordObject Mapped { get; private set; }

        public AiToolFlowRuntimeContext AiToolFlowContext { get; private set; }

        protected virtual void AttachResponseEventHandler()
        {
            ResponseItem.TaskCompleted += ResponseFromFlow;
        }

        private void ResponseFromFlow(object sender, FlowPipelineEventArgs e)
        {
            // A task with neither a processed nor a mapped record leaves the previous result
            // unchanged.
            if (e.Task.Processed is null && e.Task.Mapped is null)
            {
                return;
            }

            Processed = e.Task.Processed;
        }

        protected override bool IsFeeder(DataflowChainItemBase step)
        {
            return base.IsFeeder(step);
        }
    }

    internal class AiToolFlowServerProcess : DataflowServerProcess
    {
        private readonly IServerComponentHost _host;

        public AiToolFlowRuntimeContext Context;

        public bool IsRunning { get; private set; }

        public AiToolFlowServerProcess(IServerComponentHost host, Job job) : base(host, job)
        {
            _host = host;
        }

        public void Process()
        {
            // Resolves the artifact and its deployment from the catalog path before running.
            var artifact = Host.ResourceCatalogAi.GetArtifactByArtifactPath(Context.CatalogArtifactPath);
            var deployment = Host.GetDeployment(artifact.DeploymentId);

            var job = Context.Request.RuntimeInfo.CurrentJob;
            var monitoringInfo = new DataflowMonitoringInfo
            {
                JobOptions = job.JobOptions,
                Host = _host,
                IsPushdown = job.JobOptions.PushdownOption != PushdownOption.None,
                Id = job.Id,
                TraceWriter = job.TraceWriter
            };

            var chain = DataflowChain.BuildJobChain(monitoringInfo, job, job.Id);

            var pipeline = CreatePipeline(chain);
            pipeline.ProcessRequest(Context);
        }

        protected override AiToolFlowPipeline CreatePipeline(DataflowChain chain)
        {
            var pipeline = new AiToolFlowPipeline(Job);

            pipeline.SetChain(chain);
            // SetContext must follow SetChain, since only then does it inject the request and
            // initialize the chain.
            pipeline.SetContext(Context);
            
            pipeline.Initialize();

            // The handler is attached after Initialize, before ProcessRequest starts the run, so
            // completion is still observed.
            pipeline.Completed += SetResult;

            return pipeline;
        }

        private void SetResult(object sender, EventArgs e)
        {
            var pipeline = (AiToolFlowPipeline)sender;

            var response = new AiToolCallResponse
            {
                Success = true,
                Result = BuildResult(pipeline.Processed)
            };

            // TrySetResult ignores a second completion, so a repeated Completed event does not
            // throw.
            Context.Request.TaskCompletionSource.TrySetResult(response);

            Context.Request.Completed?.Invoke();
        }

        private string BuildResult(IDataObject processed)
        {
            if (processed is RecordObject record)
            {
                return record.ToJson();
            }

            // Records are returned as JSON; other objects use ToString, and a null result is
            // returned if nothing was processed.
            return processed?.ToString();
        }

        protected override IJobMonitoringInfo CreateMonitoringInfoImp()
        {
            return new DataflowMonitoringInfo
            {
                IsPushdown = true
            };
        }
    }
}
