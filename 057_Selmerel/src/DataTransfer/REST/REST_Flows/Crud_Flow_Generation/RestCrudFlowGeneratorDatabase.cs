/*
 * Builds a CRUD dataflow for a database endpoint. CrudActionsGeneratorDatabase adds the actions,
 * and CrudMapperDb then adds the maps. The document is named from the endpoint's flow name and
 * flagged for automatic layout when next loaded.
 */
using Selmerel.Core;

namespace Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation
{
    internal class RestCrudFlowGeneratorDatabase : RestCrudFlowGeneratorBase
    {
        public RestCrudFlowGeneratorDatabase(DbEndpointCrudInfo crudEndpointInfo)
        {
            CrudEndPointInfo = crudEndpointInfo;
        }

        private DbEndpointCrudInfo CrudEndPointInfo { get; }

        public override Transfer.Dataflow.RDataflowDocument GenerateDocument()
        {
            AddActions();
            AddMaps();
            Document.Name = CrudEndPointInfo.GetFlowName();
            Document.AutoLayoutOnNextLoad = true;
            return Document;
        }

        private void AddActions()
        {
            new CrudActionsGeneratorDatabase(CrudEndPointInfo).Run(Document);
        }

        private void AddMaps()
        {
            new CrudMapperDb(CrudEndPointInfo).Map(Document);
        }
    }
}
