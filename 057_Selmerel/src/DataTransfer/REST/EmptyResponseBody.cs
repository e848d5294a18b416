/*
 * Builds the default record for an empty response that keeps the full outbound layout. It
 * serializes the default Body record to JSON and writes that text, the configured status code and
 * the content type into the ResponseInfo section.
 */
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST;

public class EmptyResponseBody : EmptyResponseInfoBuilder
{
    public EmptyResponseBody(DataflowItemDataRestResponse RestResponseInstance) : base(RestResponseInstance)
    {
    }

    public override RecordObject GetDefaultResponse()
    {
        // The record is shaped by the action's OutboundMeta, so the response layouts must already
        // be built; BuildDefaultObject(true) fills it before its sections are read.
        var recordObject = new RecordObject(_RestResponseInstance.OutboundMeta);
        recordObject.BuildDefaultObject(true);
        MakeBody(recordObject);
        return recordObject;
    }

    void MakeBody(RecordObject recordObject)
    {
        var responseInfo = (RecordObject)GetRecordObjectFrom(recordObject, "ResponseInfo");
        // The default Body is serialized to a JSON string, which becomes the Content value of
        // ResponseInfo.
        var content = GetEmptyJsonContent(recordObject);

        PopulateEmptyBody(responseInfo, content);
    }

    private void PopulateEmptyBody(RecordObject responseInfo, string content)
    {
        responseInfo.SetValue("Content", content);
        responseInfo.SetValue("HttpStatusCode", _RestResponseInstance.EmptyResponseModel.StatusCode);
        responseInfo.SetValue("ContentType", _RestResponseInstance.GetContentType());
    }

    string GetEmptyJsonContent(RecordObject recordObject)
    {
        var Body = GetRecordObjectFrom(recordObject, "Body");

        return Body.ToJson(false, true, true);
    }

    /// <summary>
    /// Returns null when the meta has no referenced object with that name (index below zero) or
    /// when that referenced slot is null in the record.
    /// </summary>
    IDataObject GetRecordObjectFrom(RecordObject recordObject, string constant)
    {
        int index = recordObject.Meta.GetReferencedIndex(constant);
        if (index < 0 || recordObject.IsReferencedNull(index))
        {
            return null;
        }

        return recordObject.GetReferenced(index);
    }
}
