/*
 * Answers polling requests for an async job. It reads the status for the message's AsyncJobId from
 * the transfer server's job manager and returns it as the async-status result. Once the job has
 * finished, it also adds a Location header pointing at the job's response. Only NoEffect and
 * Completed count as finished; other statuses return the status alone.
 */
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.REST;
using Selmerel.DataTransfer.REST.HttpContext;
using Selmerel.Oql.MessageQueue;
using Selmerel.Transfer.Server;

namespace Selmerel.ApiFramework
{
    public class EndpointRequestAsyncStatusProcessor : EndpointRequestPreprocessorBase
    {
        public EndpointRequestAsyncStatusProcessor(IServerComponentHost host) : base(host)
        {
        }

        public override async Task<EndpointResult> Process(
            HttpRequestQueueMessage httpRequestQueueMessage,
            PreprocessorContext info)
        {
            // The status is read once and used for both the reported text and the header decision,
            // so the two cannot disagree.
            var status = ((TransferServer)Host).JobManager.GetJobStatus(httpRequestQueueMessage.AsyncJobId);

            return await GetAsyncProcessingResult(httpRequestQueueMessage.AsyncJobId);

            async Task<EndpointResult> GetAsyncProcessingResult(long id)
            {
                EndpointResult result = new();
                result.SetAsyncStatus(GetStatus(status));

                SetHeader();

                return await Task.FromResult(result);

                void SetHeader()
                {
                    if (!IsProcessingCompleted(status))
                    {
                        return;
                    }

                    var location = PubHelper.GetAsyncResponseLocation(Host, id);
                    httpRequestQueueMessage.GetObject<SerializableHttpContext>(info.Host)
                        .Response.Headers["Location"] = location;
                }
            }
        }

        private static string GetStatus(JobStatus status)
        {
            // NoEffect is reported by its enum name rather than its description; every other
            // status uses GetDescription.
            return status == JobStatus.NoEffect ? $"{JobStatus.NoEffect}" : status.GetDescription();
        }

        private static bool IsProcessingCompleted(JobStatus status)
        {
            return status == JobStatus.NoEffect || status == JobStatus.Completed;
        }
    }
}
