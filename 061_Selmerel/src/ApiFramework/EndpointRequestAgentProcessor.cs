/*
 * Forwards a request to a remote agent and waits for its answer. Process rejects requests with a
 * blank service name. Otherwise ProcessAgentRequest stores a TaskCompletionSource on the request,
 * enqueues it on the transfer server and resolves the task from whichever event fires.
 * AgentCompleted turns the agent's async result into the response, and AgentTimeout gives an
 * agent-not-responding result.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.DataTransfer.REST.HttpContext;
using Selmerel.Transfer.Server;
using Selmerel.Oql.MessageQueue;
using Selmerel.ApiFramework.Services;

namespace Selmerel.ApiFramework
{
    class EndpointRequestAgentProcessor : EndpointRequestPreprocessorBase
    {
        public EndpointRequestAgentProcessor(IServerComponentHost host) : base(host)
        {
        }

        public override Task<EndpointResult> Process(HttpRequestQueueMessage httpRequestQueueMessage, PreprocessorContext info)
        {
            EndpointResult result = new EndpointResult();

            if (string.IsNullOrWhiteSpace(info.EndpointRequest.ServiceName))
            {
                result.SetNullService();
                return Task.FromResult(result);
            }

            // The HTTP context is read here and captured by the completion handler, so the agent's
            // result is shaped for this particular request.
            return ProcessAgentRequest(httpRequestQueueMessage.GetObject<SerializableHttpContext>(info.Host), info);
        }

        private Task<EndpointResult> ProcessAgentRequest(SerializableHttpContext context, PreprocessorContext info)
        {
            // Continuations run asynchronously, so the code raising the agent events does not
            // execute the caller's continuation inline.
            var taskCompletionSource =
                new TaskCompletionSource<EndpointResult>(TaskCreationOptions.RunContinuationsAsynchronously);

            info.EndpointRequest.TaskCompletionSource = taskCompletionSource;

            ((TransferServer)Host).EnqueueAgentRequest(info.EndpointRequest);

            info.EndpointRequest.AgentCompleted += (sender, e) =>
            {
                var epResult = new EndpointRequestAsyncResultProcessor(Host)
                    .SetResponse(context, e.AsyncResult);

                taskCompletionSource.SetResult(epResult);
            };

            info.EndpointRequest.AgentTimeout += (sender, e) =>
            {
                var epResult = new EndpointResult();
                epResult.SetAgentNotResponding();

                taskCompletionSource.SetResult(epResult);
            };

            return taskCompletionSource.Task;
        }
    }
}
