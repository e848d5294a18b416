/*
 * Specializes the shared catalog source manager for fixed-width flat-file API-flow artifacts by
 * overriding only the supported artifact type and forwarding the host and item cache to the base.
 */
using Selmerel.Core;

namespace Selmerel.DataTransfer.Server.Components;

public class CatalogSharedFixedSourceManager : CatalogSharedSourceManager
{
    protected override CatalogArtifactType SupportedArtifactType => CatalogArtifactType.FixedFlatFileApiFlowUriArtifact;
    public CatalogSharedFixedSourceManager(IServerComponentHost host, IServerComponentDbItemCache serverComponentDbItemCache) : base(host, serverComponentDbItemCache)
    {
    }
}
