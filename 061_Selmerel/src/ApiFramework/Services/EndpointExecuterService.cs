/*
 * Runs a queued HTTP request through the tenant's preprocessor pipeline and turns the outcome into
 * an action result. Execute resolves the tenant host and the pipeline. Start then walks the
 * preprocessors, each of which returns a fresh EndpointResult, and stops at the first one that
 * clears CanMoveNext. An API log entry is written for every run that reaches the pipeline, whether
 * it ends early, completes or throws.
 */
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.REST;
using Selmerel.DataTransfer.REST.HttpContext;
using Selmerel.Oql.MessageQueue;
using Selmerel.Transfer.Server;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Threading.Tasks;

namespace Selmerel.ApiFramework.Services
{
    public class EndpointExecuterService : IEndpointExecuter
    {
        private readonly IRequestPreprocessors _requestProcessorService;
        private readonly IProvidesHost _tenantService;

        public EndpointExecuterService(IProvidesHost tenantService, IRequestPreprocessors requestPreprocessors)
        {
            _tenantService = tenantService;
            _requestProcessorService = requestPreprocessors;
        }

        public async Task<IActionResult> Execute(HttpRequestQueueMessage httpRequestQueueMessage)
        {
            var host = _tenantService.GetHost(httpRequestQueueMessage.TenantName);
            var preprocessorFactory = new RequestPreprocessorsFactory(_requestProcessorService);
            var preprocessor = preprocessorFactory.GetPreprocessorResult(httpRequestQueueMessage.ProcessorListType, host);
            var response = new EndpointResult();

            // If no pipeline exists for the processor list type, the request gets a 400 without
            // running anything or writing a log.
            if (preprocessor == null)
            {
                response.SetBadRequest();
                return response;
            }

            return await Start(preprocessor, httpRequestQueueMessage, response);
        }

        private async Task<IActionResult> Start(RequestPreprocessorPipeline preprocessorPipeline, HttpRequestQueueMessage httpRequestQueueMessage, EndpointResult response)
        {
            var info = GetPreProcessorContext(httpRequestQueueMessage);

            try
            {
                // The loop follows the pipeline's list order and skips preprocessors whose
                // IsApplicable is false.
                foreach (IEndpointRequestPreprocessor requestPreprocessor in preprocessorPipeline.Preprocessors)
                {
                    if (!requestPreprocessor.IsApplicable)
                        continue;

                    // Each returned result replaces the previous one, so only the last
                    // preprocessor's outcome reaches the log and the caller.
                    response = await requestPreprocessor.Process(httpRequestQueueMessage, info);

                    if (!response.CanMoveNext)
                        return response.GetObject();
                }
            }
            catch (Exception ex)
            {
                // An exception turns the current result into an error whose status comes from the
                // exception type, and that error is returned.
                response.SetException(ex);
            }
            finally
            {
                // This also runs on the early return above, so short-circuited requests are logged
                // too.
                WriteApiLog(httpRequestQueueMessage, response, info);
            }

            return response.GetObject();
        }

        /// <summary>
        /// Writes the API log and then a publishing log through a second builder; both builders are
        /// disposed when the method ends.
        /// </summary>
        private void WriteLogs(HttpRequestQueueMessage httpRequestQueueMessage, EndpointResult response, PreprocessorContext info)
        {
            WriteApiLog(httpRequestQueueMessage, response, info);
            using var builder = new Selmerel.ApiFramework.PubApiLogsBuilder(httpRequestQueueMessage.GetObject<SerializableHttpContext>(info.Host), info);
            builder.SavePublishingLogs(response);
        }


        private void WriteApiLog(HttpRequestQueueMessage httpRequestQueueMessage,EndpointResult response, PreprocessorContext info)
        {
           using var builder = new ApiPublishingLogsBuilder(_tenantService.GetHost(httpRequestQueueMessage.TenantName), info.EndpointRequest?.Time);
           builder.SavePublishingLog(info, httpRequestQueueMessage.GetObject<SerializableHttpContext>(info.Host), response.ToRespLog());   
        }

        private PreprocessorContext GetPreProcessorContext(HttpRequestQueueMessage httpRequestQueueMessage)
        {
            return new PreprocessorContext(_tenantService.GetHost(httpRequestQueueMessage.TenantName), httpRequestQueueMessage.Prefix);
        }
    }
}
