/*
 * Reads the configured resource groups and gives each tenant cloud resource names that point at
 * the group marked as default. It also builds CloudResource records whose Data holds an
 * XML-serialized FtpConnectInfo carrying a storage account name, access key and container. Build
 * relies on GetDefaultResourceGroup. The public static BuildCloudResource chains
 * BuildFtpConnectInfo, XML serialization and the private overload, in that order.
 */
using Selmerel.Core;
using System.Collections.Generic;
using Selmerel.Core.Multitenancy;
using Microsoft.Extensions.Configuration;
using System.Linq;
using System;

namespace Selmerel.ApiFramework;


public class AzureCloudResourceBuilder : ICloudResourceBuilder
{
    readonly List<AzureResourceGroup> _resourceGroups;

    public AzureCloudResourceBuilder(IConfiguration configuration)
    {
        // The section is bound once, at construction, so later configuration changes are not
        // picked up by this instance.
        _resourceGroups = configuration.GetSection("AppConfig:AzureResourceGroups").Get<List<AzureResourceGroup>>();
    }

    public CloudResourceNames Build(string tenantName)
    {
        // At least one configured group needs IsDefault set; otherwise resourceInfo is null and
        // reading Name throws.
        var resourceInfo = GetDefaultResourceGroup();

        return new CloudResourceNames(tenantName)
        {
            ResourceGroupName = resourceInfo.Name,
            Location = resourceInfo.Location
        };
    }

    public ICloudResourceGroup GetDefaultResourceGroup()
    {
        // If several groups are flagged IsDefault, the first one in configuration order wins.
        return _resourceGroups.FirstOrDefault(i => i.IsDefault);
    }

    public static CloudResource BuildCloudResource(Guid organizationId, string storageAccountName, string containerName,
        string accessKey, string resourceGroupName)
    {
        var ftpConnectInfo = BuildFtpConnectInfo(storageAccountName, containerName, accessKey);
        // TenantStorageCreationService.AddCloudStorageForNewTenant reads this XML back with
        // XmlToClassObject<FtpConnectInfo>, so both sides must keep the same shape.
        string serialized = XmlConverter.ClassObjectToXml(ftpConnectInfo);

        return BuildCloudResource(organizationId, containerName, resourceGroupName, serialized);
    }

    static CloudResource BuildCloudResource(Guid organizationId, string containerName, string resourceGroupName,
        string serialized)
    {
        var cloudResource = new CloudResource();
        cloudResource.Name = containerName;
        cloudResource.ResourceType = CloudResourceType.CloudFileConnection;
        cloudResource.Data = serialized;
        cloudResource.OrganizationId = organizationId;
        cloudResource.ResourceGroupName = resourceGroupName;

        return cloudResource;
    }

    /// <summary>
    /// The storage account name is stored as ConsumerKey, the access key as ConsumerSecret and the
    /// container as RootPath.
    /// </summary>
    static FtpConnectInfo BuildFtpConnectInfo(string storageAccountName, string containerName, string accessKey)
    {
        var connectionData = new FtpConnectInfo
        {
            Authentication = new WebAuthentication
            {
                AuthenticationMethod = AuthenticationMethod.AzureAccountName,
                ConsumerKey = new EncryptedString { Value = storageAccountName },
                ConsumerSecret = new EncryptedString { Value = accessKey }
            },
            sharedConnectionName = "CloudStorage",
            ProviderType = Selmerel.Core.Files.FSProviderType.Azure,
            RootPath = containerName,
        };

        return connectionData;
    }
}
