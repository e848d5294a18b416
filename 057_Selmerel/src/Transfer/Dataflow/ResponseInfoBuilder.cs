/*
 * Fills the ResponseInfo record attached to an outgoing response with status code, content type,
 * response URL, content, content length and status description. The builder takes its input
 * records and response settings from a RestOutputProcessorBase when it is constructed. When the
 * input record carries its own mapped ResponseInfo, the content type and, in body text mode, the
 * content come from that mapping. Otherwise the values come from the response settings and the
 * request URL, and a mapped Body is serialized to JSON. BuildPageResponseInfo sets only the status
 * code and content type.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Selmerel.Transfer.Dataflow;

public class ResponseInfoBuilder
{
	private RecordObject[] Input;
	private DataflowItemDataRestResponse RestResponse;
	private IFlowRuntimeContext Context;
	private bool HasCollection;

	public ResponseInfoBuilder(RecordObject[] input, RestOutputProcessorBase processor)
	{
		Input = input;
		RestResponse = processor.RestResponse;
		Context = processor.Context;
		HasCollection = processor.HasItemCollection;
	}

	public void BuildResponseInfo(RecordObject response, int nodeResponseInfoIndex)
	{
		// A negative index means the outbound meta has no ResponseInfo node, so nothing is set.
		if (nodeResponseInfoIndex < 0) return;

		// Only the first input record decides the info; First throws if the array is empty.
		var mappedInputRecord = Input.First();
		SetResponseInfo(response, nodeResponseInfoIndex, mappedInputRecord);
	}

	public void SetResponseInfo(RecordObject response, int nodeResponseInfoIndex, RecordObject inputRecord)
	{
		var responseInfo = Context.GetFromCacheOrCreate(response.Meta.GetReferencedAt(nodeResponseInfoIndex));
		var mappedRecord = inputRecord.GetReferencedOrNull(nodeResponseInfoIndex);

		response.SetReferenced(responseInfo, nodeResponseInfoIndex);
		
		if (mappedRecord is not null)
		{
			SetBodyTextResponseInfo();
		}
		else
		{
			SetCustomLayoutResponseInfo(responseInfo, inputRecord);
		}
			
		void SetBodyTextResponseInfo()
		{
			SetResponseInfoBasis();
			SetResponseInfoContent();
		}
		
		void SetResponseInfoBasis()
		{
			var contentType = mappedRecord.GetString("ContentType");
			
			responseInfo.SetValue("HttpStatusCode", HttpStatusCode);
			// A mapped ContentType takes precedence; when it is null the response setting is used.
			// This path sets no ResponseUrl.
			responseInfo.SetValue("ContentType", contentType ?? RestResponse.GetContentType());
		}

		void SetResponseInfoContent()
		{
			string content = string.Empty;
				
			// For string responses, use the reference from output record of the node, 
			// Because processor for string body only has 1 input record
			if (RestResponse.UseBodyText) // if body is mapped as string
			{
				content = mappedRecord.GetString("Content");
			}
			// For object responses, get content from the body object of output record (input of node)
			else if(IsBodyMapped(inputRecord)) 
			{
				// Without a mapped Body the content stays empty, which gives a ContentLength of 0.
				content = GetBodyContent(inputRecord);
			}

			SetInfoValues(responseInfo, content);
		}
	}

	int HttpStatusCode => (int)RestResponse.HttpStatusCode;

	private void SetCustomLayoutResponseInfo(RecordObject respInfo, IDataObject obj)
	{
		respInfo.SetValue("HttpStatusCode", HttpStatusCode);
		respInfo.SetValue("ContentType", RestResponse.GetContentType());
		respInfo.SetValue("ResponseUrl", GetResponseUrl());
		
		var content = string.Empty;
		
		if (IsBodyMapped(obj))
		{
			content = GetBodyContent(obj);
		}
		
		SetInfoValues(respInfo, content);
	}

	private string GetResponseUrl()
	{
		var baseUrl = JaldaLinContext.Host?.GetCompleteUrl();
		var resource = (Context as DataflowRuntimeContext).DocumentContext.Document.GetValueFromContext("RequestURL");
		return RestApiHelper.JoinPath(false, baseUrl, (string)resource);
	}

	internal RecordObject BuildPageResponseInfo(RecordObject response, int nodeResponseInfoIndex)
	{
		var responseInfo = Context.GetFromCacheOrCreate(response.Meta.GetReferencedAt(nodeResponseInfoIndex));

		response.SetReferenced(responseInfo, nodeResponseInfoIndex);
		
		responseInfo.SetValue("HttpStatusCode", HttpStatusCode);
		responseInfo.SetValue("ContentType", RestResponse.GetContentType());
		
		return responseInfo;
	}

	private void SetInfoValues(RecordObject respInfo, string content)
	{
		respInfo.SetValue("Content", content);
		// Length counts the characters of the JSON or text, not bytes.
		respInfo.SetValue("ContentLength", content?.Length);
		respInfo.SetValue("HttpStatusDescription", new HttpStatusCodeLookup().GetDescription(RestResponse.HttpStatusCode, RestResponse.SelectionIndex, RestResponse.SelectedCodeLookupKey));
	}

	private string GetBodyContent(IDataObject mappedInput)
	{
		if (!HasCollection)
		{
			return ObjectContent(mappedInput);
		}

		// With a body collection, every input record contributes one item and the result is a JSON
		// array, so three inputs give three elements; otherwise only the given record's Body is
		// serialized.
		return CollectionContent();
	}

	private static string ObjectContent(IDataObject mappedInput)
	{
		var bodyIndex = mappedInput.Meta.GetReferencedIndex("Body");

		return mappedInput.GetReferenced(bodyIndex).ToJson();
	}

	private string CollectionContent()
	{
		var collection = new List<IDataObject>();
		Input.ForEach(currentRecord =>
		{
			var bodyIndex = currentRecord.Meta.GetReferencedIndex("Body");
			// Takes the first RecordObject under the first child of each record's Body.
			var body = (RecordObject)currentRecord.GetReferenced(bodyIndex).GetChild(0).OfType<RecordObject>().First();
			collection.Add(body);
		});

		return RecordObjectMethods.ToJsonArray(collection);
	}

	private bool IsBodyMapped(IDataObject input)
	{
		var bodyIndex = input.Meta.GetReferencedIndex("Body");

		// A body counts as mapped only when the meta has a Body node and this record's reference
		// to it is not null.
		return bodyIndex > -1 && !input.IsReferencedNull(bodyIndex);
	}
}
