/*
 * Holds the request and response mappers of a delimited-file CRUD flow; Map runs them in insertion
 * order and skips any whose IsApplicable is false.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation
{
	internal class CrudMapperDelimited : List<IAddMapsToCrudFlow>
	{
		public CrudMapperDelimited(FileEndpointCrudInfo crudEpInfo)
		{
			Add(new CrudRequestMapperDelimited(crudEpInfo));
			Add(new CrudResponseMapperDelimited(crudEpInfo));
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
