/*
 * Creates, deletes and queries Azure resource groups, storage accounts and blob containers, and
 * moves SQL databases into an elastic pool, through the Azure Resource Manager and Blob Storage
 * SDKs. Every operation builds a fresh ArmClient from the Entra ID client secret, tenant and
 * subscription read out of AppConfig, so nothing is cached between calls. Container operations
 * look up the storage account first and open a BlobServiceClient with its first access key, so the
 * account must already exist.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using Azure;
using Azure.ResourceManager.Resources;
using Azure.ResourceManager.Sql.Models;
using Azure.Storage.Blobs;
using Azure.ResourceManager.Sql;
using Azure.ResourceManager.Storage.Models;
using Azure.ResourceManager.Storage;
using Azure.Identity;
using Azure.ResourceManager;
using Azure.Core;
using Azure.Core.Extensions;
using Azure.Storage.Blobs.Models;


namespace Selmerel.ApiFramework.Services;

public class MicrosoftCloudResourceManagerService : ICloudResourceManager
{
    private readonly AppConfig _appConfig;

    public MicrosoftCloudResourceManagerService(
        AppConfig appConfig
    )
    {
        _appConfig = appConfig;
    }


    /// <summary>
    /// Creates the resource group in the client's default subscription, or updates it if it already
    /// exists; the location becomes the group's region.
    /// </summary>
    public async Task CreateResourceGroupAsync(string resourceGroupName, string location)
    {
        var client = GetArmClient();
        Console.WriteLine("Azure Client Initialized Successfully");
        var resourceGroupData = new ResourceGroupData(location);
        var subscription = client.GetDefaultSubscriptionAsync().Result;
        // WaitUntil.Started makes the call return as soon as Azure accepts the request, so the
        // group may still be provisioning when the message below is written.
        await subscription.GetResourceGroups().CreateOrUpdateAsync(
            WaitUntil.Started, resourceGroupName, resourceGroupData);
        Console.WriteLine($"Resource group {resourceGroupName} created successfully.");
    }


    /// <summary>
    /// Looks the group up by name in the default subscription, then starts its deletion; nothing is
    /// caught, so errors from the lookup reach the caller.
    /// </summary>
    public async Task DeleteResourceGroupAsync(string resourceGroupName)
    {
        var client = GetArmClient();
        Console.WriteLine("Azure Client Initialized Successfully");
        var subscription = client.GetDefaultSubscriptionAsync().Result;
        await (await subscription.GetResourceGroups().GetAsync(resourceGroupName)).Value.DeleteAsync(WaitUntil
            .Started);
        Console.WriteLine($"Resource group {resourceGroupName} deleted successfully.");
    }

    /// <summary>
    /// Any failure, from the lookup to the creation request, is written to the console and not
    /// rethrown, so the returned task completes normally even when no account was made.
    /// </summary>
    public async Task CreateStorageAccountAsync(string resourceGroupName, string storageAccountName,
        string location)
    {
        try
        {
            var client = GetArmClient();
            Console.WriteLine("Azure Client Initialized Successfully");

            var subscription = await client.GetDefaultSubscriptionAsync();
            var resourceGroup = (await subscription.GetResourceGroups().GetAsync(resourceGroupName)).Value;

            await CreateStorageAccountAsync(resourceGroup, storageAccountName, location);
            Console.WriteLine($"Storage account {storageAccountName} created successfully.");
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Failed to create storage account  {storageAccountName} : {ex.Message}");
        }
    }

    public async Task DeleteStorageAccountAsync(string resourceGroupName, string storageAccountName)
    {
        var client = GetArmClient();
        Console.WriteLine("Azure Client Initialized Successfully");
        var subscription = client.GetDefaultSubscriptionAsync().Result;
        var resourceGroup = (await subscription.GetResourceGroups().GetAsync(resourceGroupName)).Value;

        await (await resourceGroup.GetStorageAccounts().GetAsync(storageAccountName)).Value.DeleteAsync(WaitUntil
            .Started);
        Console.WriteLine($"Storage account {storageAccountName} deleted successfully.");
    }

    public async Task CreateContainerAsync(string resourceGroupName, string storageAccountName,
        string containerName)
    {
        var client = GetArmClient();
        var subscription = client.GetDefaultSubscriptionAsync().Result;
        var resourceGroup = (await subscription.GetResourceGroups().GetAsync(resourceGroupName)).Value;

        // Assuming Storage account is already created

        var storageAccount = await resourceGroup.GetStorageAccounts().GetAsync(storageAccountName);

        // Only the first key from the list is used; if the list is empty, accessKey stays null and
        // is inserted into the connection string as empty text.
        var storageAccountKeysList = storageAccount.Value.GetKeysAsync();
        string accessKey = null;
        await foreach (var data in storageAccountKeysList)
        {
            accessKey = data.Value;
            break;
        }

        // The connection string uses HTTPS, shared key authentication and the public Azure cloud
        // endpoint suffix.
        var blobServiceClient = new BlobServiceClient(
            $"DefaultEndpointsProtocol=https;AccountName={storageAccountName};AccountKey={accessKey};EndpointSuffix=core.windows.net");
        var containerClient = blobServiceClient.GetBlobContainerClient(containerName);
        // An existing container with this name is left as it is rather than causing an error.
        await containerClient.CreateIfNotExistsAsync();
        Console.WriteLine($"Container '{containerName}' created successfully.");
    }

    /// <summary>
    /// Moves an existing database on the configured SQL server into the configured elastic pool by
    /// patching its ElasticPoolId; it runs synchronously and discards the operation result.
    /// </summary>
    public void AddDatabaseToElasticPool(string databaseName)
    {
        var subscriptionId = GetCredentials(out var credential);
        var armClient = new ArmClient(credential, subscriptionId);

        var resourceGroupName = _appConfig.ElasticPoolConfig.ResourceGroupName;
        var serverName = _appConfig.ElasticPoolConfig.ServerName;

        var subscription = armClient;
        // Resource identifiers are composed locally from names, so no lookup is made and a wrong
        // name only shows up when Update is sent.
        var sqlDatabaseResourceId =
            SqlDatabaseResource.CreateResourceIdentifier(subscriptionId, resourceGroupName, serverName,
                databaseName);
        var sqlDatabase = subscription.GetSqlDatabaseResource(sqlDatabaseResourceId);
        var elasticPoolResourceId = ElasticPoolResource.CreateResourceIdentifier(subscriptionId,
            resourceGroupName,
            serverName, _appConfig.ElasticPoolConfig.PoolName);
        var patchData = new SqlDatabasePatch
        {
            ElasticPoolId = new ResourceIdentifier(elasticPoolResourceId)
        };

        // WaitUntil.Started returns once the patch is accepted; the database may still be moving
        // into the pool afterwards.
        var _ = sqlDatabase.Update(WaitUntil.Started, patchData);
    }

    public async Task DeleteContainerAsync(string resourceGroupName, string storageAccountName, string containerName)
    {
        // A null container name makes the method return at once, before any Azure client is built.
        if (containerName is null)
        {
            return;
        }

        var client = GetArmClient();
        var subscription = await client.GetDefaultSubscription().GetResourceGroups().GetAsync(resourceGroupName);

        // Assuming Storage account is already created
        var storageAccount = await subscription.Value.GetStorageAccounts().GetAsync(storageAccountName);

        var storageAccountKeysList = storageAccount.Value.GetKeysAsync();
        string accessKey = null;
        await foreach (var data in storageAccountKeysList)
        {
            accessKey = data.Value;
            break;
        }

        var blobServiceClient = new BlobServiceClient(
            $"DefaultEndpointsProtocol=https;AccountName={storageAccountName};AccountKey={accessKey};EndpointSuffix=core.windows.net");
        var containerClient = blobServiceClient.GetBlobContainerClient(containerName);
        await containerClient.DeleteIfExistsAsync();
        Console.WriteLine($"Container '{containerName}' deleted successfully.");
    }


    /// <summary>
    /// Returns every key value of the account in the order the service lists them; failures are
    /// logged and then rethrown unchanged.
    /// </summary>
    public async Task<string[]> GetStorageAccountAccessKeysAsync(string resourceGroupName,
        string storageAccountName)
    {
        try
        {
            // The resource id is composed from the configured subscription and the given names,
            // without a prior lookup of the group or account.
            var resourceId = StorageAccountResource.CreateResourceIdentifier(GetCredentials(out _),
    resourceGroupName, storageAccountName);
            var storageAccount = GetArmClient().GetStorageAccountResource(resourceId);
            var storageAccountKeysList = storageAccount.GetKeysAsync();

            var accessKeys = new List<string>();
            await foreach (var item in storageAccountKeysList)
            {
                accessKeys.Add(item.Value);
            }

            return accessKeys.ToArray();
        }
        catch (Exception ex)
        {
            Console.WriteLine("Failed to retrieve keys: " + ex.Message);
            throw;
        }
    }


    /// <summary>
    /// Creates or updates a StorageV2 account with standard locally redundant storage in the given
    /// location, returning once the request is accepted.
    /// </summary>
    private static async Task CreateStorageAccountAsync(ResourceGroupResource resourceGroup,
        string accountName, string location)
    {
        var sku = new StorageSku(StorageSkuName.StandardLrs);
        var kind = StorageKind.StorageV2;
        var content = new StorageAccountCreateOrUpdateContent(sku, kind, location);
        await resourceGroup.GetStorageAccounts().CreateOrUpdateAsync(WaitUntil.Started, accountName, content);
    }

    /// <summary>
    /// A new client is built on every call from the configured credentials and scoped to the
    /// configured subscription.
    /// </summary>
    private ArmClient GetArmClient()
    {
        var subscriptionId = GetCredentials(out var credentials);

        return new ArmClient(credentials, subscriptionId);
    }

    /// <summary>
    /// Returns the subscription id and hands out a new client secret credential; the
    /// null-conditional reads yield null values when the configuration or its Entra ID section is
    /// absent.
    /// </summary>
    private string GetCredentials(out ClientSecretCredential credential)
    {
        var clientId = _appConfig?.AzureEntraIdConfig?.ClientId;
        var clientSecret = _appConfig?.AzureEntraIdConfig?.ClientSecret;
        var tenantId = _appConfig?.AzureEntraIdConfig?.TenantId;
        var subscriptionId = _appConfig?.AzureEntraIdConfig?.SubscriptionId;

        credential = new ClientSecretCredential(tenantId, clientId, clientSecret);

        return subscriptionId;
    }
}
