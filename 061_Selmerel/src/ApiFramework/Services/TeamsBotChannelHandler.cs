/*
 * Connects the Teams channel to the bot layer. Incoming messages become a bot DTO that carries the
 * sender's Teams email and, when a matching assistant is configured, its artifact path. Outgoing
 * replies are posted as message activities to the Teams conversation REST endpoint. The assistant
 * lookup uses the current tenant's host and filters by app id, the Teams channel and the bot type
 * derived from the app id.
 */
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Chat;
using Selmerel.DataTransfer;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.AiAgent.Utils;
using Microsoft.AspNetCore.Http;
using Microsoft.Bot.Builder;
using Microsoft.Bot.Builder.Teams;
using Microsoft.Bot.Connector.Authentication;
using Microsoft.Bot.Schema;
using Newtonsoft.Json;

namespace Selmerel.ApiFramework.Services
{
    public class TeamsBotChannelHandler : BotChannelHandler
    {
        private readonly HttpClient _httpClient;
        public override BotChannel Channel => BotChannel.Teams;

        /// <summary>
        /// Base URL of the Teams connector service; the conversation and activities segments are
        /// appended on each send.
        /// </summary>
        private readonly string _teamsBaseUrl = "https://smba.trafficmanager.net/amer";

        public TeamsBotChannelHandler()
        {
            _httpClient = new HttpClient();
        }
        /// <summary>
        /// The sender's email comes from a Teams member lookup on the activity's From id, not from
        /// the activity itself. Only the first assistant returned is used. If it has no artifact
        /// path, or nothing matches, the DTO is built without one.
        /// </summary>
        public override async Task<BotDTO> ProcessMessageActivityAsync(ITurnContext<IMessageActivity> turnContext,
            string appId, CancellationToken cancellationToken = default)
        {
            var data = await TeamsInfo.GetMemberAsync(turnContext, turnContext.Activity.From.Id, cancellationToken);
            var email = data.Email;
            var server = JaldaLinContext.GetInstance(TenantContext.TenantName);
            var botType = BotHelpers.GetBotTypeByAppId(appId);
            var assistants = new BotAssistantPersister(server).GetAssistantsByFilter(new BotAssistantFilter
            {
                AppId = appId,
                BotChannel = BotChannelEnum.Teams,
                BotType = botType
            })?.FirstOrDefault();
            
            if (assistants?.ArtifactPath != null)
            {
                var service = BuildBotDto(turnContext, appId, email);
                service.ArtifactPath = assistants.ArtifactPath;
                return service;
            }
            return BuildBotDto(turnContext, appId, email);
        }
        /// <summary>
        /// Nothing is sent, and no error is raised, when the conversation id or app id is null or
        /// empty.
        /// </summary>
        public override async Task SendMessageAsync(string message, string conversationId, string token,
            string recipientId, string? appId = null, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrEmpty(conversationId) || string.IsNullOrEmpty(appId))
            {
                return;
            }

            // The activity is sent from the app id; recipientId is not placed in the payload.
            var payload = new
            {
                type = "message",
                from = new { id = appId },
                text = message
            };

            var contentPayload = new StringContent(JsonConvert.SerializeObject(payload), Encoding.UTF8, "application/json");
            var request = new HttpRequestMessage(HttpMethod.Post,
                _teamsBaseUrl + "/v3/conversations/" + conversationId + "/activities") { Content = contentPayload };
            request.Headers.Authorization =
                new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);

            HttpResponseMessage response =
                await _httpClient.SendAsync(request, cancellationToken);

            // Any non-success status throws CPException with the status code; the response body is
            // not read.
            if (!response.IsSuccessStatusCode)
            {
                throw new CPException($"Failed to send message to Teams. Status code: {response.StatusCode}");
            }
        }
    }
}
