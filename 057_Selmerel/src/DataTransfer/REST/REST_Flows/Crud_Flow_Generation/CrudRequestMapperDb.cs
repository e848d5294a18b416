/*
 * Adds the request-side maps of a database CRUD flow, choosing them by operation. GET gets an
 * anchor map to the database source, and DELETE and PUT get a key parameter map. Any operation
 * that is neither GET nor DELETE also gets body-to-destination column maps, so PUT gets both of
 * the last two.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation
{
	public class CrudRequestMapperDb : CrudMapperDbBase
	{
		public CrudRequestMapperDb(DbEndpointCrudInfo endpointInfo) : base(endpointInfo)
		{
		}

		public override void AddMaps(RDataflowDocument doc)
		{
			//add anchor map to db source in case of GET
			if (Assets.IsGet(CrudEndpointInfo))
			{
				AddAnchorMap(doc, Localizable.FlowTemplates.DatabaseSource.Prefix);
			}

			if (Assets.IsDelete(CrudEndpointInfo) || Assets.IsPut(CrudEndpointInfo))
			{
				AddParameterMap(doc);
			}

			if (!Assets.IsGet(CrudEndpointInfo) && !Assets.IsDelete(CrudEndpointInfo))
			{
				AddElementMaps(doc);
			}

		}

		private void AddParameterMap(RDataflowDocument doc)
		{
			// Uses the key column name, or the first column's name when none is set; for key Id
			// the map runs from '<RestInput>.Parameters.Id' to '<DatabaseDest>.<inbound name>.Id'.
			var parameter = CrudEndpointInfo.KeyColumn?.Name ?? CrudEndpointInfo.Table.Columns.First().Name;
			var source = $"{Localizable.FlowTemplates.RestInput.Prefix}." +
						 $"{"Parameters"}.{parameter}";
			var destination = $"{Localizable.FlowTemplates.DatabaseDest.Prefix}." +
							  $"{Assets.GetDbInboundName(CrudEndpointInfo.Crudtype)}." +
							  $"{parameter}";
			doc.Maps.Add(source, destination, MapType.Data);

		}

		private void AddElementMaps(RDataflowDocument doc)
		{
			var columns = CrudEndpointInfo.Table.Columns.Select(x => x.Name);
			// Each column maps from the request body's root record to the destination's inbound
			// record field of the same name.
			var source = $"{Localizable.FlowTemplates.RestInput.Prefix}." +
						 $"{"Body"}.{"root"}.";

			var destination = Localizable.FlowTemplates.DatabaseDest.Prefix + "." +
				   Assets.GetDbInboundName(CrudEndpointInfo.Crudtype) + ".";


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
