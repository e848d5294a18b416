/*
 * Connects the web chat channel (Bot Framework Direct Line) to the bot layer. Incoming messages
 * become a bot DTO, and replies are posted as message activities to the Direct Line conversation
 * endpoint. Unlike the Teams handler, this one uses the sender's From id as the email. It chooses
 * the assistant by an artifact path that the client sends in the activity's channel data, together
 * with app id, channel and bot type.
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
using Microsoft.Bot.Connector.Authentication;
using Microsoft.Bot.Schema;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Selmerel.ApiFramework.Services
{
    public class WebChatBotChannelHandler : BotChannelHandler
    {
        private readonly HttpClient _httpClient;
        public override BotChannel Channel => BotChannel.WebChat;

        /// <summary>
        /// Base URL of the Direct Line service; the conversation and activities segments are
        /// appended on each send.
        /// </summary>
        private readonly string _webChatBaseUrl = "https://directline.botframework.com";

        public WebChatBotChannelHandler()
        {
            _httpClient = new HttpClient();
        }
        public override async Task<BotDTO> ProcessMessageActivityAsync(ITurnContext<IMessageActivity> turnContext,
            string appId, CancellationToken cancellationToken = default)
        {
            var activityFrom = turnContext.Activity;
            var userEmail = activityFrom.From.Id;
            
            // Without JSON object channel data, no assistant is looked up and the DTO carries no
            // artifact path. An absent artifactPath key yields null, which is passed into the
            // filter as is.
            if (activityFrom.ChannelData is JObject channelData)
            {
                var artifactPath = channelData.Value<string>("artifactPath");
                var server = JaldaLinContext.GetInstance(TenantContext.TenantName);
                // Gets the first assistant with the given AppId, Artifact Path, BotChannel and BotType
                var botType = BotHelpers.GetBotTypeByAppId(appId);
                var assistants = new BotAssistantPersister(server).GetAssistantsByFilter(new BotAssistantFilter
                {
                    AppId = appId,
                    ArtifactPath = artifactPath,
                    BotChannel = BotChannelEnum.WebChat,
                    BotType = botType
                })?.FirstOrDefault();
           
                // Only the first match is used, and only if it has an artifact path; otherwise the
                // same DTO is returned without one.
                if (assistants?.ArtifactPath != null)
                {
                    var service = BuildBotDto(turnContext, appId, userEmail);
                    service.ArtifactPath = assistants.ArtifactPath;
                    return service;
                } 
            }
            return BuildBotDto(turnContext, appId, userEmail);
        }
        public override async Task SendMessageAsync(string message, string conversationId, string token,
            string recipientId, string? appId = null, CancellationToken cancellationToken = default)
        {
            // Only an empty conversation id stops the send; a null appId is allowed here because
            // it is not used in the payload.
            if (string.IsNullOrEmpty(conversationId))
            {
                return;
            }

            // The recipient id is sent as the sender id of the activity.
            var payload = new
            {
                type = "message",
                from = new { id = recipientId },
                text = message
            };

            var contentPayload = new StringContent(JsonConvert.SerializeObject(payload), Encoding.UTF8, "application/json");
            var request = new HttpRequestMessage(HttpMethod.Post,
                _webChatBaseUrl + "/v3/conversations/" + conversationId + "/activities") { Content = contentPayload };
            request.Headers.Authorization =
                new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);

            HttpResponseMessage response =
                await _httpClient.SendAsync(request, cancellationToken);

            // A non-success status throws CPException with the status code.
            if (!response.IsSuccessStatusCode)
            {
                throw new CPException($"Failed to send message to WebChat. Status code: {response.StatusCode}");
            }
        }
    }
}
