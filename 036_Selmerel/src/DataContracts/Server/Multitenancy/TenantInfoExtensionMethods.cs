/*
 * Appends _Storage to the tenant name, so a tenant named t1 gets t1_Storage.
 */
namespace Selmerel.DataContracts.Server.Multitenancy
{
    public static class TenantInfoExtensionMethods
    {
        public static string GetStorageContainerName(this TenantInfo tenantInfo)
        {
            return tenantInfo.Name + "_Storage";
        }
    }
}
