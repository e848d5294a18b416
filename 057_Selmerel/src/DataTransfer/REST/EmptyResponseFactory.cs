/*
 * Returns the empty-body builder when the model asks for an empty body, and the message builder
 * otherwise.
 */
namespace Selmerel.DataTransfer.REST;

public static class EmptyResponseFactory
{
    public static EmptyResponseInfoBuilder GetBuilder(DataflowItemDataRestResponse RestResponseInstance, EmptyResponseModel emptyResponseModel)
    {
        return emptyResponseModel.IsEmptyBody
               ? new EmptyResponseBody(RestResponseInstance)
               : new EmptyResponseWithMessage(RestResponseInstance);
    }
}
