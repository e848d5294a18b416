/*
 * Adds the REST output action of a file-backed CRUD flow: a JSON response with status 200,
 * optional pagination from the endpoint, and an output layout from its body metadata. It follows
 * the same build order as the database response action.
 */
using System.Net;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation
{
	internal class CrudResponseFileAction : CrudActionFileBase
	{
		public CrudResponseFileAction(FileEndpointCrudInfo fileEndpointCrudInfo) : base(fileEndpointCrudInfo)
		{
		}

		public override void AddAction(RDataflowDocument document)
		{
			var response = new DataflowItemDataRestResponse()
			{
				Name = Localizable.FlowTemplates.RestOutput.Prefix,
				UseBodyText = false,
				HttpStatusCode = HttpStatusCode.OK,
				ResponseFormat = RestFormatType.Json,
				ContentType = RestFormatType.Json.GetDescription()
			};

			AddPagination(response, _FileEndpointCrudInfo.EnablePagination);
			response.BuildLayout();

			SetOutputLayout(response, Assets.GetBodyMeta(_FileEndpointCrudInfo));
			response.BuildOutputLayout(true);

			// Always passes false, unlike the database response, which passes whether the key is
			// unique.
			ChangeCardinality(response,false);

			var item = new FlowDocumentItemAction("RestOutput", Localizable.FlowTemplates.RestOutput.Prefix)
			{
				ItemData = response
			};

			document.Actions.Add(item);
		}
	}
}
