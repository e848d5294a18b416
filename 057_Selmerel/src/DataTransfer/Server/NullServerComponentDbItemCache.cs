/*
 * Do-nothing cache that only stores a reload callback and never calls it.
 */
namespace Selmerel.DataTransfer.Server
{
    public class NullServerComponentDbItemCache : IServerComponentDbItemCache
    {
        public IServerComponentDbItemCache.ItemsReloaded OnItemsReloaded { get; set; }
    }
}
