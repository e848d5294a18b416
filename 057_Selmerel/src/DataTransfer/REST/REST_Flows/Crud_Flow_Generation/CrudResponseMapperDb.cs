/*
 * Maps each table column from the action that GetPreResponseActionName returns to the same-named
 * field under the REST output's Body.root. Columns that Assets.UsesParamAndBody flags for the
 * endpoint are skipped.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation
{
	internal class CrudResponseMapperDb : CrudMapperDbBase
	{
		public CrudResponseMapperDb(DbEndpointCrudInfo endpointInfo) : base(endpointInfo)
		{
		}

		private string GetSource(string prevAction)
		{
			var hasQueryParams = CrudEndpointInfo.EnableFilter || CrudEndpointInfo.EnableSort;
			// Without filter or sort, column Id is read from '<action>.Output.Id'; with either
			// enabled, it is read from '<action>.Id'.
			if (!hasQueryParams) { return prevAction + ".Output."; }

			return prevAction + ".";
		}

		public override void AddMaps(RDataflowDocument doc)
		{
			var columns = CrudEndpointInfo.Table.Columns.Select(x => x.Name);
			var prevAction = Assets.GetPreResponseActionName(CrudEndpointInfo);
			var source = GetSource(prevAction);

			var destination = $"{Localizable.FlowTemplates.RestOutput.Prefix}." +
				$"{"Body"}.{"root"}.";

			columns.ForEach(element =>
			{
				//don't map this element if its being used in where clause
				if (Assets.UsesParamAndBody(CrudEndpointInfo, element))
				{ return; }

				var sourcePath = source + element;
				var destPath = destination + element;

				doc.Maps.Add(sourcePath, destPath, MapType.Data);
			});
		}
	}
}
