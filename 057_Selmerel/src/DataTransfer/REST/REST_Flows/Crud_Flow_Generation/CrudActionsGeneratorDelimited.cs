/*
 * Supplies the actions for a REST flow that reads a delimited file. They are a GET request input,
 * a source built from the given delimited settings, and a JSON response output, added in that
 * order through the inherited Add.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation
{
	public class CrudActionsGeneratorDelimited : CrudActionsGeneratorBase
	{
		private readonly FileEndpointCrudInfo _FileEndpointCrudInfo;
		private readonly DataflowItemDataSourceDelimited _DataflowItemDataSourceDelimited;

		public CrudActionsGeneratorDelimited(FileEndpointCrudInfo fileEndpointCrudInfo, DataflowItemDataSourceDelimited dataflowItemDataSourceDelimited)
		{
			_FileEndpointCrudInfo = fileEndpointCrudInfo;
			_DataflowItemDataSourceDelimited = dataflowItemDataSourceDelimited;
		}

		protected override void AddAllActions()
		{
			Add(new CrudRequestActionFile(_FileEndpointCrudInfo));
			// Only this middle action differs between the delimited, Excel and fixed-length
			// generators; the outer two take just the endpoint info.
			Add(new CrudSourceDelimitedAction(_FileEndpointCrudInfo,_DataflowItemDataSourceDelimited));
			Add(new CrudResponseFileAction(_FileEndpointCrudInfo));
		}
	}
}
