/*
 * Forwards prompt-generation requests to LLMClientService. One endpoint builds a prompt from a
 * GeneratePromptModel, and the other builds a revised prompt from a GenerateRevisedPromptModel.
 * Each returns the service's string as the action result. Apart from the tenant base, the
 * controller holds only the injected service.
 */
using Selmerel.DataTransfer;
using Selmerel.TransferServiceSkeleton.Controllers;
using Selmerel.TransferServiceSkeleton.Services;
using Selmerel.Core;
using Microsoft.AspNetCore.Mvc;
using System.Threading.Tasks;
using ServiceProvider = Selmerel.TransferServiceSkeleton.Services.ServiceProvider;

namespace Selmerel.TransferServiceWebApi.Controllers
{
    [Route("api/LlmClient")]
    [ApiController]
    public class LLMClientController : ApiControllerBaseWithTenant
    {
        private readonly LLMClientService _llmClientService;

        public LLMClientController(IProvidesHost tenantService, ServiceProvider serviceProvider, LLMClientService llmClientService)
            : base(tenantService, serviceProvider)
        {
            _llmClientService = llmClientService;
        }

        [HttpPost("GenerateRevisedPrompt")]
        public async Task<ActionResult<string>> GenerateRevisedPrompt([FromBody] GenerateRevisedPromptModel generateRevisedPromptModel)
        {
            // The string converts implicitly to ActionResult<string>, so it is returned as a 200
            // response body.
            return await _llmClientService.GenerateRevisedPrompt(generateRevisedPromptModel);
        }

        [HttpPost("GeneratePrompt")]
        public async Task<ActionResult<string>> GeneratePrompt([FromBody] GeneratePromptModel generatePromptModel)
        {
            return await _llmClientService.GeneratePrompt(generatePromptModel);
        }

    }
}
