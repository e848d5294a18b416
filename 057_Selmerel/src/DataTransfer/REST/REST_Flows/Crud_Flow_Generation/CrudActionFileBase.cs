/*
 * Base for CRUD actions driven by a file endpoint description, held in a readonly field that
 * subclasses read after the constructor sets it.
 */
using Selmerel.Core;

namespace Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation
{
    public abstract class CrudActionFileBase : CrudActionBase
    {
        protected readonly FileEndpointCrudInfo _FileEndpointCrudInfo;

        protected CrudActionFileBase(FileEndpointCrudInfo fileEndpointCrudInfo)
        {
            _FileEndpointCrudInfo = fileEndpointCrudInfo;
        }
    }
}
