/*
 * Turns resource catalog artifacts into shared connection infos, either one at a time or as a
 * dictionary keyed by string.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.Transfer.Server;

public interface IConnectionArtifactExtractor
{
    Dictionary<string, ServerSharedConnectionInfo> ExtractConnectionArtifacts(IEnumerable<ResourceCatalogArtifact> artifacts);

    ServerSharedConnectionInfo CreateSharedConnectionInfo(ResourceCatalogArtifact artifact);
}
