/*
 * Reads a database source artifact for an AI tool call. The database settings are loaded once from
 * the artifact's shared action, and the base class drives the reader created here.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Dataflow;
using Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes;

namespace Selmerel.AI.Tools;

internal class DatabaseSourceExecuter : ArtifactExecuterSourceBase
{
    private DataflowItemDataSourceDatabase _databaseSource;
    protected DataflowItemDataSourceDatabase DatabaseSource => _databaseSource ??= LoadItemData<DataflowItemDataSourceDatabase>();

    public DatabaseSourceExecuter(ResourceCatalogArtifact catalogArtifact, AiAgentSession session) : base(catalogArtifact, session)
    {
    }

    public override CatalogArtifactType ArtifactType => CatalogArtifactType.DatabaseSource;

    protected override IReader CreateReader()
    {
        // The reader is built from the session chain's start node and process context together
        // with the stored database settings.
        var builder = new ReaderBuilder(Session.Chain.StartNode, Session.GetProcessContext(), DatabaseSource);
        return builder.CreatDataSourceReader();
    }
}
