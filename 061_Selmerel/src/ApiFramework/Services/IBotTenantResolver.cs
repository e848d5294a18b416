using System.Threading;
using System.Threading.Tasks;
using Selmerel.DataContracts.Chat;
using Microsoft.Bot.Builder;
using Microsoft.Bot.Schema;

namespace Selmerel.ApiFramework.Services;

/// <summary>
/// Interface for resolving tenant information from bot messages
/// </summary>
public interface IBotTenantResolver
{
    /// <summary>
    /// Resolves tenant information from a bot message and channel
    /// </summary>
    /// <param name="turnContext">The Bot Framework turn context</param>
    /// <param name="channel">The bot channel</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>Tenant resolution result</returns>
    Task<TenantResolutionResult> ResolveTenantAsync(ITurnContext<IMessageActivity> turnContext, BotChannel channel, CancellationToken cancellationToken = default);

    /// <summary>
    /// Resolves tenant information by organization identifier
    /// </summary>
    /// <param name="organizationId">Email address or organization identifier</param>
    /// <returns>Tenant resolution result</returns>
    Task<TenantResolutionResult> ResolveTenantByOrganizationIdAsync(string organizationId);
}
