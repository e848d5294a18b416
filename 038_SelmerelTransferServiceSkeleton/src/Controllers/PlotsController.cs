/*
 * Forwards every GET under api/plots to the publishing pipeline. The URL is matched by a catch-all
 * route, and the request is executed with the PublishingApi processor list and the "/api/plots"
 * prefix.
 */
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.DataTransfer.REST.HttpContext;
using Selmerel.TransferServiceSkeleton.Services;
using Microsoft.AspNetCore.Mvc;
using Selmerel.DataTransfer;
using ServiceProvider = Selmerel.TransferServiceSkeleton.Services.ServiceProvider;

namespace Selmerel.TransferServiceSkeleton.Controllers
{

    [Route("api/plots")]
    [ApiController]
    public class PlotsController : PublishingController
    {

        public PlotsController(
            IProvidesHost tenantService,
            IRequestPreprocessors requestPreprocessors,
            HttpContextAccessor httpContextAccessor,
            MassTransit.IRequestClient<HttpRequestQueueMessage> requestClient,
            ServiceProvider serviceProvider
        ) : base(
            tenantService,
            requestPreprocessors,
            httpContextAccessor,
            requestClient,
            serviceProvider
        )
        {
        }

        /// <summary>
        /// Read by the parameterless Execute, so every plots request uses the same processor list
        /// as the plain publishing API.
        /// </summary>
        protected override RequestProcessorListType ProcessorListType => RequestProcessorListType.PublishingApi;

        protected override string Prefix
        {
            get
            {
                return "/api/plots";
            }
        }

        [HttpGet]
        [Route("{*url}")]
        public async Task<IActionResult> RunGetRequest()
        {
            // GetResponse runs on a thread-pool task and its result is awaited. No route data is
            // read here; the whole request travels inside the queue message.
            return await Task.Run(GetResponse);
        }
    }
}
