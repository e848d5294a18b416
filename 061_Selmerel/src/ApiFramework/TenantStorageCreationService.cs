/*
 * Provisions tenant cloud storage and records it as CloudResource rows. CreateAndSaveCloudStorage
 * creates a storage account and container, takes the first access key, saves the resource in the
 * multitenant configuration database and makes it the organization's default.
 * AddCloudStorageForNewTenant reuses the account stored in an existing resource's XML data. It
 * creates only a new container and saves the result in the tenant's own server database. The
 * public CreateCloudStorage(string) and CreateGitRepository do no provisioning themselves; they
 * publish saga start messages for consumers to handle.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Message_Queue.Messages;
using Selmerel.DataContracts.Server.Multitenancy;
using MassTransit;
using Microsoft.Extensions.Configuration;
using Selmerel.Core;
using Selmerel.Oql;
using Microsoft.Extensions.Logging;

namespace Selmerel.ApiFramework
{
    public class TenantStorageCreationService
    {
        readonly IPublishEndpoint _publishEndpoint;
        readonly ICloudResourceBuilder _cloudResourceBuilder;
        readonly ICloudResourceManager _cloudResourceManager;
        readonly IConfiguration _configuration;

        public TenantStorageCreationService(IPublishEndpoint publishEndpoint, ICloudResourceBuilder cloudResourceBuilder, ICloudResourceManager cloudResourceManager, IConfiguration configuration)
        {
            _publishEndpoint = publishEndpoint;
            _cloudResourceBuilder = cloudResourceBuilder;
            _cloudResourceManager = cloudResourceManager;
            _configuration = configuration;
        }

        /// <summary>
        /// Private overload that creates the storage account. It is not to be confused with the
        /// public CreateCloudStorage(string), which only publishes a message.
        /// </summary>
        async Task CreateCloudStorage(string resourceGroupName, string storageAccountName, string location)
        {
            await _cloudResourceManager.CreateStorageAccountAsync(resourceGroupName, storageAccountName, location);
        }

        public async Task CreateCloudStorageContainer(string resourceGroupName, string storageAccountName, string containerName)
        {
            await _cloudResourceManager.CreateContainerAsync(resourceGroupName, storageAccountName, containerName);
        }

        public async Task DeleteCloudStorageContainer(string resourceGroupName, string storageAccountName, string containerName)
        {
            await _cloudResourceManager.DeleteContainerAsync(resourceGroupName, storageAccountName, containerName);
        }

        async Task<string[]> GetStorageAccountAccessKeysAsync(string resourceGroupName, string storageAccountName)
        {
            return await _cloudResourceManager.GetStorageAccountAccessKeysAsync(resourceGroupName, storageAccountName);
        }

        /// <summary>
        /// Returns the first CloudFileConnection resource in the tenant's database; First throws if
        /// there is none. The connection is disposed when the method returns.
        /// </summary>
        public CloudResource LoadCloudResource(TenantInfo tenantInfo)
        {
            var persister = new CloudResourcePersister(tenantInfo.ServerDbInfo);
            using var connection = tenantInfo.ServerDbInfo.CreateAndOpenConnection();

            var filter = new CloudResourceFilter { ResourceType = CloudResourceType.CloudFileConnection };
            return persister.Query(filter, connection).First();
        }

        public async Task<CloudResource> CreateAndSaveCloudStorage(CloudResourceNames resourceNames, Organization organizationInfo)
        {
            // The account must exist before its container can be created and before its keys can
            // be read, which fixes this order.
            await CreateCloudStorage(resourceNames.ResourceGroupName, resourceNames.StorageAccountName, resourceNames.Location);
            await CreateCloudStorageContainer(resourceNames.ResourceGroupName, resourceNames.StorageAccountName, resourceNames.ContainerName);

            string[] accessKeys = await GetStorageAccountAccessKeysAsync(resourceNames.ResourceGroupName, resourceNames.StorageAccountName);
            // Only the first access key is stored, so the account must return at least one.
            var cloudResource = AzureCloudResourceBuilder.BuildCloudResource(organizationInfo.Id, resourceNames.StorageAccountName, resourceNames.ContainerName, accessKeys[0], resourceNames.ResourceGroupName);

            // Saved in the multitenant configuration database, unlike AddCloudStorageForNewTenant,
            // which writes to the tenant's own database.
            SaveToDatabase(JaldaLinContext.MultitenantConfig.TenantDbInfo, cloudResource);
            SetDefault(cloudResource);

            return cloudResource;
        }

        public async Task AddCloudStorageForNewTenant(TenantInfo tenantInfo, CloudResource defaultResource)
        {
            // A fresh builder is used, not the injected _cloudResourceBuilder. Only its container
            // name is used; the resource group comes from defaultResource.
            var azureCloudResourceBuilder = new AzureCloudResourceBuilder(_configuration);
            var cloudResourceNames = azureCloudResourceBuilder.Build(tenantInfo.Name);
            // Checked after building names but before any cloud call, so a missing organization
            // creates nothing.
            if (!tenantInfo.OrganizationId.HasValue)
                throw new Exception("OrganizationId is null");

            // Data must be the FtpConnectInfo XML written by BuildCloudResource. ConsumerKey holds
            // the account name and ConsumerSecret the access key.
            var storageAccount = defaultResource.Data.XmlToClassObject<FtpConnectInfo>();

            await CreateCloudStorageContainer(
                defaultResource.ResourceGroupName,
                storageAccount.Authentication.ConsumerKey.Value,
                cloudResourceNames.ContainerName);

            var cloudResource = AzureCloudResourceBuilder.BuildCloudResource(tenantInfo.OrganizationId ?? Guid.Empty,
                storageAccount.Authentication.ConsumerKey.Value,
                cloudResourceNames.ContainerName,
                storageAccount.Authentication.ConsumerSecret.Value,
                defaultResource.ResourceGroupName);

            SaveToDatabase(tenantInfo.ServerDbInfo, cloudResource);
        }

        void SetDefault(CloudResource cloudResource)
        {
            // Resources without an organization are saved but never marked as default.
            if (!cloudResource.OrganizationId.HasValue)
                return;

            var organizationPersister = new OrganizationPersister(JaldaLinContext.MultitenantConfig.TenantDbInfo);
            organizationPersister.SetDefaultStorage(cloudResource);
            Console.WriteLine($"Repository set as default for organization for organization: {cloudResource.OrganizationId}");
        }

        public void SaveToDatabase(DatabaseInfo dbInfo, CloudResource cloudResource)
        {
            var cloudResourcePersister = new CloudResourcePersister(dbInfo);
            // Each save opens its own connection and disposes it afterwards.
            using var connection = dbInfo.CreateAndOpenConnection();

            cloudResourcePersister.Save(cloudResource, connection);
        }

        public async Task CreateCloudStorage(string tenantName)
        {
            var resourceInfo = _cloudResourceBuilder.Build(tenantName);
            // A new CorrelationId on every call means each call starts a separate saga instance.
            var resourceNamesMessage = new StartCloudStorageResourceCreationSagaQueueMessage
            {
                CorrelationId = Guid.NewGuid(),
                ResourceGroupName = resourceInfo.ResourceGroupName,
                Location = resourceInfo.Location,
                StorageAccountName = resourceInfo.StorageAccountName,
                ContainerName = resourceInfo.ContainerName,
                TenantName = tenantName
            };

            await _publishEndpoint.Publish(resourceNamesMessage);
        }

        public async Task CreateGitRepository(TenantInfo tenantInfo)
        {
            // Passes a new correlation id, the tenant name, the organization and the tenant's
            // storage container name to the repository creation saga.
            var gitPublishQueueMessage = new StartRepositoryCreationSagaQueueMessage(
                Guid.NewGuid(),
                tenantInfo.Name,
                tenantInfo.OrganizationId,
                tenantInfo.GetStorageContainerName());

            await _publishEndpoint.Publish(gitPublishQueueMessage);
        }
    }
}
