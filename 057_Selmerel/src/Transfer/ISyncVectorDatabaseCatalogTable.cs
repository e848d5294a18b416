/*
 * Synchronizes a vector database catalog table asynchronously through Sync.
 */
namespace Selmerel.Transfer;

public interface ISyncVectorDatabaseCatalogTable
{
    Task Sync();
}
