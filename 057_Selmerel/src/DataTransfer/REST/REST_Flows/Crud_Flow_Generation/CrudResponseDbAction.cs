/*
 * Adds the REST output action of a database CRUD flow. It is a JSON response with status 200,
 * optional pagination, and an output layout from the endpoint's body metadata; its cardinality is
 * set by whether the key is unique.
 */
using System.Net;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation
{
	internal class CrudResponseDbAction : CrudActionDbBase
	{
		public CrudResponseDbAction(DbEndpointCrudInfo endpointInfo):base(endpointInfo)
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

			AddPagination(response,CrudEndpointInfo.EnablePagination);
			response.BuildLayout();

			SetOutputLayout(response, Assets.GetBodyMeta(CrudEndpointInfo));
			response.BuildOutputLayout(true);

			// Cardinality follows IsKeyUnique here, while the file response always passes false.
			ChangeCardinality(response, CrudEndpointInfo.IsKeyUnique());

			var item = new FlowDocumentItemAction("RestOutput", Localizable.FlowTemplates.RestOutput.Prefix)
			{
				ItemData = response
			};

			document.Actions.Add(item);
		}
	}
}
