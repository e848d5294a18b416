/*
 * Holds the request, query and response mappers of a database CRUD flow and runs them in that
 * order against one document, skipping any whose IsApplicable is false.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation
{
	internal class CrudMapperDb : List<IAddMapsToCrudFlow>
	{
		public CrudMapperDb(DbEndpointCrudInfo crudEpInfo)
		{
			Add(new CrudRequestMapperDb(crudEpInfo));
			Add(new CrudQueryMapper(crudEpInfo));
			Add(new CrudResponseMapperDb(crudEpInfo));
		}

		public void Map(RDataflowDocument document)
		{
			foreach (var item in this)
			{
				if (item.IsApplicable)
				{
					item.AddMaps(document);
				}
			}
		}
	}
}
