/*
 * Base for the catch-all publishing controllers. It turns the current request into a serializable
 * HttpRequestQueueMessage that carries the tenant, prefix, processor list, file path and async job
 * id. It runs the message through an EndpointExecuterService, then copies any response headers the
 * execution placed on the message's context back onto the real response. Subclasses only supply
 * Prefix and ProcessorListType, or call Execute with an explicit list.
 */
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.DataTransfer.REST.HttpContext;
using Selmerel.Oql.MessageQueue;
using Selmerel.TransferServiceSkeleton.Services;
using Microsoft.AspNetCore.Mvc;
using ServiceProvider = Selmerel.TransferServiceSkeleton.Services.ServiceProvider;

namespace Selmerel.TransferServiceSkeleton.Controllers
{
    public abstract class PublishingController : PublishingControllerBase
    {
        /// <summary>
        /// Copied into each queue message at build time. A subclass must set it before calling
        /// Execute for the value to go out.
        /// </summary>
        protected string FilePath;
        protected long AsyncJobId;

        /// <summary>
        /// Read fresh from the host's server profile on every access.
        /// </summary>
        protected PublishingProperties Properties => Host.ServerProfile.PublishingProperties;

        private readonly IEndpointExecuter _endpointExecuter;
        private readonly HttpContext httpContext;

        protected abstract string Prefix { get; }

        protected abstract RequestProcessorListType ProcessorListType { get; }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected async Task<IActionResult> GetResponse()
        {
            return await Execute();
        }

        protected PublishingController(
            IProvidesHost tenantService, IRequestPreprocessors requestPreprocessors,
            HttpContextAccessor httpContextAccessor, MassTransit.IRequestClient<HttpRequestQueueMessage> requestClient,
            ServiceProvider serviceProvider)
            : base(tenantService, requestPreprocessors, serviceProvider)
        {
            // The context is captured once, at construction. Both the message builder and the
            // header copy-back use this same instance.
            httpContext = httpContextAccessor.HttpContext;

            // A new executer is built for each controller instance from the same tenant service
            // and preprocessors as the base.
            _endpointExecuter = new EndpointExecuterService(tenantService, requestPreprocessors);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        public async Task<IActionResult> Execute()
        {
            return await Execute(ProcessorListType);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        public async Task<IActionResult> Execute(RequestProcessorListType processorListType)
        {
            // The processor list passed in here overrides the subclass's ProcessorListType
            // property for this call.
            var queueMessage = CreateQueueMessage(processorListType);

            var result = await _endpointExecuter.Execute(queueMessage);

            //Inject Response Headers 
            AddResponseHeadersToContext(queueMessage);

            return result;
        }

        private HttpRequestQueueMessage CreateQueueMessage(RequestProcessorListType processorListType)
        {
            // The current tenant name becomes the message's TenantName through the builder.
            string firstSegment = TenantService.GetCurrentTenantName();

            HttpQueueMessageBuilder builder = new HttpQueueMessageBuilder(Host, Prefix, firstSegment, httpContext);
            HttpRequestQueueMessage queueMessage = builder.Build();

            queueMessage.ProcessorListType = processorListType;

            queueMessage.FilePath = FilePath;
            queueMessage.AsyncJobId = AsyncJobId;

            // A message that fails the check is never sent to the executer. The request ends with
            // an exception instead.
            if (!queueMessage.IsSerializable())
            {
                throw new Exception("HttpRequestQueueMessage is not serializable.");
            }

            return queueMessage;
        }

        private void AddResponseHeadersToContext(HttpRequestQueueMessage message)
        {
            // Rebuilds the context from the message. Each header overwrites any existing value
            // under the same key on the live response.
            var context = message.GetObject(Host);

            foreach (var header in context.Response.Headers)
            {
                httpContext.Response.Headers[header.Key] = header.Value;
            }
        }
    }
}
