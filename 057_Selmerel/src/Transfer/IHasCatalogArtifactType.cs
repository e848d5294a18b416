/*
 * Exposes a read-only catalog artifact type.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface IHasCatalogArtifactType
    {
        CatalogArtifactType ArtifactType { get; }
    }
}
