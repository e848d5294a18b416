/*
 * Builds a CRUD dataflow for an Excel file endpoint. CrudActionsGeneratorExcel adds the actions
 * from the endpoint info and the Excel source item, and CrudMapperExcel then adds the maps. The
 * document is named after the file without its extension and flagged for automatic layout when
 * next loaded.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation
{
    public class RestCrudFlowGeneratorExcel : RestCrudFlowGeneratorBase
    {
        private readonly FileEndpointCrudInfo _FileEndpointCrudInfo;
        private readonly DataflowItemDataSourceExcel _DataflowItemDataSourceExcel;

        public RestCrudFlowGeneratorExcel(FileEndpointCrudInfo fileEndpointCrudInfo,
            DataflowItemDataSourceExcel dataflowItemDataSourceExcel)
        {
            _FileEndpointCrudInfo = fileEndpointCrudInfo;
            _DataflowItemDataSourceExcel = dataflowItemDataSourceExcel;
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
            new CrudActionsGeneratorExcel(_FileEndpointCrudInfo, _DataflowItemDataSourceExcel).Run(Document);
        }

        private void AddMaps()
        {
            new CrudMapperExcel(_FileEndpointCrudInfo).Map(Document);
        }
    }
}
