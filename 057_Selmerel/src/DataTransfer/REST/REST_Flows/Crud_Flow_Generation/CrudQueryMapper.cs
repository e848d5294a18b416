/*
 * When filter or sort is enabled, maps each table column to the same-named field of the
 * apply-query-parameters action. Each column is read from the output of the action that
 * GetPreSortFilterActionName picks for the operation type.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation
{
	internal class CrudQueryMapper : CrudMapperDbBase
	{
		public CrudQueryMapper(DbEndpointCrudInfo endpoindInfo) : base(endpoindInfo)
		{
		}

		public override bool IsApplicable => CrudEndpointInfo.EnableFilter || CrudEndpointInfo.EnableSort;

		public override  void AddMaps(RDataflowDocument doc)
		{
			var columns = CrudEndpointInfo.Table.Columns.Select(x => x.Name);
			var actionName = Assets.GetPreSortFilterActionName(CrudEndpointInfo.Crudtype);
			// For a column Id the map runs from '<action>.Output.Id' to '<query prefix>.Id'.
			var source = actionName + ".Output.";

			var destination = $"{Localizable.FlowTemplates.ApplyQueryParams.Prefix}.";


			columns.ForEach(element =>
			{
				var sourcePath = source + element;
				var destPath = destination + element;

				doc.Maps.Add(sourcePath, destPath, MapType.Data);
			});
		}
	}
}
