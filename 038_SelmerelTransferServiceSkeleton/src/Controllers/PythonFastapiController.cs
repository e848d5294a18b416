/*
 * Exposes HTTP endpoints that forward each request body to PythonServerService and hand back
 * whatever it returns. The controller holds no logic of its own beyond one header step. Both
 * authorization policies on the class must pass before any action runs. Cancellation tokens are
 * bound from the request and passed through on the calls that accept them; CheckPdfType is called
 * without one. FileToText is the only action that inspects request headers, turning an optional
 * JSON header into extra values for the service.
 */
using Selmerel.ApiFramework.Services;
using Selmerel.DataContracts.PythonServer;
using Selmerel.DataTransfer;
using Selmerel.TransferServiceSkeleton.Services;
using Selmerel.TransferServiceSkeleton.Utilities;
using Selmerel.WorkerServer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ServiceProvider = Selmerel.TransferServiceSkeleton.Services.ServiceProvider;

namespace Selmerel.TransferServiceSkeleton.Controllers
{
    [Authorize(Policy = "SelmerelUserRequirement")]
    [Authorize(Policy = "BasicAuthRequirement")]
    [Route("api/PythonFast")] //do not change the controller name. It will break the service
    [ApiController]
    public class PythonFastapiController : ApiControllerBaseWithTenant
    {
        /// <summary>
        /// Single service instance that every action delegates to; it is assigned once, in the
        /// constructor.
        /// </summary>
        private readonly PythonServerService _pythonService;
        public PythonFastapiController(TenantService tenantService,
            ServiceProvider serviceProvider,
            PythonServerService pythonService,
            AIFeaturesApiService ocrService)
            : base(tenantService, serviceProvider)
        {
            _pythonService = pythonService;
        }
        [HttpPost("Crawlwebsite")]
        public async Task<ActionResult<string>> CrawlWebsite([FromBody]
            CrawlWebsiteRequest crawlWebsiteRequest, [FromQuery] int timeout, [FromQuery] CancellationToken cancellationToken)
        {
            return await _pythonService.CrawlWebsiteAsync(crawlWebsiteRequest, cancellationToken);
        }

        [HttpPost("SplitText")]
        public async Task<ActionResult<string>> SplitText(SplitTextRequest splitTextRequest, [FromQuery] CancellationToken cancellationToken)
        {
            return await _pythonService.SplitTextAsync(splitTextRequest, cancellationToken);
        }

        [HttpPost("CheckPdfType")]
        public async Task<ActionResult<string>> CheckPdfType(CheckPDFTypeRequest textConverterRequest)
        {
            return await _pythonService.CheckPdfType(textConverterRequest);
        }

        [HttpPost("ConvertTextToPdf")]
        public async Task CreatePdfUsingAnnotations(TextToPdfRequest TextToPdfRequest, [FromQuery] CancellationToken cancellationToken)
        {
            // Actions declared as plain Task send no body: once the service call completes,
            // ASP.NET Core answers with an empty 200, and any exception from the service
            // propagates out of the action.
            await _pythonService.CreatePdfUsingAnnotationsAsync(TextToPdfRequest, cancellationToken);
        }

        [HttpPost("SplitPdf")]
        public async Task SavePagesAsImages(ModelConverterRequestBase request, [FromQuery] CancellationToken cancellationToken)
        {
            await _pythonService.SavePagesAsImages(request, cancellationToken);
        }

        [HttpPost("ExtractTextFromOCRedPdf")]
        public async Task<string> ExtractTextFromOCRedPdf(PDFToExeRequest request, [FromQuery] CancellationToken cancellationToken)
        {
            return await _pythonService.ExtractTextFromOCRedPdf(request, cancellationToken);
        }

        [HttpPost("FileToText")]
        public async Task<ActionResult<string>> FileToText(FileConverterRequest textConverterRequest, [FromQuery] CancellationToken cancellationToken)
        {
            // The header literally named "Headers" must carry a JSON object of name/value pairs;
            // for example {"Accept":"text/plain"} becomes a one-entry dictionary passed to the
            // service. Malformed JSON makes JsonConvert throw before the service is called.
            if (Request.Headers.TryGetValue("Headers", out var headers))
            {
                var dictHeaders = JsonConvert.DeserializeObject<Dictionary<string, string>>(headers);
                return await _pythonService.FileToTextAsync(textConverterRequest, cancellationToken, dictHeaders);
            }
            // Without that header, the overload that takes no header values is used.
            return await _pythonService.FileToTextAsync(textConverterRequest, cancellationToken);
        }
    }
}
