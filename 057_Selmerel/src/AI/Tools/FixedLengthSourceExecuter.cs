/*
 * Lets an agent read a fixed-length source artifact: its item data is loaded on first use, cached,
 * and passed with the session chain's start node and process context to a ReaderBuilder.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.AI.Tools;

internal class FixedLengthSourceExecuter: ArtifactExecuterSourceBase
{
    private DataflowItemDataSourceFixed? _fixedLengthSource;
    /// <summary>
    /// Loaded lazily through ??=, so the artifact data is read once per executer and reused by each
    /// later CreateReader call.
    /// </summary>
    protected DataflowItemDataSourceFixed FixedLengthSource =>
        _fixedLengthSource ??= LoadItemData<DataflowItemDataSourceFixed>();

    public FixedLengthSourceExecuter(ResourceCatalogArtifact catalogArtifact, AiAgentSession session) : base(catalogArtifact, session)
    {
    }

    public override CatalogArtifactType ArtifactType => CatalogArtifactType.FixedLengthSource;

    protected override IReader CreateReader()
    {
        // Only the source data differs from the Excel executer; the start node and process context
        // come from the session.
        var readerBuilder = new ReaderBuilder(Session.Chain.StartNode, Session.GetProcessContext(), FixedLengthSource);
        return readerBuilder.CreatDataSourceReader();
    }
}
