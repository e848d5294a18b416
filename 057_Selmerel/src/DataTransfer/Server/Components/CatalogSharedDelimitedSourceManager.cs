/*
 * Specializes the shared catalog source manager for delimited flat-file API-flow artifacts by
 * overriding only the supported artifact type and forwarding the host and item cache to the base.
 */
using Selmerel.Core;

namespace Selmerel.DataTransfer.Server.Components;

public class CatalogSharedDelimitedSourceManager : CatalogSharedSourceManager
{
    protected override CatalogArtifactType SupportedArtifactType => CatalogArtifactType.DelimitedFlatFileApiFlowUriArtifact;
    
    public CatalogSharedDelimitedSourceManager(IServerComponentHost host, IServerComponentDbItemCache serverComponentDbItemCache) : base(host, serverComponentDbItemCache)
    {
    }
}
