/*
 * Reader cache per flow action; FlushItems takes a Guid predicate named itemExpired.
 */
namespace Selmerel.Transfer.Server;

public interface IReaderCache
{
    IReader GetCacheReader(FlowDocumentItemAction action);

    void ResetCache();

    void FlushItems(Func<Guid, bool> itemExpired); 
}
