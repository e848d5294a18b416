/*
 * Links the REST input to the delimited source action with a single user anchor map built by the
 * base class.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation
{
	public class CrudRequestMapperDelimited : CrudMapperFileBase
	{
		private readonly FileEndpointCrudInfo _FileEndpointCrudInfo;

		public CrudRequestMapperDelimited(FileEndpointCrudInfo delimitedEndpointCrudInfo) : base(delimitedEndpointCrudInfo)
		{
			_FileEndpointCrudInfo = delimitedEndpointCrudInfo;
		}

		public override void AddMaps(RDataflowDocument document)
		{
			AddAnchorMap(document,Localizable.FlowTemplates.DelimitedSource.Prefix);
		}
	}
}
