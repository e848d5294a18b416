/*
 * Builds a dataflow document for a CAPI endpoint. It reads the REST API definition XML at the
 * endpoint's flow path, picks the operation whose method and resource match the endpoint, and
 * turns that operation's request and responses into RestInput and RestOutput actions. Build
 * returns null when the path is blank, when the file does not yield a RestApiSet, when no
 * operation matches, or when the deployment has no dataflow artifact.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer.Dataflow;
using System;
using System.Linq;
using System.Net;
using DataflowItemDataRestRequest = Selmerel.DataTransfer.REST.DataflowItemDataRestRequest;
using DataflowItemDataRestResponse = Selmerel.DataTransfer.REST.DataflowItemDataRestResponse;

namespace Selmerel.Transfer
{
	/// <summary>
	/// This class Builds an RDataflowDocument from an Endpoint CAPI data flow configuration.
	/// </summary>
	public class RDataflowForCapiBuilder : DisposableBase
	{
		private readonly ResourceCatalogArtifactPersister _catalogArtifactPersister;
		private readonly Endpoint _endpoint;
		public RDataflowForCapiBuilder(IServerComponentHost host, Endpoint endpoint)
		{
			_catalogArtifactPersister = new ResourceCatalogArtifactPersister(host);
			_endpoint = endpoint;
		}
		public RDataflowDocument Build(SwaggerContext context)
		{
			// FlowPath?.Path also covers a missing FlowPath. Later steps dereference FlowPath, so
			// this check has to come first.
			if (string.IsNullOrWhiteSpace(_endpoint.FlowPath?.Path))
				return null;
			var apiDefinition = LoadApiDefinition();
			if (apiDefinition == null)
				return null;
			var operation = FindMatchingOperation(apiDefinition);
			if (operation == null)
				return null;
			var artifact = GetArtifactForEndpoint();
			if (artifact == null)
				return null;
			// The path is rewritten after matching, so matching uses the original path. Example:
			// artifact path "sales" and "/orders" give "api/capi/sales/orders".
			operation.ResourcePath = GetRestResource(operation, artifact);
			return CreateRDataflowDocument(operation);
		}
		private RestApiSet LoadApiDefinition()
			=> XmlConverter.XmlFileToClassObject(_endpoint?.FlowPath?.Path, typeof(RestApiSet)) as RestApiSet;
		private RestOperation FindMatchingOperation(RestApiSet apiDefinition)
			=> apiDefinition.Paths.SelectMany(path => path.Operations)
				.FirstOrDefault(MatchesEndpoint);
		/// <summary>
		/// Both comparisons ignore case but are otherwise exact, so a leading slash has to match
		/// too. The first match across all paths wins.
		/// </summary>
		private bool MatchesEndpoint(RestOperation operation)
			=> operation.Method.Equals(_endpoint.RestMethod.ToString(), StringComparison.OrdinalIgnoreCase) &&
			operation.ResourcePath.Equals(_endpoint.Resource, StringComparison.OrdinalIgnoreCase);
		/// <summary>
		/// Only the first artifact of type Dataflow in the deployment is used.
		/// </summary>
		private ResourceCatalogArtifact GetArtifactForEndpoint()
			=> _catalogArtifactPersister.GetArtifactsByDeploymentId(_endpoint.DeploymentId)
				.FirstOrDefault(item => item.ArtifactType == CatalogArtifactType.Dataflow);
		private string GetRestResource(RestOperation operation, ResourceCatalogArtifact artifact)
			=> "api/capi/" + artifact.ArtifactPath + "/" + operation.ResourcePath.TrimStart('/');
		private RDataflowDocument CreateRDataflowDocument(RestOperation operation)
		{
			// The document takes the file name of the flow's UNC path.
			var flow = new RDataflowDocument { Name = FilePath.GetFileName(_endpoint.FlowPath.UncPath) };
			AddRequestAction(flow, operation);
			AddResponseActions(flow, operation);
			return flow;
		}
		private void AddRequestAction(RDataflowDocument flow, RestOperation operation)
		{
			var requestData = CreateRequestData(operation);
			var action = new FlowDocumentItemAction("RestInput", "RestRequestContext")
			{
				ItemData = requestData
			};
			flow.AddAction(action);
		}
		private DataflowItemDataRestRequest CreateRequestData(RestOperation operation)
		{
			var request = new DataflowItemDataRestRequest
			{
				RestMethod = (RestMethod)default(RestMethod).GetValueForDescription(operation.Method),
				Resource = operation.ResourcePath,
				Description = operation.Description,
				RequestFormat = operation.RequestFormat
			};
			// ContentType keeps its default unless the operation supplies a non-blank value.
			if (!string.IsNullOrWhiteSpace(operation.InputContentType))
				request.ContentType = operation.InputContentType;
			// An input layout is built only when the operation defines request metadata.
			if (operation.RequestMeta != null)
				request.InputLayout = BuildBodyLayout(operation.RequestMeta);
			request.Parameters.AppendRestParams(operation.RestParameterPropertiesList);
			return request;
		}
		private void AddResponseActions(RDataflowDocument flow, RestOperation operation)
		{
			// Each response becomes its own RestOutput action named by its position, such as
			// RESP_0 and then RESP_1.
			operation.Responses.Select((response, index) => (response, index))
				.ForEach(tup =>
				{
					var (response, index) = tup;
					var responseData = CreateResponseData(response);
					var action = new FlowDocumentItemAction("RestOutput", $"RESP_{index}")
					{
						ItemData = responseData
					};
					flow.AddAction(action);
				});
		}
		private DataflowItemDataRestResponse CreateResponseData(RestResponse response)
		{
			return new DataflowItemDataRestResponse
			{
				BodyLayout = BuildBodyLayout(response.ResponseMeta),
				HttpStatusCode = (HttpStatusCode)response.HttpCode,
				ResponseFormat = response.ResponseFormat
			};
		}
		private RecordLayout BuildBodyLayout(MetaObject meta)
		{
			// The meta object is first built into a layout, and that layout is then converted into
			// a REST client record layout.
			var layout = MetaObjectBuilder.Build(meta, null, true);
			return RestClientLayoutBuilder.BuildLayout(layout);
		}

	}
}
