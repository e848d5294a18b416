/*
 * Links the REST input to the fixed-length source action with a single user anchor map built by
 * the base class.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation
{
	public class CrudRequestMapperFixed : CrudMapperFileBase
	{
		private readonly FileEndpointCrudInfo _FileEndpointCrudInfo;

		public CrudRequestMapperFixed(FileEndpointCrudInfo fixedEndpointCrudInfo) : base(fixedEndpointCrudInfo)
		{
			_FileEndpointCrudInfo = fixedEndpointCrudInfo;
		}

		public override void AddMaps(RDataflowDocument document)
		{
			AddAnchorMap(document,Localizable.FlowTemplates.FixedLengthSource.Prefix);
		}
	}
}
