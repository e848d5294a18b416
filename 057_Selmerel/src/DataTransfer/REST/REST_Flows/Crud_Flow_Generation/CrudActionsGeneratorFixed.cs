/*
 * Supplies the actions for a REST flow that reads a fixed-length file. They are a GET request
 * input, a source built from the given fixed-length settings, and a JSON response output, added in
 * that order through the inherited Add.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation
{
	public class CrudActionsGeneratorFixed : CrudActionsGeneratorBase
	{
		private readonly FileEndpointCrudInfo _FileEndpointCrudInfo;
		private readonly DataflowItemDataSourceFixed _DataflowItemDataSourceFixed;

		public CrudActionsGeneratorFixed(FileEndpointCrudInfo fileEndpointCrudInfo, DataflowItemDataSourceFixed dataflowItemDataSourceFixed)
		{
			_FileEndpointCrudInfo = fileEndpointCrudInfo;
			_DataflowItemDataSourceFixed = dataflowItemDataSourceFixed;
		}

		protected override void AddAllActions()
		{
			Add(new CrudRequestActionFile(_FileEndpointCrudInfo));
			// Only this source action differs from the delimited and Excel generators; the request
			// and response actions are the same.
			Add(new CrudSourceFixedAction(_FileEndpointCrudInfo,_DataflowItemDataSourceFixed));
			Add(new CrudResponseFileAction(_FileEndpointCrudInfo));
		}
	}
}
