/*
 * Base for file-backed mappers; it holds the file endpoint info passed to the constructor so
 * subclasses can read its table.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation
{
	public abstract class CrudMapperFileBase : CrudMapperBase
	{
		protected CrudMapperFileBase(FileEndpointCrudInfo fileEndpointCrudInfo)
		{
			FileEndpointCrudInfo = fileEndpointCrudInfo;
		}
		protected FileEndpointCrudInfo FileEndpointCrudInfo { get; }
	}
}
