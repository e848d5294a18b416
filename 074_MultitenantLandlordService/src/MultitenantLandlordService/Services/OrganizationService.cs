/*
 * Manages organizations for the landlord service. Plain creation, updates and lookups are
 * forwarded to the tenant server. Chat-bot tenant settings, user listing, default storage lookup
 * and deletion work directly against the landlord database from the shared multitenant
 * configuration, through persisters. Deletion removes data in a fixed order: the cloud storage
 * account, cloud resource records, invitations and users, then the organization itself. Each
 * direct database method opens its own connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Multitenancy;
using Selmerel.Oql;
using MultitenantLandlordService.Persisters;

namespace MultitenantLandlordService.Services
{
    public class OrganizationService
    {
        private readonly ITenantServer _tenantServer;
        /// <summary>
        /// Used only during deletion, to remove the organization's storage account from the cloud.
        /// </summary>
        private readonly ICloudResourceManager _cloudResourceManager;
        /// <summary>
        /// Supplies the shared storage account name that deletion must leave in place.
        /// </summary>
        private readonly AppConfig _appConfig;
        private readonly IUserManagementService _userManagementService;

        public OrganizationService(
            ITenantServer server,
            ICloudResourceManager cloudResourceManager,
            AppConfig appConfig,
            IUserManagementService userManagementService
        )
        {
           _tenantServer = server;
           _cloudResourceManager = cloudResourceManager;
            _appConfig = appConfig;
            _userManagementService = userManagementService;
        }

        public void AddOrganization(Organization organizationInfo)
        {
            _tenantServer.AddOrganization(organizationInfo);
        }

        public void UpdateOrganization(Organization organizationInfo)
        {
            _tenantServer.UpdateOrganizationInfo(organizationInfo);
        }

        /// <summary>
        /// The storage lookup must run before DeleteOrganizationCloudResources, which removes the
        /// records that identify the account. The steps share no transaction, so an exception
        /// partway leaves the earlier deletions in place.
        /// </summary>
        public async Task DeleteOrganization(Guid organizationId)
        {
            var dbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;
            var persister = new OrganizationPersister(dbInfo);

            using var connection = dbInfo.CreateAndOpenConnection();

            var cloudResource = persister.GetDefaultStorage(organizationId);
            if (cloudResource != null)
            {
                // Example: if configuration names the shared account "files" and the
                // organization's default storage is also "files", the account is kept. If
                // FilePathSubstitution is null, the comparison is against null, so any named
                // account is deleted.
                if (cloudResource.Name != _appConfig.FilePathSubstitution?.StorageAccountName)
                {
                    await _cloudResourceManager.DeleteStorageAccountAsync(cloudResource.ResourceGroupName, cloudResource.Name);
                }
            }
            persister.DeleteOrganizationCloudResources(organizationId);

            DeleteOrganizationInvitation(organizationId);

            await _userManagementService.DeleteOrganizationalUsers(organizationId);

            _tenantServer.DeleteOrganization(organizationId);
        }

        /// <summary>
        /// Throws ArgumentException when the organization is missing, the tenant name is unknown,
        /// or the tenant's OrganizationId differs. The organization is updated only after all three
        /// checks pass.
        /// </summary>
        public void SetChatBotTenant(Guid organizationId, string chatBotTenantName)
        {
            var dbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;
            var organizationPersister = new OrganizationPersister(dbInfo);

            using var connection = dbInfo.CreateAndOpenConnection();
            var organization = organizationPersister.GetOrganizationById(organizationId);
            if (organization == null)
            {
                throw new ArgumentException($"Organization with ID {organizationId} not found");
            }

            // Validate that the tenant exists and belongs to this organization
            var tenantManagementService = new TenantManagementService(_tenantServer, null, null);
            var tenant = tenantManagementService.GetTenantByName(chatBotTenantName);
            if (tenant == null)
            {
                throw new ArgumentException($"Tenant '{chatBotTenantName}' not found");
            }

            if (tenant.OrganizationId != organizationId)
            {
                throw new ArgumentException($"Tenant '{chatBotTenantName}' does not belong to organization {organizationId}");
            }

            organization.ChatBotTenantName = chatBotTenantName;
            organizationPersister.Update(organization, connection);
        }

        /// <summary>
        /// Returns null both when the organization does not exist and when no chat-bot tenant is
        /// set.
        /// </summary>
        public string GetChatBotTenant(Guid organizationId)
        {
            var dbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;
            var organizationPersister = new OrganizationPersister(dbInfo);

            using var connection = dbInfo.CreateAndOpenConnection();
            var organization = organizationPersister.GetOrganizationById(organizationId);

            return organization?.ChatBotTenantName;
        }

        /// <summary>
        /// Unlike the getter, a missing organization here throws instead of returning quietly.
        /// </summary>
        public void ClearChatBotTenant(Guid organizationId)
        {
            var dbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;
            var organizationPersister = new OrganizationPersister(dbInfo);

            using var connection = dbInfo.CreateAndOpenConnection();
            var organization = organizationPersister.GetOrganizationById(organizationId);
            if (organization == null)
            {
                throw new ArgumentException($"Organization with ID {organizationId} not found");
            }

            organization.ChatBotTenantName = null;
            organizationPersister.Update(organization, connection);
        }

        public Organization[] GetOrganizations(OrganizationFilter organizationFilter)
        {
            return _tenantServer.GetOrganizations(organizationFilter);
        }

        public Organization GetOrganizationByName(string organizationName)
        {
            // Only Name is set on the filter, so the tenant server receives no other criteria.
            var organizationFilter = new OrganizationFilter();
            organizationFilter.Name = organizationName;
            return _tenantServer.GetOrganizationByName(organizationFilter);
        }

        public Organization GetOrganizationById(Guid? organizationId)
        {
            return _tenantServer.GetOrganizationById(organizationId);
        }

        public Organization ValidateOrganizationName(Guid organizationId, string organizationName)
        {
            return _tenantServer.ValidateOrganizationName(organizationId, organizationName);
        }

        /// <summary>
        /// The organization id is passed as a string. An organization with no users yields an empty
        /// list.
        /// </summary>
        public List<User> GetOrganizationUsers(string organizationId)
        {
            var persister = new MultitenantAdminUserPersister();
            var filter = new UserQueryFilter() { OrganizationId = organizationId };

            var dbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;
            using var connection = dbInfo.CreateAndOpenConnection();
            return persister.Query(filter, connection).ToList();
        }

        /// <summary>
        /// A missing organization throws a plain Exception. First throws InvalidOperationException
        /// when the organization has no CloudFileConnection resource, so this never returns null.
        /// </summary>
        public CloudResource GetDefaultStorageAccount(Guid organizationId)
        {
            var dbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;
            var organizationPersister = new OrganizationPersister(dbInfo);

            using var connection = dbInfo.CreateAndOpenConnection();
            var organization = organizationPersister.Load(organizationId, connection);

            if (organization == null)
                throw new Exception("Organization not found");

            var cloudResourcePersister = new CloudResourcePersister(dbInfo);

            var filter = new CloudResourceFilter()
            {
                OrganizationId = organizationId,
                ResourceType = CloudResourceType.CloudFileConnection
            };

            return cloudResourcePersister.Query(filter, connection).First();
        }

        /// <summary>
        /// Runs on its own connection, separate from the one opened by DeleteOrganization.
        /// </summary>
        private void DeleteOrganizationInvitation(Guid organizationId)
        {
            var dbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;
            var invitationPersister = new InvitationPersister(dbInfo);

            using var connection = dbInfo.CreateAndOpenConnection();
            invitationPersister.DeleteOrganizationInvitation(organizationId, connection);
        }
    }
}
