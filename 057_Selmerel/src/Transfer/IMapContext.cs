/*
 * Exposes source and destination metadata for a map, both read-only.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface IMapContext
    {
        IMetaObject DestinationMeta { get; }
        IMetaObject SourceMeta { get; }
    }
}
