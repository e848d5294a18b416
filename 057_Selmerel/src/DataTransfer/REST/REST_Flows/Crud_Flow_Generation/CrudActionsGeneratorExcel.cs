/*
 * Supplies the actions for a REST flow that reads an Excel file. They are a GET request input, a
 * source built from the given Excel settings, and a JSON response output, added in that order
 * through the inherited Add.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation
{
	public class CrudActionsGeneratorExcel : CrudActionsGeneratorBase
	{
		private readonly FileEndpointCrudInfo _FileEndpointCrudInfo;
		private readonly DataflowItemDataSourceExcel _DataflowItemDataSourceExcel;
		public CrudActionsGeneratorExcel(FileEndpointCrudInfo fileEndpointCrudInfo, DataflowItemDataSourceExcel dataflowItemDataSourceExcel)
		{
			_FileEndpointCrudInfo = fileEndpointCrudInfo;
			_DataflowItemDataSourceExcel = dataflowItemDataSourceExcel;
		}

		protected override void AddAllActions()
		{
			Add(new CrudRequestActionFile(_FileEndpointCrudInfo));
			// Only this source action differs from the delimited and fixed-length generators; the
			// request and response actions are the same.
			Add(new CrudSourceExcelAction(_FileEndpointCrudInfo, _DataflowItemDataSourceExcel));
			Add(new CrudResponseFileAction(_FileEndpointCrudInfo));
		}
	}
}
