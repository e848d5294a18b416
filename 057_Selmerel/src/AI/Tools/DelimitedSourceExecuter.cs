/*
 * Reads a delimited file source artifact for an AI tool call. The delimited settings are loaded
 * once from the artifact's shared action item data, and the base class drives the reader built
 * here and serializes its rows.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Dataflow;
using Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes;

namespace Selmerel.AI.Tools
{
    internal class DelimitedSourceExecuter : ArtifactExecuterSourceBase
    {
        private DataflowItemDataSourceDelimited _delimitedSource;
        protected DataflowItemDataSourceDelimited DelimitedSource => _delimitedSource ??= LoadItemData<DataflowItemDataSourceDelimited>();

        public DelimitedSourceExecuter(ResourceCatalogArtifact catalogArtifact, AiAgentSession session) : base(catalogArtifact, session)
        {
        }

        public override CatalogArtifactType ArtifactType => CatalogArtifactType.DelimitedSource;

        protected override IReader CreateReader()
        {
            // The reader is built from the session chain's start node and process context plus the
            // delimited source settings.
            var builder = new ReaderBuilder(Session.Chain.StartNode, Session.GetProcessContext(), DelimitedSource);
            return builder.CreatDataSourceReader();
        }
    }
}
