using Selmerel.DataContracts;

namespace Selmerel.Core
{
    public interface IReceivesTenantInfo
    {
        /// <summary>
        /// This method is for components that wish to perform initialization
        /// based on custom tenant info setup by tenant admin.
        /// </summary>
        /// <param name="tenantInfo">Tenant information held by tenant admin.</param>
        void OnTenantAdded(TenantInfo tenantInfo);

        /// <summary>
        /// This method is for components that wish to perform uninitialization
        /// based on the deletion of a tenant by tenant admin.
        /// </summary>
        /// <param name="tenantInfo">Tenant information held by tenant admin.</param>
        void OnTenantDeleted(TenantInfo tenantInfo);
    }
}
