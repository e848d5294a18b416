/*
 * Serves as the shared base for processors that emit a REST response step's output. OnInitialize
 * locates the Body item path on both sides and the outbound indices of the ResponseInfo, Headers
 * and Body nodes. The header and response info helpers depend on these values, so they work only
 * after initialization. Headers are copied from a mapped record into a cached header record, and
 * response info is handed to ResponseInfoBuilder.
 */
using Selmerel.Core;
using Selmerel.Sdk;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer.Dataflow;

public abstract class RestOutputProcessorBase : AsyncSetProcessorBase
{
	public readonly DataflowItemDataRestResponse RestResponse;

	protected ObjectPath InputItemsPath;
	protected ObjectPath OutputItemsPath;
	public bool HasItemCollection;

	protected int NodeResponseInfoIndex;
	protected int NodeCustomHeaderIndex;
	protected int NodeJsonBodyIndex;

	protected RestOutputProcessorBase(
		DataflowItemDataRestResponse dataflowItemDataRestOutput, IFlowRuntimeContext context)
		: base(dataflowItemDataRestOutput.Name)
	{
		RestResponse = dataflowItemDataRestOutput;
		Context = context;
	}

	protected override void OnInitialize()
	{
		base.OnInitialize();

		SetupPaths();

		SetIndexOfNodes();
	}

	private void SetupPaths()
	{
		SetInputItemsPath();

		SetOutputItemsPath();
	}

	private void SetIndexOfNodes()
	{
		// A negative index is treated as an absent node by AddHeaders and by ResponseInfoBuilder.
		NodeResponseInfoIndex = GetIndex("ResponseInfo");

		NodeCustomHeaderIndex = GetIndex("Headers");

		NodeJsonBodyIndex = GetIndex("Body");
	}

	private void SetOutputItemsPath()
	{
		OutputItemsPath = new ObjectPath(new[] { RestResponse.Name, "Body" });
		// If Body exists and has children, the path goes one level down to Body's first child.
		if (OutputItemsPath.IsValid(RestResponse.OutboundMeta) && OutputItemsPath.Meta.Children.Count > 0)
		{
			OutputItemsPath = new ObjectPath(OutputItemsPath, OutputItemsPath.Meta.Children[0]?.Name);
		}
	}

	private void SetInputItemsPath()
	{
		InputItemsPath = new ObjectPath(new[] { RestResponse.Name, "Body" });
		if (InputItemsPath.IsValid(RestResponse.InboundMeta) && InputItemsPath.Meta.Children.Count > 0)
		{
			InputItemsPath = new ObjectPath(InputItemsPath, InputItemsPath.Meta.Children[0]?.Name);
			// Only the inbound side sets HasItemCollection; ResponseInfoBuilder then serializes
			// all inputs as a JSON array.
			HasItemCollection = true;
		}
	}

	private int GetIndex(string key) => RestResponse.OutboundMeta.GetReferencedIndex(key);

	protected IReadOnlyCollection<IDataObject> FindInputItems(IDataObject topNode)
	{
		return InputItemsPath.GetObjects(topNode);
	}

	protected void AddHeaders(IEditableObject response, RecordObject record)
	{
		// headers were defined
		if (NodeCustomHeaderIndex > -1)
		{
			var headerInfo = Context.GetFromCacheOrCreate(response.Meta.GetReferencedAt(NodeCustomHeaderIndex));
			var reference = record.GetReferencedOrNull(NodeCustomHeaderIndex);
				
			// Not mapped and no values provided by user / no defaults set
			if (reference is null && headerInfo.AreAllValuesNullOrEmpty()) return;
			
			// A header record that holds defaults is still attached even when nothing is mapped.
			response.SetReferenced(headerInfo, NodeCustomHeaderIndex);
			FillHeaders(reference, headerInfo);
		}
	}
	
	protected void FillHeaders(IDataObject reference, RecordObject headerInfo)
	{
		if (reference is null) return;

		var meta = reference.Meta;
			
		if (meta is not null)
		{
			meta.Elements.OfType<MetaElement>()
				.ForEach(element =>
				{
					// Null values are skipped, so defaults already in the header record survive.
					var headerValue = reference.GetValueSafe(element.Name);
					if (headerValue != null)
					{
						headerInfo.SetValue(element.Name, headerValue);
					}
				});
		}

		// Messages are copied even when the reference has no meta.
		SetMessages(reference, headerInfo);
	}

	protected virtual void SetMessages(IDataObject reference,RecordObject headerInfo)
	{
		if (reference is RecordObject record)
		{
			var processingMessages = record.Messages;
				
			if (processingMessages != null)
			{
				headerInfo.Messages.AddRange(processingMessages);
			}
		}
	}

	protected virtual void AddResponseInfo(RecordObject[] input, RecordObject output, bool isLastPage)
	{
		// The builder receives the whole input array but uses only its first record for the info.
		var responseInfoBuilder = new ResponseInfoBuilder(input, this);

		responseInfoBuilder.BuildResponseInfo(output, NodeResponseInfoIndex);
	}
}
