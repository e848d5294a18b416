/*
 * Looks up the status or the result of an asynchronous publishing job by id. Each action stores
 * the id in AsyncJobId and then calls Execute with an explicit processor list. CreateQueueMessage
 * copies AsyncJobId into the queue message, which is why the id must be set first.
 */
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.DataTransfer.REST.HttpContext;
using Selmerel.TransferServiceSkeleton.Services;
using Microsoft.AspNetCore.Mvc;
using ServiceProvider = Selmerel.TransferServiceSkeleton.Services.ServiceProvider;

namespace Selmerel.TransferServiceSkeleton.Controllers
{

    [Route("api/Async")]
    [ApiController]
    public class PubAsyncInfoController : PublishingController
    {

        public PubAsyncInfoController(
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
        /// Reading this property throws. No action here reads it, because all of them pass a
        /// processor list to Execute explicitly instead of going through GetResponse.
        /// </summary>
        protected override RequestProcessorListType ProcessorListType => throw new Exception();

        protected override string Prefix
        {
            get
            {
                return "/api/Async/";
            }
        }

        //Gets the Status of the Async Job By ID
        [HttpGet("Status/{id}")]
        public async Task<IActionResult> RunGetStatusRequest(long id)
        {
            return await GetStatusById(id);
        }

        private async Task<IActionResult> GetStatusById(long id)
        {
            // Must come before Execute. The queue message takes AsyncJobId when it is built; with
            // no id set, the field is still at its default of 0.
            AsyncJobId = id;
            return await Execute(RequestProcessorListType.GetStatusById);
        }

        //Gets the Result of the Async Job By ID
        [HttpGet("Result/{id}")]
        public async Task<IActionResult> RunGetResultRequest(long id)
        {
            // Set here and again in GetResponseById. Both assignments store the same id.
            AsyncJobId = id;
#pragma warning disable 
            return await Task.Run(() =>
                GetResponseById(id)
            );
#pragma warning restore 
        }

        /// <summary>
        /// Same shape as GetStatusById, but it selects the GetResponseById processor list, so the
        /// pipeline returns the job's output instead of its status.
        /// </summary>
        private async Task<IActionResult> GetResponseById(long id)
        {
            AsyncJobId = id;
            return await Execute(RequestProcessorListType.GetResponseById);
        }
    }
}
