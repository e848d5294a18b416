/*
 * Maps an incoming bot message to a chatbot tenant and reports the outcome as a
 * TenantResolutionResult instead of throwing. ResolveTenantAsync first extracts a user identifier
 * per channel (a Teams email, a Slack email, or the raw sender id), then takes one of two paths.
 * Web chat reads an organization id from the activity's ChannelData, while every other channel
 * looks the user up by email in the multitenant database and follows that user's organization.
 * Both paths pick the tenant through GetChatBotTenantAsync and then check that the user is
 * authorized for it. The lookup helpers catch their own exceptions and return null, which the
 * callers turn into typed error results.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Chat;
using Selmerel.Oql;
using Selmerel.Services;
using Selmerel.Transfer;
using Microsoft.Bot.Builder;
using Microsoft.Bot.Builder.Teams;
using Microsoft.Bot.Schema;
using Microsoft.Extensions.Configuration;
using MultitenantLandlordService.Persisters;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Selmerel.ApiFramework.Services
{
    public class BotTenantResolver : IBotTenantResolver
    {
        public async Task<TenantResolutionResult> ResolveTenantAsync(
            ITurnContext<IMessageActivity> turnContext,
            BotChannel channel,
            CancellationToken cancellationToken = default)
        {
            try
            {
                var userIdentifier = await ExtractUserIdentifierAsync(turnContext, channel, cancellationToken);
                // An empty identifier, for example a Teams member with no email, rejects the turn
                // as InvalidRequest before any database work.
                if (string.IsNullOrEmpty(userIdentifier))
                {
                    return CreateErrorResult(TenantResolutionErrorType.InvalidRequest, 
                        "Could not extract user identifier from message");
                }

               // For web chat the identifier is used only for the authorization check; the tenant
               // comes from ChannelData, not from a user record.
               if (channel == BotChannel.WebClient)
                {
                    return await ResolveWebChatTenantAsync(turnContext, userIdentifier);
                }

                return await ResolveStandardTenantAsync(userIdentifier);
            }
            catch (Exception ex)
            {
                // This catches what the helpers let through, such as a FormatException from
                // Guid.Parse on an empty or malformed organizationId, and reports it as
                // SystemError carrying the exception text.
                return CreateErrorResult(TenantResolutionErrorType.SystemError, 
                    $"Error resolving tenant: {ex.Message}");
            }
        }

      
        private async Task<TenantResolutionResult> ResolveWebChatTenantAsync(
            ITurnContext<IMessageActivity> turnContext, 
            string userIdentifier)
        {
            // ChannelData must have been deserialized as a JObject; a null or any other shape is
            // rejected.
            if (!(turnContext.Activity.ChannelData is JObject channelData))
            {
                return CreateErrorResult(TenantResolutionErrorType.InvalidRequest, "ChannelData is missing");
            }
            string? organizationId = channelData.Value<string>("organizationId");
            // Only a missing key is caught here; an empty or non-GUID value reaches Guid.Parse,
            // throws, and surfaces as SystemError from ResolveTenantAsync.
            if (organizationId == null)
            {
                return CreateErrorResult(TenantResolutionErrorType.OrganizationNotFound, 
                    "Missing organizationId in ChannelData. Cannot resolve chatbot tenant.");
            }
            var result = await ResolveTenantByOrganizationIdAsync(organizationId);
            // Authorization is checked only when a tenant was found; a failed lookup is returned
            // unchanged. The success result passed back has no User or UserId set, unlike the
            // standard path.
            if (result.IsSuccessful)
            {
                // The persister is opened on the resolved tenant's ServerDbInfo, so the
                // authorization check runs against that tenant's server database.
                TenantUserPersister tp = new TenantUserPersister(result.TenantInfo.ServerDbInfo);
                var isUserAuthorize = tp.CheckIfUserIsAuthorizeForTenant(result.TenantInfo, userIdentifier);
                if (isUserAuthorize == false)
                {
                    return CreateErrorResult(TenantResolutionErrorType.UserNotAuthorized,
                        $"User {userIdentifier} is not authorized for tenant: {result.TenantInfo.Name}");
                }
            }
            return result;
        }

        private async Task<TenantResolutionResult> ResolveStandardTenantAsync(string userIdentifier)
        {
            // The identifier is treated as an email; for channels that fell back to the sender id,
            // that id is matched as-is after uppercasing.
            var user = await FindUserByEmailAsync(userIdentifier);
            if (user == null)
            {
                return CreateErrorResult(TenantResolutionErrorType.UserNotFound, 
                    $"User not found: {userIdentifier}");
            }

            // Guid.Empty is treated the same as a missing organization id.
            if (user.OrganizationId == null || user.OrganizationId == Guid.Empty)
            {
                return CreateErrorResult(TenantResolutionErrorType.OrganizationNotFound, 
                    $"User {userIdentifier} is not associated with any organization");
            }

            var organization = await GetOrganizationAsync(user.OrganizationId.Value);
            if (organization == null)
            {
                return CreateErrorResult(TenantResolutionErrorType.OrganizationNotFound, 
                    $"Organization not found for user: {userIdentifier}");
            }

           
            // Null here covers both no matching tenant and an exception inside the lookup.
            var tenantInfo = GetChatBotTenantAsync(organization);
            if (tenantInfo == null)
            {
                return CreateErrorResult(TenantResolutionErrorType.TenantNotFound, 
                    $"No chatbot tenant configured for organization: {organization.Name}");
            }

            TenantUserPersister tp = new TenantUserPersister(tenantInfo.ServerDbInfo);
            var isUserAuthorize = tp.CheckIfUserIsAuthorizeForTenant(tenantInfo, userIdentifier);
            if (isUserAuthorize == false)
            {
                return CreateErrorResult(TenantResolutionErrorType.UserNotAuthorized,
                    $"User {userIdentifier} is not authorized for tenant: {tenantInfo.Name}");
            }

            // Only this path fills User and UserId on a successful result.
            return new TenantResolutionResult
            {
                IsSuccessful = true,
                TenantInfo = tenantInfo,
                Organization = organization,
                User = user,
                UserId = userIdentifier
            };
        }

        /// <summary>
        /// Resolves the tenant from an organization id alone and performs no user check;
        /// ResolveWebChatTenantAsync adds that check afterwards.
        /// </summary>
        public async Task<TenantResolutionResult> ResolveTenantByOrganizationIdAsync(string organizationId)
        {
            if (organizationId == null)
            {
                return CreateErrorResult(TenantResolutionErrorType.OrganizationNotFound, 
                    "Missing organizationId in ChannelData. Cannot resolve chatbot tenant.");
            }
            // Guid.Parse throws on empty or malformed input rather than returning an error result.
            var organizationGuid = Guid.Parse(organizationId);
            var organization = await GetOrganizationAsync(organizationGuid);

            if (organization == null)
            {
                return CreateErrorResult(TenantResolutionErrorType.OrganizationNotFound, 
                    "The specified organization could not be found.");
            }

            var tenantInfo = GetChatBotTenantAsync(organization);
            if (tenantInfo == null)
            {
                return CreateErrorResult(TenantResolutionErrorType.TenantNotFound, 
                    $"No chatbot tenant configured for organization: {organization.Name}");
            }

            return new TenantResolutionResult
            {
                IsSuccessful = true,
                TenantInfo = tenantInfo,
                Organization = organization
            };
        }

        /// <summary>
        /// Any exception while extracting, such as a null From in the Slack branch, falls back to
        /// the raw sender id, which may itself be null.
        /// </summary>
        private async Task<string?> ExtractUserIdentifierAsync(
            ITurnContext<IMessageActivity> turnContext, 
            BotChannel channel, 
            CancellationToken cancellationToken)
        {
            try
            {
                switch (channel)
                {
                    case BotChannel.Teams:
                        return await ExtractTeamsUserEmailAsync(turnContext, cancellationToken);
                        
                    case BotChannel.Slack:
                        return await ExtractSlackUserId(turnContext);
                     
                    case BotChannel.WebClient:
                        return ExtractWebChatUserId(turnContext);
                        
                    default:
                        return turnContext.Activity.From?.Id;
                }
            }
            catch (Exception)
            {
                return turnContext.Activity.From?.Id;
            }
        }

        private async Task<string?> ExtractTeamsUserEmailAsync(
            ITurnContext<IMessageActivity> turnContext, CancellationToken cancellationToken)
        {
            try
            {
                // Asks Teams for the member's details; a member without an email yields null,
                // while a failed call yields the sender id instead.
                var userinfo = await TeamsInfo.GetMemberAsync(turnContext, turnContext.Activity.From.Id, cancellationToken);
                return userinfo?.Email;
            }
            catch (Exception)
            {
                return turnContext.Activity.From?.Id;
            }
        }

        private async Task<string?> ExtractSlackUserId(ITurnContext<IMessageActivity> turnContext)
        {
            // The Slack API token is read from the activity's ChannelData under ApiToken and
            // passed with the sender id to look up the email.
            string? email = await SlackBotChannelHandler.GetSlackEmailAsync(turnContext.Activity.From.Id, turnContext.Activity.ChannelData?["ApiToken"]?.ToString());

            return email;
        }

        private string? ExtractWebChatUserId(ITurnContext<IMessageActivity> turnContext)
        {
            return turnContext.Activity.From?.Id;
        }

        /// <summary>
        /// The filter compares the uppercased email against NormalizedEmailAddress; with several
        /// matches the first is taken, and any failure is reported as null, which the caller turns
        /// into UserNotFound.
        /// </summary>
        private async Task<User?> FindUserByEmailAsync(string email)
        {
            try
            { 
                    var userPersister = new AUserPersister(JaldaLinContext.MultitenantConfig.TenantDbInfo);
                    var filter = new UserQueryFilter 
                    { 
                        NormalizedEmailAddress = email.ToUpper() 
                    };         
                    
                     // The connection is disposed when the method returns.
                     using var dbConnection = JaldaLinContext.MultitenantConfig.TenantDbInfo.CreateAndOpenConnection(usage: HostConnectionUsage.Internal);
                     var users = userPersister.Query(filter, dbConnection);
                     return users?.FirstOrDefault();         
                         
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Failures return null, which callers report as OrganizationNotFound.
        /// </summary>
        private async Task<Organization?> GetOrganizationAsync(Guid organizationId)
        {
            try
            {
         
                    var organizationPersister = new OrganizationPersister(JaldaLinContext.MultitenantConfig.TenantDbInfo);
                    using var _dbConnection = JaldaLinContext.MultitenantConfig.TenantDbInfo.CreateAndOpenConnection(usage: HostConnectionUsage.Internal);
                    return organizationPersister.GetOrganizationById(organizationId);
                  
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// An explicit ChatBotTenantName on the organization wins; otherwise the first active
        /// tenant whose OrganizationId matches the organization's Id is used. Example: with no name
        /// set and two active tenants for the organization, whichever GetTenants lists first is
        /// chosen.
        /// </summary>
        private TenantInfo? GetChatBotTenantAsync(Organization organization)
        {
            try
            {
                if (!string.IsNullOrEmpty(organization.ChatBotTenantName))
                {
                    return TenantUserPersister.GetTenant(new TenantInfoFilter 
                    { 
                        Name = organization.ChatBotTenantName
                    });
                }                   
                var tenants = TenantUserPersister.GetTenants(new TenantInfoFilter 
                { 
                    OrganizationId = organization.Id.ToString(), 
                    IsActive = true 
                });
                return tenants?.FirstOrDefault();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Error results carry no tenant, organization or user.
        /// </summary>
        private TenantResolutionResult CreateErrorResult(TenantResolutionErrorType errorType, string errorMessage)
        {
            return new TenantResolutionResult
            {
                IsSuccessful = false,
                ErrorType = errorType,
                ErrorMessage = errorMessage
            };
        }
    }
}
