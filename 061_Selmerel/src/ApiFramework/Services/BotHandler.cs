/*
 * Turns an incoming bot message activity into a BotDTO and raises OnMessageReceive with it. The
 * channel id on the activity picks the BotChannel. That channel is used to resolve the tenant and
 * to choose the channel handler that builds the DTO. Tenant data goes into the static
 * TenantContext before the channel handler runs. Failed tenant resolution, a missing agent link
 * and any exception each end the turn with a text reply instead of the event.
 */
using Selmerel.AiService.Services;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts.Chat;
using Microsoft.Bot.Builder;
using Microsoft.Bot.Schema;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System.Security.Claims;

namespace Selmerel.ApiFramework.Services
{
    public class BotHandler : ActivityHandler
    {

        private readonly AppConfig _configuration;
        private readonly IChannelHandlerFactory _channelHandlerFactory;
        private readonly IBotTenantResolver _tenantResolver;
        /// <summary>
        /// Raised once per message that gets past tenant resolution and the agent-link check;
        /// BotHandlerManager subscribes to it.
        /// </summary>
        public event Action<BotDTO> OnMessageReceive;

        public BotHandler
        (
             AppConfig configuration,
             IChannelHandlerFactory channelHandlerFactory,
             IBotTenantResolver tenantResolver
        )
        {
            _configuration = configuration;
            _channelHandlerFactory = channelHandlerFactory;
            _tenantResolver = tenantResolver;
        }

        protected override async Task OnMessageActivityAsync(ITurnContext<IMessageActivity> turnContext, CancellationToken cancellationToken)
        {
            try
            {
                var appId = GetAppIdFromTurnContext(turnContext);
                var channelId = turnContext.Activity.ChannelId;
                // Maps the activity's channel id string to the BotChannel member whose description
                // matches it.
                var channelType = (BotChannel)EnumProcessor.GetValueForDescription(typeof(BotChannel), channelId);

                var tenantResolution = await _tenantResolver.ResolveTenantAsync(turnContext, channelType, cancellationToken);

                // A failed resolution only stops the turn outside debug and monolith modes; in
                // those modes processing goes on, and TenantInfo may be null so the tenant context
                // is left as it was.
                if (!tenantResolution.IsSuccessful && !JaldaLinContext.IsDebug && !JaldaLinContext.RunMonolithServer)
                {
                    await SendErrorResponseAsync(turnContext, tenantResolution, cancellationToken);
                    return;
                }

                if (tenantResolution.TenantInfo != null)
                {
                    TenantContext.TenantName = tenantResolution.TenantInfo.Name;
                    // The auth token is only captured when the activity carries a service URL.
                    if(turnContext.Activity.ServiceUrl != null)
                    {
                        TenantContext.AuthToken = ExtractAuthTokenFromActivity(turnContext);
                    }
                }

                var channelHandler = _channelHandlerFactory.GetHandler(channelType);
                var botDTO = await channelHandler.ProcessMessageActivityAsync(turnContext, appId, cancellationToken);

                // WebChat is exempt; every other channel needs an ArtifactPath from the channel
                // handler, otherwise the user gets the linking instruction and no event is raised.
                if (botDTO.ArtifactPath == null && channelType != BotChannel.WebChat)
                {
                    await SendCustomErrorResponseAsync(turnContext, "Please link your Agent with Bot from \"General Settings -> Bot Deployment\" Screen", cancellationToken);
                    return;
                }

                // The resolver's user id replaces whatever the channel handler set, but only when
                // it is non-empty.
                if (!string.IsNullOrEmpty(tenantResolution.UserId))
                {
                    botDTO.UserId = tenantResolution.UserId;
                }

                OnMessageReceive?.Invoke(botDTO);
                await Task.CompletedTask;
            }
            catch (Exception ex)
            {
                // A generic error text is sent to the user before the exception is rethrown.
                // The exception text itself is not shown to chat users.
                await SendGenericErrorResponseAsync(turnContext, cancellationToken);
                // The new CPException carries only ex.Message, not the original exception object.
                throw new CPException("Error processing message activity " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the "aud" claim of the ClaimsIdentity stored under "BotIdentity" in turn state,
        /// or null when the identity, its claims or that claim is absent.
        /// </summary>
        private string GetAppIdFromTurnContext(ITurnContext turnContext)
        {
            var claimsIdentity = turnContext.TurnState.Get<ClaimsIdentity>("BotIdentity");

            return claimsIdentity?.Claims != null
                ? claimsIdentity.Claims.FirstOrDefault(claim => claim.Type == "aud")?.Value
                : null;
        }

        /// <summary>
        /// Reads the "Authorization" value from turn state; for example "Bearer abc" gives "abc".
        /// Replace removes every case-insensitive occurrence of "Bearer" anywhere in the string,
        /// not just a prefix. Empty or missing values give null.
        /// </summary>
        private string ExtractAuthTokenFromActivity(ITurnContext turnContext)
        {
            var authTokenValue = turnContext.TurnState.Get<string>("Authorization");

            if (!string.IsNullOrEmpty(authTokenValue))
            {
                // Remove "Bearer" and trim any spaces
                return authTokenValue.Replace("Bearer", "", StringComparison.OrdinalIgnoreCase).Trim();
            }

            return null;
        }

        private async Task SendErrorResponseAsync(ITurnContext turnContext, TenantResolutionResult tenantResolution, CancellationToken cancellationToken)
        {
            // Each resolution error type gets its own user-facing text; any other value falls
            // through to the default message.
            var errorMessage = tenantResolution.ErrorType switch
            {
                TenantResolutionErrorType.UserNotFound =>
                    "I'm sorry, but I couldn't find your user account. Please make sure you're registered in the system.",
                TenantResolutionErrorType.OrganizationNotFound =>
                    "I'm sorry, but I couldn't find your organization. Please contact your administrator.",
                TenantResolutionErrorType.TenantNotFound =>
                    "I'm sorry, but no chatbot tenant is configured for your organization. Please contact your administrator.",
                TenantResolutionErrorType.UserNotAuthorized =>
                    "I'm sorry, but you don't have permission to use this chatbot. Please contact your administrator.",
                TenantResolutionErrorType.InvalidRequest =>
                    "I'm sorry, but I couldn't identify you from your message. Please try again.",
                TenantResolutionErrorType.SystemError =>
                    "I'm sorry, but there was a technical error. Please try again later or contact support.",
                _ =>
                    "I'm sorry, but I couldn't process your request. Please try again later or contact support."
            };

            var replyText = errorMessage;

            await turnContext.SendActivityAsync(MessageFactory.Text(replyText), cancellationToken);
        }

        private async Task SendCustomErrorResponseAsync(ITurnContext turnContext, string errorMessage, CancellationToken cancellationToken)
        {
            var replyText = errorMessage;

            await turnContext.SendActivityAsync(MessageFactory.Text(replyText), cancellationToken);
        }

        /// <summary>
        /// Used only by the catch block of OnMessageActivityAsync, so the user gets a reply even
        /// when the turn fails.
        /// </summary>
        private async Task SendGenericErrorResponseAsync(ITurnContext turnContext, CancellationToken cancellationToken)
        {
            var replyText =
                "I'm sorry, but there was an error processing your message. Please try again later or contact support.";
            await turnContext.SendActivityAsync(MessageFactory.Text(replyText), cancellationToken);
        }
    }
}
