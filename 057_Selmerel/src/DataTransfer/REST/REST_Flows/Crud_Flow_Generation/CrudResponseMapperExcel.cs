/*
 * Maps every table column from the Excel source's output to the same-named field under the REST
 * output's Body.root, with no columns skipped.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation
{
	public class CrudResponseMapperExcel : CrudMapperFileBase
	{
		public CrudResponseMapperExcel(FileEndpointCrudInfo fileEndpointCrudInfo) : base(fileEndpointCrudInfo)
		{
		}

		public override void AddMaps(RDataflowDocument document)
		{
			var columns = FileEndpointCrudInfo.Table.Columns;
			var source = $"{Localizable.FlowTemplates.ExcelSource.Prefix}.{"Output."}";
			var destination = $"{Localizable.FlowTemplates.RestOutput.Prefix}.{"Body"}.{"root"}.";

			columns.ForEach(column =>
			{
				// For column Name the map runs from '<ExcelSource>.Output.Name' to
				// '<RestOutput>.Body.root.Name'.
				var sourcePath = source + column.Name;
				var destPath = destination + column.Name;
				document.Maps.Add(sourcePath, destPath, MapType.Data);
			});
		}
	}
}
