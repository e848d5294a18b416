/*
 * Builds a CRUD dataflow for a delimited-file endpoint. The actions come from
 * CrudActionsGeneratorDelimited, given both the endpoint info and the delimited source item, and
 * CrudMapperDelimited then adds the maps. The document is named after the file and flagged for
 * automatic layout when next loaded.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation
{
    public class RestCrudFlowGeneratorDelimited : RestCrudFlowGeneratorBase
    {
        private readonly FileEndpointCrudInfo _FileEndpointCrudInfo;
        private readonly DataflowItemDataSourceDelimited _DataflowItemDataSourceDelimited;

        public RestCrudFlowGeneratorDelimited(FileEndpointCrudInfo fileEndpointCrudInfo,
            DataflowItemDataSourceDelimited dataflowItemDataSourceDelimited)
        {
            _FileEndpointCrudInfo = fileEndpointCrudInfo;
            _DataflowItemDataSourceDelimited = dataflowItemDataSourceDelimited;
        }

        public override RDataflowDocument GenerateDocument()
        {
            AddActions();
            AddMaps();
            // A null name result becomes an empty string.
            Document.Name = FilePath.GetFileNameWithoutExtension(_FileEndpointCrudInfo.FilePath?.Path) ?? "";
            Document.AutoLayoutOnNextLoad = true;
            return Document;
        }

        private void AddActions()
        {
            new CrudActionsGeneratorDelimited(_FileEndpointCrudInfo, _DataflowItemDataSourceDelimited).Run(Document);
        }

        private void AddMaps()
        {
            new CrudMapperDelimited(_FileEndpointCrudInfo).Map(Document);
        }
    }
}
