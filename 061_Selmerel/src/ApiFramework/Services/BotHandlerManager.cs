/*
 * Links bot conversations to AI agent messages through conversationDict, keyed by client id.
 * BotHandler's OnMessageReceive records or refreshes a client's conversation and, when there is
 * text, raises MessageReceived with an AiAgentMessage. SendMessageAsync looks up the same record,
 * gets a bearer token for non-WebChat channels through a client-credentials request, and hands the
 * text to the channel handler. A client can therefore only be answered after one of its incoming
 * messages has been recorded. RemoveConversation and ClientExists read and change the same
 * dictionary.
 */
using Selmerel.AiService.Services;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Chat;
using Selmerel.DataContracts.Interfaces;
using Selmerel.Transfer.AiAgent;
using Microsoft.Bot.Builder;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Concurrent;
using CommunicationChannelType = Selmerel.DataContracts.Interfaces.CommunicationChannelType;

namespace Selmerel.ApiFramework.Services
{

    public class BotHandlerManager : IBotHandlerManager, IDisposable
    {
        /// <summary>
        /// Only a BotHandler instance gets subscribed; with any other IBot implementation no
        /// incoming messages reach this manager.
        /// </summary>
        private IBot _botHandler;
        private readonly IChannelHandlerFactory _channelHandlerFactory;

        /// <summary>
        /// One HttpClient per manager, used for token requests and released in Dispose.
        /// </summary>
        private readonly HttpClient _httpClient;

        public event Action<object> MessageReceived;
        public CommunicationChannelType ChannelType => CommunicationChannelType.Bot;

        /// <summary>
        /// Entries are changed in place by AddConversation, so every holder of a
        /// BotConversationDetails sees those updates.
        /// </summary>
        private ConcurrentDictionary<Guid, BotConversationDetails> conversationDict = new();

        public BotHandlerManager(IBot botHandler, IChannelHandlerFactory channelHandlerFactory)
        {
            _botHandler = botHandler;
            _channelHandlerFactory = channelHandlerFactory;
            SubscribeEvent();
            _httpClient = new HttpClient();
        }

        private void SubscribeEvent()
        {
            if(_botHandler is BotHandler handler)
            {
                handler.OnMessageReceive += TeamsBotHandler_OnMessageReceive;
            }
        }

        public void ClearMessageReceivedSubscribers()
        {
            // Removes every subscriber at once, not only a particular one.
            MessageReceived = null;
        }

        public bool MessageTypeSupported(AiAgentMessage message)
        {
            // Only Normal and Progress messages are supported; every other AiMessageType is
            // rejected.
            return message.MessageType == AiMessageType.Normal || message.MessageType == AiMessageType.Progress;
        }

        private void TeamsBotHandler_OnMessageReceive(BotDTO botDTO)
        {
            // Without a client id or conversation id nothing is recorded and the message is
            // dropped.
            if (botDTO.ClientId == Guid.Empty || string.IsNullOrEmpty(botDTO.ConversationId))
            {
                return;
            }

            // The conversation is recorded even when the text is empty, so later replies to this
            // client can still be routed.
            AddConversation(botDTO.ClientId, botDTO.ConversationId, botDTO.RecipientId, botDTO.Channel, botDTO.AppId, botDTO.SessionId);

            if (string.IsNullOrEmpty(botDTO.Message))
            {
                return;
            }

            ReceiveMessage(botDTO);
        }

        public async Task SendMessageAsync(AiAgentMessage message, CancellationToken cancellationToken = default)
        {
            if (message.ClientId == Guid.Empty)
            {
                return;
            }

            var conversationDetails = GetConversationDetails(message.ClientId);

            if (conversationDetails == null || string.IsNullOrEmpty(conversationDetails.ConversationId) || string.IsNullOrEmpty(conversationDetails.AppId))
            {
                return;
            }

            // Refreshes the stored record with the outgoing message's session id; a Guid.Empty
            // session id keeps the stored one.
            AddConversation(message.ClientId, conversationDetails.ConversationId, conversationDetails.RecipientId, conversationDetails.Channel, conversationDetails.AppId, message.SessionId);

            // For WebChat the token stays empty rather than null, so the check below does not stop
            // WebChat sends.
            string token = string.Empty;

            if (IsTokenRequired(conversationDetails.Channel))
            {
                token = await GetToken(conversationDetails.AppId);
            }

            // GetToken returns null when the response has no access_token; the message is then
            // skipped without an error.
            if (token == null || message.Message == null)
            {
                return;
            }

            if(message.MessageType == AiMessageType.Progress)
            {
                // Progress text is wrapped in underscores, e.g. "Thinking" becomes "_Thinking_".
                // This changes the caller's message object.
                message.Message = "_" + message.Message + "_";
            }

            var channelHandler = _channelHandlerFactory.GetHandler(conversationDetails.Channel);
            await channelHandler.SendMessageAsync(message.Message, conversationDetails.ConversationId, token, conversationDetails.RecipientId, conversationDetails.AppId, cancellationToken);
        }

        private bool IsTokenRequired(BotChannel channel)
        {
            return channel != BotChannel.WebChat;
        }

        private void ReceiveMessage(BotDTO botDto)
        {
            var conversationDetails = GetConversationDetails(botDto.ClientId);

            if (conversationDetails == null)
            {
                return;
            }

            // AgentName is filled from ArtifactPath as well. Each incoming message gets a new
            // MessageId and is marked as coming from the user.
            var message = new AiAgentMessage
            {
                ClientId = botDto.ClientId,
                Message = botDto.Message,
                SessionId = botDto.SessionId,
                ArtifactPath = botDto.ArtifactPath,
                AgentName = botDto.ArtifactPath,
                UserId = botDto.UserId,
                Source = MessageSource.User,
                MessageId = Guid.NewGuid(),
                BotChannel = botDto.Channel
            };

            MessageReceived?.Invoke(message);
        }

        /// <summary>
        /// A new client gets an entry built from all arguments. For an existing entry, only
        /// ConversationId is always overwritten, AppId only when non-null and SessionId only when
        /// non-empty; RecipientId and Channel keep their first values. For example, an entry with
        /// AppId "a" updated with appId null keeps "a".
        /// </summary>
        private void AddConversation(Guid clientId, string conversationId, string recipientId, BotChannel channel, string? appId = null, Guid sessionId = default)
        {
            var conversationDetails = new BotConversationDetails { ConversationId = conversationId, AppId = appId, SessionId = sessionId, RecipientId = recipientId, Channel = channel };

            conversationDict.AddOrUpdate(clientId, conversationDetails, (key, oldValue) =>
            {
                oldValue.ConversationId = conversationId;

                if (appId != null)
                {
                    oldValue.AppId = appId;
                }

                if (sessionId != Guid.Empty)
                {
                    oldValue.SessionId = sessionId;
                }

                return oldValue;
            });
        }

        private string? GetConversationId(Guid clientId)
        {
            conversationDict.TryGetValue(clientId, out BotConversationDetails? value);

            return value?.ConversationId;
        }

        private BotConversationDetails? GetConversationDetails(Guid clientId)
        {
            conversationDict.TryGetValue(clientId, out BotConversationDetails? value);

            return value;
        }

        /// <summary>
        /// A client id that is not present is ignored.
        /// </summary>
        public void RemoveConversation(Guid clientId)
        {
            conversationDict.TryRemove(clientId, out BotConversationDetails? value);
        }

        public bool ClientExists(Guid clientId)
        {
            return conversationDict.ContainsKey(clientId);
        }

        /// <summary>
        /// Posts a client-credentials form to the Bot Framework token endpoint and returns the
        /// access_token field, or null if the JSON lacks it. Every failure, including a non-success
        /// status and the credential check, is rethrown as a CPException that wraps the cause.
        /// </summary>
        private async Task<string?> GetToken(string appId)
        {
            try
            {
                // Only the app id matching SelmerelBotAppKey has a secret source here. Any other
                // app id goes to GetBotByAppId, which throws, so GetToken fails with CPException.
                bool isSelmerelBot = AzureVaultContext.SelmerelBotAppKey == appId;
                string appPassword = appId;
                string botSecret = isSelmerelBot ? AzureVaultContext.SelmerelBotSecretKey! : GetBotByAppId(appPassword);

                // An empty app id or an empty secret stops the request before anything is sent.
                if(string.IsNullOrEmpty(appId) || string.IsNullOrEmpty(botSecret))
                {
                    throw new CPException("Bot credentials are not properly configured");
                }

                var requestContent = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    { "grant_type", "client_credentials" },
                    { "client_id", appId },
                    { "client_secret", botSecret },
                    { "scope", "https://api.botframework.com/.default" }
                });

                var tokenResponse = await _httpClient.PostAsync("https://login.microsoftonline.com/botframework.com/oauth2/v2.0/token", requestContent);

                if (!tokenResponse.IsSuccessStatusCode)
                {
                    throw new CPException($"Failed to get token. Status code: {tokenResponse.StatusCode}");
                }

                var responseJson = await tokenResponse.Content.ReadAsStringAsync();
                var tokenResponseObject = JsonConvert.DeserializeObject<JObject>(responseJson);

                return tokenResponseObject?["access_token"]?.ToString();
            }
            catch (Exception ex)
            {
                throw new CPException("Error getting authentication token", ex);
            }
        }

        private string GetBotByAppId(string id)
        {
            throw new NotImplementedException("Custom bots are not supported currently");
        }

        public void Dispose()
        {
            _httpClient?.Dispose();
        }
    }

    /// <summary>
    /// Per-client routing record used by BotHandlerManager; a Guid.Empty SessionId means no session
    /// id has been stored yet.
    /// </summary>
    public class BotConversationDetails
    {
        public string ConversationId { get; set; }
        public string? AppId { get; set; }
        public Guid SessionId { get; set; }
        public string RecipientId { get; set; }
        public BotChannel Channel { get; set; }
    }
}
