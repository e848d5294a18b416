using System;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts.Rest_Api;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Server
{
    /// <summary>
    /// Class responsible for handling incoming requests to an endpoint
    /// </summary>
    abstract class ServerComponentApiEndpointManagerBase : ServerComponentJobManager
    {
        /// <summary>
        /// Count used to represent the number of concurrent pipelines that are executed from this endpoint
        /// </summary>
        public long ConcurrentActivePipelines = 0;
        private readonly EndpointProcessors Processors;
        protected IPipelineManager PipelineManager;

        internal ServerComponentApiEndpointManagerBase(IServerComponentHost host) : base(host)
        {
            PulseCount = 2;
            Processors = new EndpointProcessors(host, this);
            PipelineManager = new PipelineManager(this);
        }

        protected override ServerComponentTypes ComponentType => ServerComponentTypes.EndpointManager;

        protected override void Pulse()
        {
            try
            {
                // Errors from polling are reported to the host and not rethrown, so one bad poll
                // does not stop later pulses.
                PollJobs();
            }
            catch (Exception e)
            {
                Host.RaiseErrorEvent(new ErrorInfo(e), Name);
            }
        }

        protected override JobQueueItem GetNextJob()
        {
            return JobQueue.GetNextEndpointRequest();
        }

        /// <summary>
        /// Executes endpoint process async. 
        /// </summary>
        /// <param name="item">Job info.</param>
        protected override void StartProcessAsync(JobQueueItem item)
        {
            // Queued jobs run on the thread pool under the master cancellation token, so a
            // cancelled token can stop a job before it starts.
            Task.Run(() =>
            {
                StartQueuedProcess(item);
            }, JaldaLinContext.MasterCancellationToken.Token);
        }

        protected override void StartQueuedProcess(JobQueueItem info)
        {
            EndpointRequest ExtractEpInfo()
            {
                JobInfoPersister.UpdateStatus(info.Id, JobStatus.Running);
                var req = ExtractProcessingInfo(info);
                req.BuildQueryParameters();
                return req;
            }

            EndpointRequest ExtractProcessingInfo(JobQueueItem queuedItem)
            {
                var xml = queuedItem.Job.TransferObjectXml;
                var deserializedObject = XmlConverter.XmlToClassObject(xml, typeof(EndpointRequest));
                var returnValue = (EndpointRequest)deserializedObject;
                returnValue.JobQueueItemId = queuedItem.Id;
                returnValue.Host = JaldaLinContext.GetInstance(returnValue.HostName);
                return returnValue;
            }

            var cachedResponse = new AsyncEndpointResult();
            try
            {
                // Marks the job InProgress before deserializing, so a job whose stored request
                // cannot be read is still moved on, ending as Faulted in the catch below.
                EndpointRequest req = ExtractEpInfo();

                // request completed async type event. 
                req.Completed += EpRequestOnCompleted;

                Process(req);

                var name = req.EndpointInfo?.GetName();
                JobInfoPersister.UpdateStatus(req.JobQueueItemId, JobStatus.Running, name);
                Run(req);
            }
            catch (Exception e)
            {
                // The pending count is released here only when setup or Run throws; on success it
                // is released by EpRequestOnCompleted, so each job is counted down once on either
                // path.
                DecrementPendingCount();
                JobInfoPersister.UpdateStatus(info.Id, JobStatus.TerminatedDueToError);
                // This result is never stored or returned, so the exception recorded here does not
                // leave this method; the error status is the visible outcome.
                cachedResponse.SetException(e);
            }
        }

        private void EpRequestOnCompleted(object sender, Selmerel.DataTransfer.REST.EndpointRequestCompletionArgs e)
        {
            DecrementPendingCount();
            // The response is written to the queue before the callback runs and before the job is
            // marked Completed, so a caller that sees Completed can already read the result.
            JobQueue.WriteAsyncProcessingResponse(e.Request.JobQueueItemId, new AsyncEndpointResult(e.Response));
            using (CallBackInvoker callBackInvoker = new CallBackInvoker(Host))
            {
                callBackInvoker.CallBack(e.Request, e.Request.JobQueueItemId);

                JobInfoPersister.UpdateStatus(e.Request.JobQueueItemId, JobStatus.Completed);
            }
        }

        public override JobStatus GetJobStatus(long processId)
        {
            return JobInfoPersister.GetJobStatus(processId);
        }

        protected override void SubscribeJobManagement()
        {
        }

        protected override void UnSubJobManagement()
        {
        }

        /// <summary>
        /// Process the incoming request - this is the main thread.  
        /// This method is task aware.
        /// </summary>
        /// <param name="epRequest">The request product by the IIS listener</param>

       public void ProcessRequest(EndpointRequest epRequest)
        {
            Process(epRequest);
            Run(epRequest);
        }

        protected void Run(EndpointRequest epRequest)
        {
            epRequest.WriteExecutionTrace(Strings.ServiceContextBuilt, TraceSeverity.Info);
            Processors.Process(epRequest);
        }

  
        protected virtual void Process(EndpointRequest epRequest)
        {
            var artifact = GetArtifactForRequest(epRequest);
            // First throws when the catalog returns no artifact, so a path and method not in the
            // catalog fail here and never get a route.
            var endpointArtifact = artifact.First();

            EndpointToRouteInfo routeInfoRetriever = new EndpointToRouteInfo(Host, endpointArtifact, epRequest);
            RouteInfo<EndpointRuntimeInfo> routeInfo = routeInfoRetriever.GetRouteInfo();
            epRequest.SetEndpointInfo(routeInfo);
        }


        /// <summary>
        /// The resource library implements a type of firewall whereby only resources that are in the library are allowed to be considered
        /// This ensures that malicious requests can't execute resources that weren't intended to be executed.
        /// </summary>
        /// <param name="epRequest"></param>
        /// <returns></returns>
        private ResourceCatalogArtifact[] GetArtifactForRequest(EndpointRequest epRequest)
        {
            // The query is built from the request path and method; only resources found in the
            // catalog can produce a route for the request.
            var Builder = new EndpointPathSegmentQueryBuilder(epRequest.Path, epRequest.Method, Host?.DbInfo);
            var query = Builder.BuildQuery();
            var provider = Host.DbInfo.GetProvider();
            var Persister = new ResourceCatalogArtifactPersister(Host.DbInfo);
            // The connection is disposed when this method returns, after the rows have been read
            // into the array.
            using var conn = provider.CreateAndOpenConnection(Host!.DbInfo, null);
            var cmd = provider.CreateCommand(query, conn, (System.Data.IDbTransaction)null);
            var result = Persister.RunSqlQuery(cmd, false);
            return result.ToArray();
        }

        //This makes sure that the correct manager is instantiating when we retrieve the job from the queue
        protected override IProcess CreateProcessInstance(IServerComponentHost host, Job job)
        {
            return new EndpointServerProcess(host, job);
        }

        //this is an overload to request, so that the correct process is returned.
        public EndpointServerProcess CreateNewProcess(IServerComponentHost host, Job job)
        {
            // The handlers are attached before the process is returned, so events raised after
            // creation reach this manager.
            var process = CreateProcess(host, job);
            AttachEventHandlers(process);
            return (EndpointServerProcess)process;
        }

        /// <summary>
        /// Pulls the pipeline from the pipeline cache
        /// </summary>
        /// <returns>The pipeline from the pipeline cache</returns>
        internal virtual CachedProcessEndpoint GetOrCreatePipeline(EndpointRequest request)
        {
            return PipelineManager.Retrieve(request);
        }

        /// <summary>
        /// Always returns true in this class; subclasses may override it.
        /// </summary>
        public virtual bool HasResource(EndpointRequest requestContext, ServerComponentApiEndpointManagerBase epManager)
        {
            // this is super weird, since sqlservercomponentresource catalog manager already
            // checks if the artifact is in the artifact library, no need to check again. 
            // but this is in the MT version so we'll leave it to be safe. 
            return true;
        }

        internal virtual void Return(CachedProcessEndpoint pipeline, EndpointRequest request)
        {
        }

        #region SFTP Metrics

        public virtual void IncrementPipelineCount()
        {
            //no op
        }

        public virtual void DecrementPipelineCount()
        {
            //no op
        }

        /// <summary>
        /// Returns -1 in this class to mean no limit is tracked.
        /// </summary>
        public virtual long GetMaxConcurrentPipelineRunning()
        {
            return -1;
        }

        #endregion

    }
}
