/*
 * Mirrors the synchronous publishing endpoint under api/publishingAsync for all five verbs. It
 * always selects the PublishingApiAsync processor list and has no tenant authorization attribute
 * of its own.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST.HttpContext;
using Selmerel.TransferServiceSkeleton.Services;
using Microsoft.AspNetCore.Mvc;
using Selmerel.ApiFramework.Services;
using ServiceProvider = Selmerel.TransferServiceSkeleton.Services.ServiceProvider;

namespace Selmerel.TransferServiceSkeleton.Controllers
{
    [Route("api/publishingAsync")]
    [ApiController]
    public class PubEndpointControllerAsync : PublishingController
    {

        public PubEndpointControllerAsync(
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
        /// Fixed, unlike PubEndpointController, which switches on a host setting. The agent path is
        /// never chosen from this route.
        /// </summary>
        protected override RequestProcessorListType ProcessorListType => RequestProcessorListType.PublishingApiAsync;

        protected override string Prefix
        {
            get
            {
                // Recorded as the message prefix, so the pipeline can tell these requests apart
                // from those under "/api/publishing".
                return "/api/publishingAsync";
            }
        }

        //Get Request
        [HttpGet]
        [Route("{*url}")]
        public async Task<IActionResult> RunGetRequest()
        {
            // GetResponse reads ProcessorListType and Prefix from this class. Every verb action
            // therefore builds the same kind of message, and only the method and path in the
            // captured context differ.
            return await Task.Run(GetResponse);
        }

        //Put Request
        [HttpPut]
        [Route("{*url}")]
        public async Task<IActionResult> RunPutRequest()
        {
            return await Task.Run(GetResponse);
        }

        //Post Request
        [HttpPost]
        [Route("{*url}")]
        public async Task<IActionResult> RunPostRequest()
        {
            return await Task.Run(GetResponse);
        }

        //Delete Request
        [HttpDelete]
        [Route("{*url}")]
        public async Task<IActionResult> RunDeleteRequest()
        {
            return await Task.Run(GetResponse);
        }

        //Patch Request
        [HttpPatch]
        [Route("{*url}")]
        public async Task<IActionResult> RunPatchRequest()
        {
            return await Task.Run(GetResponse);
        }

    }
}
