/*
 * Serves three GitBook endpoints: listing spaces, asking a question within one space, and asking
 * across all content. The constructor builds a GitBookProvider from the access token and
 * organization id held in AzureVaultContext and the site id from AppConfig. Each action awaits a
 * single provider call and returns its result as 200 OK. Any exception becomes 404 Not Found, with
 * only the exception message as the body.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.GitBookChatBotService;
using Selmerel.Core.Multitenancy;
using Microsoft.AspNetCore.Mvc;
using ServiceProvider = Selmerel.TransferServiceSkeleton.Services.ServiceProvider;

namespace Selmerel.TransferServiceSkeleton.Controllers
{
    [Route("api/GitBookChatBot")]
    public class GitBookChatBotController : ApiControllerBaseWithTenant
    {
        private readonly GitBookProvider _gitBookProvider;

        public GitBookChatBotController(IProvidesHost tenantService, ServiceProvider serviceProvider, AppConfig appConfig) :
            base(tenantService, serviceProvider)
        {
            // ASP.NET creates a controller for each request by default, so this config is
            // assembled and the AzureVaultContext values are read on every request.
            var gitBookConfig = new GitBookConfig
            {
                ApiAccessToken = AzureVaultContext.GitBookKey,
                OrganizationId = AzureVaultContext.GitBookOrgId,
                SiteId = appConfig.GitBookSiteId
            };

            _gitBookProvider = new GitBookProvider(gitBookConfig);
        }

        [HttpGet("GetGitBookSpaces")]
        public async Task<ActionResult<IEnumerable<GitBookSpaceDTO>>> GetGitBookSpaces()
        {
            try
            {
                var aiDataRequest = await _gitBookProvider.GetAllGitBookSpaces();
                return Ok(aiDataRequest);
            }
            catch (Exception exception)
            {
                return NotFound(exception.Message);
            }
        }

        /// <summary>
        /// The space id is appended straight onto the segment, with no slash, so a POST to
        /// api/GitBookChatBot/AskQuestionInSpaceabc binds spaceId to "abc". The class has no
        /// [ApiController], so the question is bound from the body only because of the explicit
        /// [FromBody].
        /// </summary>
        [HttpPost("AskQuestionInSpace{spaceId}")]
        public async Task<ActionResult<string>> AskQuestionInSpace([FromBody] string question, string spaceId)
        {
            try
            {
                var aiDataRequest = await _gitBookProvider.GetGitBookLensAnswer(question, spaceId);
                return Ok(aiDataRequest);
            }
            catch (Exception exception)
            {
                return NotFound(exception.Message);
            }
        }

        [HttpPost("AskQuestionOnAllContent")]
        public async Task<ActionResult<string>> AskQuestionOnAllContent([FromBody] string question)
        {
            try
            {
                var aiDataRequest = await _gitBookProvider.GetGitBookLensAnswerOnAllContent(question);
                return Ok(aiDataRequest);
            }
            catch (Exception exception)
            {
                return NotFound(exception.Message);
            }
        }
    }
}
