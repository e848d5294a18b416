/*
 * Lets an agent read an Excel source artifact by loading its item data and handing it, with the
 * session chain's start node and process context, to a ReaderBuilder that makes the reader.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.AI.Tools;

internal class ExcelSourceExecuter: ArtifactExecuterSourceBase
{
    private DataflowItemDataSourceExcel? _excelSource;
    protected DataflowItemDataSourceExcel ExcelSource
    {
        get
        {
            // ??= keeps the first loaded data, so later reads skip LoadItemData; the data is fixed
            // for this executer's life.
            return _excelSource ??= LoadItemData<DataflowItemDataSourceExcel>();
        }
    }

    public ExcelSourceExecuter(ResourceCatalogArtifact catalogArtifact, AiAgentSession session) : base(catalogArtifact, session)
    {
    }

    public override CatalogArtifactType ArtifactType => CatalogArtifactType.ExcelSource;

    protected override IReader CreateReader()
    {
        // The start node and process context come from the session at each call, while the source
        // data is the cached item data.
        var readerBuilder = new ReaderBuilder(Session.Chain.StartNode, Session.GetProcessContext(), ExcelSource);
        return readerBuilder.CreatDataSourceReader();
    }
}
