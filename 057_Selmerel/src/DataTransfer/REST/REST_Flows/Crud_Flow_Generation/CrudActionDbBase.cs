/*
 * Base for CRUD actions driven by a database endpoint description, which is set once at
 * construction and exposed to subclasses read-only.
 */
using Selmerel.Core;

namespace Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation
{
    public abstract class CrudActionDbBase : CrudActionBase
    {
        protected DbEndpointCrudInfo CrudEndpointInfo { get; }

        protected CrudActionDbBase(DbEndpointCrudInfo endpointInfo)
        {
            CrudEndpointInfo = endpointInfo;
        }
    }
}
