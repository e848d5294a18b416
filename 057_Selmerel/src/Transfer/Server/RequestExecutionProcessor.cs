/*
 * Executes a request on a pipeline taken from the endpoint manager's cache, throttled by the
 * profile's MaxConcurrentPipelines. The manager's pipeline counter is raised before processing. It
 * is lowered, and the pipeline returned to the cache, only when the request raises Completed.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using System.Threading.Tasks;

namespace Selmerel.Transfer.Server
{
    internal class RequestExecutionProcessor : RequestProcessorBase
    {
        public RequestExecutionProcessor(IServerComponentHost host, ServerComponentApiEndpointManagerBase epManager) : base(epManager)
        {
            Host = host;
        }

        /// <summary>
        /// Read through Host on every access, so Host must be set (the constructor does this), and
        /// a changed profile limit applies at the next check.
        /// </summary>
        private PublishingProperties Properties => Host.ServerProfile.PublishingProperties;

        public override bool Process(EndpointRequest epRequest)
        {
            epRequest.WriteExecutionTrace(Localizable.Strings.StartingProcessing, TraceSeverity.Info);
            CachedProcessEndpoint pipeline = EndpointManager.GetOrCreatePipeline(epRequest);
            ProcessEndpointRequest(epRequest, pipeline);
            return true;
        }

        private void ProcessEndpointRequest(EndpointRequest epRequest, CachedProcessEndpoint pipeline)
        {
            // Subscribed before waiting or processing, so a completion raised during Process still
            // returns the pipeline and balances IncrementPipelineCount. If Completed is never
            // raised, the count stays raised.
            epRequest.Completed += (sender, args) =>
            {
                EndpointManager.Return(pipeline, epRequest);
                epRequest.WriteExecutionTrace(Localizable.Strings.ReturningToCache, TraceSeverity.Quiet);
                EndProcessing(epRequest);
            };

            // Polls in 10 ms steps while the reported count is at or above the limit. With a limit
            // of 4, a count of 4 waits and a count of 3 proceeds. Cancelling the master token ends
            // the wait with an OperationCanceledException.
            while (MaxConcurrentPipelineRunning())
            {
                Task.Delay(10).Wait(JaldaLinContext.MasterCancellationToken.Token);
            }
            EndpointManager.IncrementPipelineCount();
            epRequest.WriteExecutionTrace(string.Format(Localizable.Strings.ConccurentPipelinesCount, EndpointManager.ConcurrentActivePipelines), TraceSeverity.Quiet);

            // The context ties this request to the pipeline's FirstRequestId.
            ApiRuntimeContext context = new ApiRuntimeContext(epRequest, pipeline.FirstRequestId);

            pipeline.Process(context);
        }

        private bool MaxConcurrentPipelineRunning()
        {
            return EndpointManager.GetMaxConcurrentPipelineRunning() >= this.Properties.MaxConcurrentPipelines;
        }

        private void EndProcessing(EndpointRequest epRequest)
        {
            EndpointManager.DecrementPipelineCount();
            epRequest.WriteExecutionTrace(string.Format(Localizable.Strings.ConccurentPipelinesCount, EndpointManager.ConcurrentActivePipelines), TraceSeverity.Verbose);
        }
    }
}
