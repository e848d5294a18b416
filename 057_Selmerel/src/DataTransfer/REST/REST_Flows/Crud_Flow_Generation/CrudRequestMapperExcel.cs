/*
 * Links the REST input to the Excel source action with a single user anchor map built by the base
 * class.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation
{
	public class CrudRequestMapperExcel : CrudMapperFileBase
	{
		private readonly FileEndpointCrudInfo _FileEndpointCrudInfo;

		public CrudRequestMapperExcel(FileEndpointCrudInfo fileEndpointCrudInfo) : base(fileEndpointCrudInfo)
		{
			_FileEndpointCrudInfo = fileEndpointCrudInfo;
		}

		public override void AddMaps(RDataflowDocument document)
		{
			AddAnchorMap(document,Localizable.FlowTemplates.ExcelSource.Prefix);
		}
	}
}
