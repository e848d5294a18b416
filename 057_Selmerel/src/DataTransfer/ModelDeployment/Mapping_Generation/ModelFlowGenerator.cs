/*
 * Generates data maps for a flow taken from an RDataflowDocument. The constructor picks the
 * request, model and response actions. FlowWithDependentMap then links request body fields to
 * model inputs and model outputs to response body fields.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.DataTransfer.REST.REST_Flows;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using DataflowItemDataRestRequest = Selmerel.DataTransfer.REST.DataflowItemDataRestRequest;
using DataflowItemDataRestResponse = Selmerel.DataTransfer.REST.DataflowItemDataRestResponse;

namespace Selmerel.DataTransfer.ModelDeployment.Mapping_Generation;

public class DeployLLMPlotFlow
{
	private string BasePath { get; }

	public DeployLLMPlotFlow(string basePath)
	{
		BasePath = basePath;
	}

	public void Deploy(IEnumerable<RDataflowDocument> documentsToDeploy)
	{
		var message = documentsToDeploy.Any();
	}
}

/// <summary>
/// Builds the maps of a flow that passes the fields of a REST request through a fine-tuned language model action
/// and passes the model's output fields on to the REST response.
/// </summary>
public class ModelFlowGenerator : IHasMappingInfoLLM
{
	public IEnumerable<FlowDocumentItemAction> StartActions { get; }
	public FlowDocumentItemAction ItemData { get; }
	public FlowDocumentItemAction ResponseLayout { get; }
	public FlowDocument Document { get; }

	public ModelFlowGenerator(RDataflowDocument metric)
	{
		// This Where query is lazy, so it is re-evaluated on each use. The map builder uses only
		// its first match.
		StartActions = metric.Actions.Where(x => x.ItemData is DataflowItemDataRestRequest);

		// First throws InvalidOperationException if the document has no model action, and likewise
		// the next line throws if it has no response action.
		ItemData = metric.Actions.First(x => x.ItemData is DataflowItemDataLLMFinetune);

		ResponseLayout = metric.Actions.First(x => x.ItemData is DataflowItemDataRestResponse);

		// This runs last because it reads StartActions, ItemData and ResponseLayout, which are all
		// set above.
		Document = FlowWithDependentMap();
	}

	private DataflowDocument FlowWithDependentMap()
	{
		DataflowDocument doc = new();

		var inputMetaElements = ItemData.InboundMeta.Referenced["Input"].Elements;

		var outputMetaElements = ItemData.OutboundMeta.Referenced["Output"].Elements;

		inputMetaElements.Cast<IMetaElement>().ForEach(element =>
		{
			// For example, request 'Req' and input element 'prompt' map 'Req.Body.root.prompt' to
			// '<model>.Input.prompt'. Every input comes from the first request action, and with no
			// request action this throws.
			var from = StartActions.First().Name + ".Body.root." + element.Name;

			var to = $"{ItemData.Name}.Input.{element.Name}";

			doc.Maps.Add(from, to, MapType.Data);
		});

		outputMetaElements.Cast<IMetaElement>().ForEach(element =>
		{
			var from = $"{ItemData.Name}.Output.{element.Name}";

			var to = ResponseLayout.Name + ".Body.root." + element.Name;

			doc.Maps.Add(from, to, MapType.Data);
		});

		return doc;
	}
}
