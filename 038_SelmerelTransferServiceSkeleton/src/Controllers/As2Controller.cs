/*
 * Accepts AS2 POST requests on any path under as2 and hands them to the publishing base
 * controller. The overrides give that base the As2Api request processor list and the as2 prefix.
 * The action itself only runs the base's GetResponse on a thread-pool thread through Task.Run.
 */
using Selmerel.ApiFramework.Services;
using Selmerel.DataTransfer.REST.HttpContext;
using Selmerel.TransferServiceSkeleton.Services;
using MassTransit;
using Microsoft.AspNetCore.Mvc;
using Selmerel.Core;
using ServiceProvider = Selmerel.TransferServiceSkeleton.Services.ServiceProvider;

namespace Selmerel.TransferServiceSkeleton.Controllers
{
    [Route("as2")]
    [ApiController]
    public class As2Controller : PublishingController
    {
        protected override RequestProcessorListType ProcessorListType => RequestProcessorListType.As2Api;

        public As2Controller(IProvidesHost tenantService, IRequestPreprocessors requestPreprocessors,
            HttpContextAccessor httpContextAccessor,
            IRequestClient<HttpRequestQueueMessage> requestClient, ServiceProvider serviceProvider)
            : base(tenantService, requestPreprocessors,
                httpContextAccessor, requestClient, serviceProvider)
        {
        }

        protected override string Prefix => "as2";

        [HttpPost]
        [Route("{*url}")]
        public async Task<IActionResult> RunPostRequest()
        {
            return await Task.Run(GetResponse);
        }
    }
}
