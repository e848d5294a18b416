/*
 * Specializes the shared catalog source manager for database API-flow artifacts by overriding only
 * the supported artifact type, passing the host and item cache straight to the base.
 */
using Selmerel.Core;

namespace Selmerel.DataTransfer.Server.Components;

public class CatalogSharedDatabaseSourceManager : CatalogSharedSourceManager
{
    protected override CatalogArtifactType SupportedArtifactType => CatalogArtifactType.DatabaseApiFlowUriArtifact;

    public CatalogSharedDatabaseSourceManager(IServerComponentHost host, IServerComponentDbItemCache serverComponentDbItemCache) : base(host, serverComponentDbItemCache)
    {
    }
}
