/*
 * Builds a small standalone record for an empty response with a message. It holds the configured
 * status code and custom message instead of the action's outbound layout.
 */
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST;

public class EmptyResponseWithMessage : EmptyResponseInfoBuilder
{
    public EmptyResponseWithMessage(DataflowItemDataRestResponse RestResponseInstance) : base(RestResponseInstance)
    {
    }
    public override RecordObject GetDefaultResponse()
    {
        // The meta is created here with only two elements, HttpStatusCode and CustomMessage, so
        // this response does not depend on the action's built layouts.
        var metaObject = new MetaObject("EmptyResponseInfo");
        metaObject.Elements.Add(new MetaElement("HttpStatusCode", DataType.Integer));
        metaObject.Elements.Add(new MetaElement("CustomMessage", DataType.Integer));

        return SetData(metaObject);
    }

    private RecordObject SetData(IMetaObject metaObject)
    {
        RecordObject recordObject = new(metaObject);
        recordObject.SetValue("HttpStatusCode", _RestResponseInstance.EmptyResponseModel.StatusCode);
        recordObject.SetValue("CustomMessage", _RestResponseInstance.EmptyResponseModel.CustomErrorMessage);

        return recordObject;
    }
}
