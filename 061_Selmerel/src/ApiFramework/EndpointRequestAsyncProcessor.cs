/*
 * Accepts a request for background processing instead of running it inline. Process wraps the
 * endpoint request in a job and enqueues it on the transfer server under the caller's user name.
 * It immediately answers with an accepted result whose Location header points at the status URL
 * for the returned job id.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.DataTransfer.REST.HttpContext;
using Selmerel.ApiFramework.Services;
using Selmerel.Oql.MessageQueue;
using Selmerel.Transfer.Server;

namespace Selmerel.ApiFramework
{
    class EndpointRequestAsyncProcessor : EndpointRequestPreprocessorBase
    {
        public override async Task<EndpointResult> Process(HttpRequestQueueMessage httpRequestQueueMessage,
            PreprocessorContext info)
        {
            // Enqueue runs first so the job id is known by the time the Location header is
            // written.
            var id = Enqueue(info.EndpointRequest);

            EndpointResult result = GetAsyncResult();
            SetLocation(id);

            return await Task.FromResult(result);

            EndpointResult GetAsyncResult()
            {
                EndpointResult result = new();
                result.SetAccepted();

                return result;
            }

            void SetLocation(long id)
            {
                var location = GetLocation(id);
                httpRequestQueueMessage.GetObject<SerializableHttpContext>(info.Host)
                    .Response.Headers["Location"] = location;
            }
        }

        /// <summary>
        /// Builds a medium-priority, sequential API runtime job with its own cancellation source.
        /// The server name is the host name in cloud deployments and the tenant-less server name
        /// otherwise.
        /// </summary>
        private long Enqueue(EndpointRequest epRequest)
        {
            // The job name is the EndpointRequestAsync description followed by the request id, so each request
            // gets a distinct name.
            var job = new Job
            {
                Name = ServerJobType.EndpointRequestAsync.GetDescription<ServerJobType>() + epRequest.RequestId,
                TransferJobType = ServerJobType.EndpointRequestAsync,
                JobPriority = JobPriority.Medium,
                CancellationTokenSource = new CancellationTokenSource(),
                JobOptions = new JobOptions { PushdownOption = PushdownOption.Sequential },
                IsApiRuntimeJob = true,
                ServerName = JaldaLinContext.IsCloudDeployment ? Host.Name : EndpointBaseUrl.ServerNameWithoutTenant,
                QueuedTime = DateTime.UtcNow
            };

            job.SetObject(epRequest);

            // The id returned by the queue is the value that ends up in the status URL.
            return ((TransferServer)Host).EnqueueAsyncRequest(job, new UserInfo { UserName = epRequest.UserName });
        }

        private string GetLocation(long id)
        {
            var url = EndpointBaseUrl.GetServerBaseUrl(Host.Name);

            var path = String.Format("Status/{0}", id);
            // For job 42 the header becomes the server base URL followed by /api/Async/Status/42.
            return url + "/api/Async/" + path;
        }

        public EndpointRequestAsyncProcessor(IServerComponentHost host) : base(host)
        {
        }
    }
}
