/*
 * Exposes a POST endpoint that passes a query-string endpoint and the raw request body to the AI
 * features service for an OCR call, and returns the service's string result unchanged. The body is
 * not JSON-deserialized: the nested binder reads it as text and wraps it in a StringContent marked
 * as UTF-8 JSON, so the service receives a payload ready to send onward.
 */
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.TransferServiceSkeleton.Services;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Selmerel.DataTransfer;
using ServiceProvider = Selmerel.TransferServiceSkeleton.Services.ServiceProvider;

namespace Selmerel.TransferServiceSkeleton.Controllers
{
    [Route("api/Ai")]
    [ApiController]

    public class AIExternalApiController : ApiControllerBaseWithTenant
    {
        private readonly AIFeaturesApiService _featuresApiService;
        public AIExternalApiController(TenantService tenantService, ServiceProvider serviceProvider, AIFeaturesApiService ocrService)
            : base(tenantService, serviceProvider)
        {
            _featuresApiService = ocrService;
        }

        [HttpPost("PerformGoogleOCRApiCall")]
        public async Task<string> PerformGoogleOCRApiCall(
            [FromQuery] string endpoint,
            [ModelBinder(typeof(StringContentBinder))] StringContent content,
            [FromQuery] CancellationToken cancellationToken)
        {
            return await _featuresApiService.PerformGoogleOCRApiCall(endpoint, content, cancellationToken);
           
        }

        private sealed class StringContentBinder : IModelBinder
        {
            public async Task BindModelAsync(ModelBindingContext bindingContext)
            {
                // The whole request stream is read to a string, and disposing the reader also
                // disposes the body stream it wraps.
                using var reader = new StreamReader(bindingContext.HttpContext.Request.Body);
                var body = await reader.ReadToEndAsync();
                // Binding always succeeds, so an empty body becomes an empty StringContent rather
                // than a model-state error.
                bindingContext.Result = ModelBindingResult.Success(new StringContent(body, System.Text.Encoding.UTF8, "application/json"));
            }
        }
    }
}
