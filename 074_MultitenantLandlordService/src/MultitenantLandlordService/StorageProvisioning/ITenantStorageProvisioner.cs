/*
 * Declares a single parameterless operation that creates a tenant's cloud storage.
 */
namespace MultitenantLandlordService.StorageProvisioning;

public interface ITenantStorageProvisioner
{
    void CreateTenantCloudStorage();
}
