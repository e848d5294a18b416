/*
 * Bot Framework endpoints for a bot app. Incoming activities get their app id from the bearer
 * token's payload or from the aud claim. They are matched to credentials from the vault context
 * and processed by a cloud adapter created for those credentials. The token endpoint exchanges the
 * WebChat secret for a Direct Line token. The agents endpoint lists a tenant's Teams bot
 * assistants by organization.
 */
using System.Security.Claims;
using System.Text.Json;
using Selmerel.ApiFramework;
using Selmerel.ApiFramework.Adapters;
using Selmerel.ApiFramework.Services;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Chat;
using Selmerel.Events.ErrorEvents;
using Selmerel.DataTransfer;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Bot.Builder;
using Microsoft.Bot.Builder.Integration.AspNet.Core;
using System.Net.Http.Headers;
using Selmerel.Core;

namespace Selmerel.TransferServiceSkeleton.Controllers
{

    [ApiController]
    [Route("bot")]
    public class BotController : ApiControllerBase
    {
        private readonly CustomCloudAdapterFactory _adapterFactory;
        private readonly IBotTenantResolver _tenantResolver;
        private  IBot _bot;
        

        public BotController(
            CustomCloudAdapterFactory adapterFactory,
            IBotTenantResolver tenantResolver,
            IBot bot)
        {
            _adapterFactory = adapterFactory;
            _tenantResolver = tenantResolver;
            _bot = bot;
        }

        public string BaseUri => $"{Request.Scheme}://{Request.Host}{Request.PathBase}";

        [HttpPost("messages")]
        public async Task PostAsync()
        {
            try
            {
                // Get the authorization header
                var authorizationHeader = Request.Headers.Authorization.FirstOrDefault();
                // Lookup order is appid, then azp, then a string aud from the token payload, and
                // finally the aud claim of the authenticated user.
                string appId = string.Empty;

                if (!string.IsNullOrEmpty(authorizationHeader) && authorizationHeader.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
                {
                    // Removes the seven-character prefix matched case-insensitively above, plus
                    // any surrounding spaces.
                    var token = authorizationHeader.Substring("Bearer ".Length).Trim();
                    appId = ExtractAppIdFromToken(token);
                }

                // Fallback to claims if AppId not retrieved from JWT
                if (string.IsNullOrEmpty(appId))
                {
                    appId = Request.HttpContext.User.Claims
                        .FirstOrDefault(c => c.Type == "aud")?.Value;
                }

                if (string.IsNullOrEmpty(appId))
                {
                    // Without an app id the request ends with 401 here. The result is written
                    // straight to the response because the action returns nothing.
                    await Unauthorized("Invalid or missing AppId in authorization header or claims.").ExecuteResultAsync(ControllerContext);
                    return;
                }

                // Only the configured bot's app id has a secret here. Any other id goes to
                // GetBotByAppId, which throws, so the request ends in the catch block with a 500.
                var isSelmerelBot = AzureVaultContext.SelmerelBotAppKey == appId;
                var currentAppId = appId;
                var currentAppSecret = isSelmerelBot ? AzureVaultContext.SelmerelBotSecretKey : GetBotByAppId(currentAppId);

                // Validate credentials
                if (string.IsNullOrEmpty(currentAppId) || string.IsNullOrEmpty(currentAppSecret))
                {
                    await Unauthorized("Credentials not found for the provided AppId.").ExecuteResultAsync(ControllerContext);
                    return;
                }

                // Create and configure the adapter
                var adapter = _adapterFactory.CreateAdapter(currentAppId, currentAppSecret);

                // Process the incoming activity
                await adapter.ProcessAsync(Request, Response, _bot);
            }
            catch (Exception ex)
            {
                // Every failure is raised as a handled-exception event. A 500 is written only if
                // the response has not started, since status and headers can't change after that.
                JaldaLinContext.EventManager.RaiseEvent(new HandledExceptionEvent(ex));
                // Handle other exceptions
                if (!Response.HasStarted)
                {
                    await StatusCode(500, "An internal server error occurred.").ExecuteResultAsync(ControllerContext);
                }
            }
        }

        private string GetBotByAppId(string id)
        {
            throw new NotImplementedException("Custom bots are not supported currently");
        }

        /// <summary>
        /// Extracts the AppId (appid or azp claim) from a JWT token.
        /// </summary>
        /// <param name="token">The JWT token from the Authorization header.</param>
        /// <returns>The extracted AppId or null if not found.</returns>
        private string ExtractAppIdFromToken(string token)
        {
            try
            {
                // Split the JWT into its parts (header, payload, signature)
                var parts = token.Split('.');
                // Anything that isn't three dot-separated parts is not treated as a JWT.
                if (parts.Length != 3)
                {
                    return null;
                }

                // Decode the payload (base64url)
                var payload = parts[1].Replace('-', '+').Replace('_', '/');
                var decodedBytes = Convert.FromBase64String(payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '='));
                var decodedJson = System.Text.Encoding.UTF8.GetString(decodedBytes);

                // Parse the JSON payload
                using var jsonDoc = JsonDocument.Parse(decodedJson);
                var root = jsonDoc.RootElement;

                // Try to find "appid" or "azp" claims
                if (root.TryGetProperty("appid", out var appIdElement))
                {
                    return appIdElement.GetString();
                }
                if (root.TryGetProperty("azp", out var azpElement))
                {
                    return azpElement.GetString();
                }

                // Fallback to "aud" if no appid or azp
                if (root.TryGetProperty("aud", out var audElement) && audElement.ValueKind == JsonValueKind.String)
                {
                    return audElement.GetString();
                }

                return null;
            }
            catch
            {
                // Bad base64, invalid JSON or a non-string appid or azp make this return null,
                // letting the caller fall back to claims.
                return null;
            }
        }

        [HttpGet("token")]
        public async Task<IActionResult> GetToken(string appId)
        {
            // Same id check as PostAsync, but the WebChat secret is used; other ids reach
            // GetBotByAppId, whose exception is not caught here.
            var isSelmerelBot = AzureVaultContext.SelmerelBotAppKey == appId;
            var currentAppId = appId;
            var currentAppSecret = isSelmerelBot ? AzureVaultContext.SelmerelBotWebChatSecretKey : GetBotByAppId(currentAppId);

            // Step 1: Exchange WebChat secret for Direct Line token
            using var client = new HttpClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", currentAppSecret);
            // The secret goes out as bearer credentials with no body. The Direct Line response
            // body is returned as JSON whatever its status code.
            var response = await client.PostAsync("https://directline.botframework.com/v3/directline/tokens/generate", null);
            var content = await response.Content.ReadAsStringAsync();

            // Step 2: Return the Direct Line token and WebSocket URL to the client
            return Content(content, "application/json");
        }

        [HttpGet("get-agents")]
        public async Task<List<BotAssistantDTO>> GetBotAssistants(string organizationId, string appId)
        {
            var tenant = await _tenantResolver.ResolveTenantByOrganizationIdAsync(organizationId);
            
            // An unresolved organization ends the request with an exception carrying the
            // resolver's message.
            if (!tenant.IsSuccessful)
            {
                throw new InvalidOperationException(tenant.ErrorMessage);
            }
            
            var host = JaldaLinContext.GetInstance(tenant.TenantInfo?.Name);
            // Only Teams-channel assistants with the given app id are requested.
            var filter = new BotAssistantFilter
            {
                AppId = appId,
                BotChannel = BotChannelEnum.Teams
            };
            
            var persister = new BotAssistantPersister(host);
            var assistants = persister.GetAssistantsByFilter(filter);
            
            // Map to DTOs, hiding the password
            var result = assistants?.Select(bot => new BotAssistantDTO
            {
                AppId = bot.AppId == null ? string.Empty : bot.AppId,
                ArtifactPath = bot.ArtifactPath,
                BotChannel = bot.BotChannel,
                BotType = bot.BotType
            }).ToList();
            
            return result ?? new List<BotAssistantDTO>();
        }
    }
}
