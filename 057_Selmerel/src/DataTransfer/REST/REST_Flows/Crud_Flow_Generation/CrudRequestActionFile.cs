/*
 * Adds the REST input action for a file-backed CRUD flow. Unlike the database version, it always
 * uses GET and synchronous processing, sets no parameters or body layout, and takes only
 * description and resource from the endpoint.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.DataContracts;

namespace Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation
{
	public class CrudRequestActionFile : CrudActionBase
	{
		private readonly FileEndpointCrudInfo _FileEndpointCrudInfo;

		public CrudRequestActionFile(FileEndpointCrudInfo fileEndpointCrudInfo)
		{
			_FileEndpointCrudInfo = fileEndpointCrudInfo;
		}

		public override void AddAction(RDataflowDocument document)
		{
			var dataRestRequest = new DataflowItemDataRestRequest
			{
				Name = Localizable.FlowTemplates.RestInput.Prefix,
				Description = _FileEndpointCrudInfo.Description,
				RestMethod = RestMethod.Get,
				Resource = _FileEndpointCrudInfo.Resource,
				RequestProcessingType = RequestProcessingType.Sync
				
			};
			// Its prefix is the source that AddAnchorMap links from.
			var item = new FlowDocumentItemAction(
				"RestInput",
				Localizable.FlowTemplates.RestInput.Prefix)
				{
					ItemData = dataRestRequest
				};

			document.Actions.Add(item);
		}
	}
}
