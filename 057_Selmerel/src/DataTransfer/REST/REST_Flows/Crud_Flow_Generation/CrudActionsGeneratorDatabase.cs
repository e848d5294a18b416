/*
 * Fills the CRUD action list for a database endpoint with request, source, destination, query and
 * response actions, in the order Run executes them. All of them share one endpoint description,
 * and each one's IsApplicable decides whether it contributes.
 */
using Selmerel.Core;

namespace Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation
{
    internal class CrudActionsGeneratorDatabase : CrudActionsGeneratorBase
    {
        private readonly DbEndpointCrudInfo _CrudEndPointInfo;

        public CrudActionsGeneratorDatabase(DbEndpointCrudInfo crudEndPointInfo)
        {
            _CrudEndPointInfo = crudEndPointInfo;
        }

        protected override void AddAllActions()
        {
            Add(new CrudRequestActionDatabase(_CrudEndPointInfo));
            Add(new CrudSourceDbAction(_CrudEndPointInfo));
            Add(new CrudDestinationDbAction(_CrudEndPointInfo));
            Add(new CrudQueryAction(_CrudEndPointInfo));
            Add(new CrudResponseDbAction(_CrudEndPointInfo));
        }
    }
}
