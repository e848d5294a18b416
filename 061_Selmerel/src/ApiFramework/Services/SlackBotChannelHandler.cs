/*
 * Handles Slack messages for the bot. For each incoming message it looks up the sender's email
 * through Slack's users.info API, records the bot token and sender for that conversation id in an
 * in-memory map, then builds the bot DTO with the email or the Slack user id. Replies are posted
 * through chat.postMessage using the stored token, so a reply works only for a conversation this
 * instance has already received.
 */
using Microsoft.Bot.Builder;
using Microsoft.Bot.Schema;
using Selmerel.Core;
using Selmerel.DataContracts.Chat;
using System.Collections.Concurrent;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Selmerel.ApiFramework.Services
{
    public class SlackBotChannelHandler : BotChannelHandler
    {
        private readonly HttpClient _httpClient;
        public override BotChannel Channel => BotChannel.Slack;

        /// <summary>
        /// In-memory store of the latest token and sender for each conversation id, held per
        /// handler instance; nothing shown here removes entries.
        /// </summary>
        ConcurrentDictionary<string, SlackConversation> slackTempStore = new ConcurrentDictionary<string, SlackConversation>();

        public SlackBotChannelHandler()
        {
            _httpClient = new HttpClient();
        }
        public async override Task<BotDTO> ProcessMessageActivityAsync(ITurnContext<IMessageActivity> turnContext, string appId, CancellationToken cancellationToken = default)
        {
            var slackUserId = turnContext.Activity.From.Id;

            // The ApiToken value from channel data serves both the email lookup and, through the
            // store, later replies.
            var email = await GetSlackEmailAsync(slackUserId, turnContext.Activity.ChannelData?["ApiToken"]?.ToString());

            slackTempStore.AddOrUpdate(
                turnContext.Activity.Conversation.Id,
                new SlackConversation
                {
                    BotToken = turnContext.Activity.ChannelData?["ApiToken"]?.ToString(),
                    UserId = turnContext.Activity.From.Id
                },
                (key, oldValue) => {
                    // For a conversation already in the store, the existing record is changed in
                    // place, so the newest message's token is the one used for replies.
                    oldValue.BotToken = turnContext.Activity.ChannelData?["ApiToken"]?.ToString();
                    oldValue.UserId = turnContext.Activity.From.Id;
                    return oldValue;
                });
            
            // Falls back to the raw Slack user id when the lookup returns no email.
            return BuildBotDto(turnContext, appId, email ?? slackUserId);
        }

        public async static Task<string?> GetSlackEmailAsync(string slackUserId, string botToken)
        {
            using var client = new HttpClient();
            client.DefaultRequestHeaders.Authorization =
                new AuthenticationHeaderValue("Bearer", botToken);

            // Slack user ID format: U12345678:T12345678 -> we only need user part
            var response = await client.GetAsync($"https://slack.com/api/users.info?user={slackUserId.Split(':')[0]}");
            var json = JsonDocument.Parse(await response.Content.ReadAsStringAsync());

            // Only an ok:true reply yields the email; a missing user, profile or email property
            // makes GetProperty throw.
            if (json.RootElement.GetProperty("ok").GetBoolean())
            {
                var email = json.RootElement
                                .GetProperty("user")
                                .GetProperty("profile")
                                .GetProperty("email")
                                .GetString();

                return email;
            }

            return null;
        }

        public async override Task SendMessageAsync(string message, string conversationId, string token, string recipientId, string appId = null, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrEmpty(conversationId)) return;

            // Throws KeyNotFoundException unless ProcessMessageActivityAsync stored this
            // conversation id earlier on this instance.
            SlackConversation slackConversation = slackTempStore[conversationId];

            var conversationParts = conversationId?.Split(':');

            // The channel is the last colon-separated segment, so "A:B:C" posts to "C".
            var payload = new
            {
                channel = conversationParts[conversationParts.Length - 1],
                text = message
            };

            var content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(payload), Encoding.UTF8, "application/json");

            var request = new HttpRequestMessage(HttpMethod.Post, "https://slack.com/api/chat.postMessage") { Content = content };
            request.Headers.Authorization =
                new AuthenticationHeaderValue("Bearer", slackConversation.BotToken);

            var response = await _httpClient.SendAsync(request, cancellationToken);
            // A non-success HTTP status becomes a CPException carrying the status code.
            if (!response.IsSuccessStatusCode)
            {
                throw new CPException($"Failed to send message to Slack. Status code: {response.StatusCode}");
            }
        }
    }
}
