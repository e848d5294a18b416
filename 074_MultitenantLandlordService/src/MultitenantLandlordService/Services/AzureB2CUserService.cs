/*
 * Finds a directory user through Microsoft Graph by a sign-in identity whose issuer is the
 * configured tenant's onmicrosoft.com domain, then deletes that user by object ID. The Graph
 * client is built once, from the client-secret credentials in the configuration.
 */
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using Azure.Identity;
using Microsoft.Graph;
using Microsoft.Graph.Users;
using Microsoft.Kiota.Abstractions.Serialization;

namespace MultitenantLandlordService.Services;

public class AzureB2CUserService : IAzureB2CUserService
{
    private readonly GraphServiceClient _graphClient;

    private readonly string? _tenantName;

    public AzureB2CUserService(AppConfig appConfig)
    {
        var azureAppSettings = appConfig.AzureB2CEntraIdConfig;
        var options = new ClientSecretCredential(azureAppSettings?.TenantId, azureAppSettings?.ClientId, azureAppSettings?.ClientSecret);
        _graphClient = new GraphServiceClient(options);
        _tenantName = azureAppSettings?.TenantName;
    }

    public async Task<bool> DeleteUserByEmailAsync(string email)
    {
        // Single quotes are doubled because the OData filter wraps the value in quotes, so o'neil
        // is sent as o''neil.
        var escapedEmail = email?.Replace("'", "''");
        var users = await _graphClient.Users.GetAsync(r => r.QueryParameters.Filter = $"identities/any(id:id/issuerAssignedId eq '{escapedEmail}' and id/issuer eq '{_tenantName}.onmicrosoft.com')");
        // Only the first match is deleted. No match returns false without any delete call.
        var objectId = users?.Value?.FirstOrDefault()?.Id;
        if (string.IsNullOrEmpty(objectId))
        {
            return false;
        }

        // Delete the user by their Object ID
        await _graphClient.Users[objectId].DeleteAsync();
        return true;
    }
}
