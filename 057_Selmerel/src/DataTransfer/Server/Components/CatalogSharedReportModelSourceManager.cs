/*
 * Specializes the shared catalog source manager for report-model API-flow artifacts by overriding
 * only the supported artifact type; its constructor takes the concrete ServerComponentDbItemCache
 * type rather than the interface.
 */
using Selmerel.Core;

namespace Selmerel.DataTransfer.Server.Components;

public class CatalogSharedReportModelSourceManager : CatalogSharedSourceManager
{
    protected override CatalogArtifactType SupportedArtifactType => CatalogArtifactType.ReportModelApiFlowUriArtifact;

    public CatalogSharedReportModelSourceManager(IServerComponentHost host, ServerComponentDbItemCache serverComponentDbItemCache)
        : base(host, serverComponentDbItemCache)
    {
    }
}
