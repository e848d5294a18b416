/*
 * Adds the REST input action of a database CRUD flow. It copies description, method and resource
 * from the endpoint and derives the processing type from its sync and async flags. A query
 * parameter for the key is added when the operation type allows parameters, and a body layout is
 * built when the type allows a body.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation
{
	public class CrudRequestActionDatabase : CrudActionDbBase
	{
		public CrudRequestActionDatabase(DbEndpointCrudInfo endpointInfo) : base(endpointInfo)
		{
		}

		public override void AddAction(RDataflowDocument document)
		{
			var dataRestRequest = new DataflowItemDataRestRequest
			{
				Name = Localizable.FlowTemplates.RestInput.Prefix,
				Description = CrudEndpointInfo.Description,
				RestMethod = CrudEndpointInfo.Method,
				Resource = CrudEndpointInfo.Resource,
				Parameters = GetParameters(),
				RequestProcessingType = GetProcessingType(CrudEndpointInfo.IsSync, CrudEndpointInfo.IsAsync)
			};

			SetInputLayout(dataRestRequest);

			var item = new FlowDocumentItemAction(
				"RestInput",
				Localizable.FlowTemplates.RestInput.Prefix)
				{
					ItemData = dataRestRequest
				};

			document.Actions.Add(item);
		}

		private void SetInputLayout(DataflowItemDataRestRequest request)
		{
			// Operation types without a request body leave the request's layouts unbuilt.
			if (!Assets.CanHaveRequestBody(CrudEndpointInfo.Crudtype))
			{ return; }
			request.BuildLayout();
			request.BodyLayout = new RecordLayout(Assets.GetBodyMeta(CrudEndpointInfo));
			request.BuildInputLayout(true);
		}

		private RecordLayout GetParameters()
		{
			if (!Assets.CanHaveRequestParams(CrudEndpointInfo.Crudtype))
			{
				return new RecordLayout();
			}

			// Uses the key column, or the first table column when none is set; this single field
			// becomes a query-string parameter.
			var key = CrudEndpointInfo.KeyColumn ?? CrudEndpointInfo.Table?.Columns?.FirstOrDefault();

			var paramsLayout = new RecordLayout()
			{
				Name = "Parameters"
			};

			var keyMetaElement = new MetaElement(key.Name, key.DataType);

			paramsLayout.Fields.Add(new RecordField(keyMetaElement)
			{
				ParameterType = RestParameterLocationType.Query
			});


			return paramsLayout;
		}
	}
}
