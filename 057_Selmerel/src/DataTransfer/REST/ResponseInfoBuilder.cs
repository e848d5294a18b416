/*
 * Fills the ResponseInfo node of a REST response record with status code, content type, content,
 * content length and status description. When the first input record has its own ResponseInfo node
 * mapped, that node supplies content type and, with UseBodyText, the content; otherwise the
 * response settings are used and a ResponseUrl is added. Body content is one input's Body node as
 * JSON, or, when the processor has an item collection, a JSON array built from every input record.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Selmerel.Core;
using Selmerel.Transfer;

// ReSharper disable InconsistentNaming

namespace Selmerel.DataTransfer.REST;

public class ResponseInfoBuilder
{
    private IServerComponentHost Host { get; }
    private int HttpStatusCode => (int)RestResponse.HttpStatusCode;
    private readonly IFlowRuntimeContext Context;
    private readonly bool HasCollection;
    private readonly RecordObject[] Input;
    private readonly DataflowItemDataRestResponse RestResponse;

    public ResponseInfoBuilder(IServerComponentHost host, RecordObject[] input, RestOutputProcessorBase processor)
    {
        Host = host;
        Input = input;
        RestResponse = processor.RestResponse;
        Context = processor.Context;
        HasCollection = processor.HasItemCollection;
    }

    public void BuildResponseInfo(RecordObject response, int nodeResponseInfoIndex)
    {
        // A negative index means the outbound layout has no ResponseInfo node, so nothing is
        // written.
        if(nodeResponseInfoIndex < 0)
        {
            return;
        }

        // Only the first input record decides the mapping; Input must not be empty, as First
        // throws on an empty array.
        var inputRecord = Input.First();
        SetResponseInfo(response, nodeResponseInfoIndex, inputRecord);
    }

    public void SetResponseInfo
        (RecordObject response, int nodeResponseInfoIndex, RecordObject inputRecord)
    {
        // The ResponseInfo record comes from the runtime context cache and is attached to the
        // response before any value is set.
        var responseInfo = Context.GetFromCacheOrCreate(response.Meta.GetReferencedAt(nodeResponseInfoIndex));
        var mappedRecord = inputRecord.GetReferencedOrNull(nodeResponseInfoIndex);
        response.SetReferenced(responseInfo, nodeResponseInfoIndex);

        if(mappedRecord != null)
        {
            SetBodyTextResponseInfo();
        }
        else
        {
            SetCustomLayoutResponseInfo(responseInfo, inputRecord);
        }

        return;

        void SetBodyTextResponseInfo()
        {
            SetResponseInfoBasis();
            SetResponseInfoContent();
        }

        void SetResponseInfoBasis()
        {
            var reqContentType = mappedRecord.GetString("ContentType");
            responseInfo.SetValue("HttpStatusCode", HttpStatusCode);
            // A ContentType mapped on the input wins; a null one falls back to the response's
            // configured type.
            responseInfo.SetValue("ContentType", reqContentType ?? RestResponse.GetContentType());
        }

        void SetResponseInfoContent()
        {
            var content = string.Empty;
            // Content precedence: mapped Content text when UseBodyText is on, else the Body node
            // as JSON when mapped, else an empty string.
            if(RestResponse.UseBodyText)
            {
                content = mappedRecord.GetString("Content");
            }

            else if(IsBodyMapped(inputRecord))
            {
                content = GetBodyContent(inputRecord);
            }

            SetInfoValues(responseInfo, content);
        }
    }

    private void SetCustomLayoutResponseInfo(RecordObject respInfo, IDataObject obj)
    {
        respInfo.SetValue("HttpStatusCode", HttpStatusCode);
        respInfo.SetValue("ContentType", RestResponse.GetContentType());
        respInfo.SetValue("ResponseUrl", GetResponseUrl());
        var content = string.Empty;

        // A multipart response always renders body content, even when Body is not mapped.
        if(IsBodyMapped(obj) || RestResponse.IsMultipartResponse())
        {
            content = GetBodyContent(obj);
        }

        SetInfoValues(respInfo, content);
    }

    private string GetResponseUrl()
    {
        var completeUrl = Host?.GetCompleteUrl();

        // The context must be a DataflowRuntimeContext; any other type makes the as-cast null and
        // the member access throws.
        var requestUrl = (Context as DataflowRuntimeContext).DocumentContext.Document
                                                                           .GetValueFromContext("RequestURL");

        return RestApiHelper.JoinPath(false, new[] {completeUrl, requestUrl});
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
        // ContentLength counts the characters of the string and is null when content is null.
        respInfo.SetValue("ContentLength", content?.Length);
        respInfo.SetValue("HttpStatusDescription",
                          new HttpStatusCodeLookup().GetDescription(RestResponse.HttpStatusCode,
                                                                    RestResponse.SelectionIndex,
                                                                    RestResponse.SelectedCodeLookupKey));
    }

    private string GetBodyContent(IDataObject mappedInput)
    {
        if(!HasCollection)
        {
            return ObjectContent(mappedInput);
        }

        return CollectionContent();
    }

    private static string ObjectContent(IDataObject mappedInput)
    {
        var bodyIndex = mappedInput.Meta.GetReferencedIndex("Body");
        return mappedInput.GetReferenced(bodyIndex).ToJson(true);
    }

    private string CollectionContent()
    {
        var collection = new List<IDataObject>();
        Input.ForEach(currentRecord =>
                      {
                          var bodyIndex = currentRecord.Meta.GetReferencedIndex("Body");
                          var bodyNode = currentRecord.GetReferenced(bodyIndex);
                          // Each input contributes one array element, the first RecordObject under
                          // its Body node's first child; First throws if there is none.
                          var firstObj = bodyNode.GetChild(0).OfType<RecordObject>().First();
                          collection.Add(firstObj);
                      });

        return RecordObjectMethods.ToJsonArray(collection);
    }

    private bool IsBodyMapped(IDataObject input)
    {
        var index = input.Meta.GetReferencedIndex("Body");
        // GetReferencedIndex gives -1 when the layout has no Body node; a present but unset Body
        // also counts as not mapped.
        return index > -1 && !input.IsReferencedNull(index);
    }
}
