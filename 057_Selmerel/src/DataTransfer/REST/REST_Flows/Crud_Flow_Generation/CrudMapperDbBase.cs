/*
 * Base for database-backed mappers; it keeps the endpoint info given to the constructor for
 * subclasses to read.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation
{
	public abstract class CrudMapperDbBase : CrudMapperBase
	{
		protected CrudMapperDbBase(DbEndpointCrudInfo info)
		{
			CrudEndpointInfo = info;
		}
		protected DbEndpointCrudInfo CrudEndpointInfo { get; }
	}
}
