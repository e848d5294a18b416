/*
 * Creates the vector database schema if it is missing and upgrades it asynchronously.
 */
namespace Selmerel.DataContracts.Repository;

public interface IVectorDbSchemaRepository
{
    void EnsureSchemaExists();
    Task UpgradeSchemaAsync();
}
