/*
 * Specializes the shared catalog source manager for Excel flat-file API-flow artifacts by
 * overriding only the supported artifact type and forwarding the host and item cache to the base.
 */
using Selmerel.Core;

namespace Selmerel.DataTransfer.Server.Components;

public class CatalogSharedExcelSourceManager : CatalogSharedSourceManager
{
    protected override CatalogArtifactType SupportedArtifactType => CatalogArtifactType.ExcelFlatFileApiFlowUriArtifact;

    public CatalogSharedExcelSourceManager(IServerComponentHost host, IServerComponentDbItemCache serverComponentDbItemCache) : base(host, serverComponentDbItemCache)
    {
    }
}
