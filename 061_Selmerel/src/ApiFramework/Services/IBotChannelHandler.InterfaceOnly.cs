/*
 * Per-channel bot handler contract. Each implementation names its BotChannel, which is the key
 * IChannelHandlerFactory uses to register and look it up. It turns an incoming message activity
 * for an app ID into a BotDTO and sends text to a conversation recipient using a token.
 */
using System.Threading;
using System.Threading.Tasks;
using Selmerel.DataContracts.Chat;
using Microsoft.Bot.Builder;
using Microsoft.Bot.Schema;

namespace Selmerel.ApiFramework.Services;

public interface IBotChannelHandler
{
    BotChannel Channel { get; }
    Task<BotDTO> ProcessMessageActivityAsync(ITurnContext<IMessageActivity> turnContext, string appId, CancellationToken cancellationToken = default);
    
    Task SendMessageAsync(string message, 
        string conversationId, 
        string token, 
        string recipientId, 
        string appId = null, 
        CancellationToken cancellationToken = default);
} 
