/*
 * Adds a raw body. The input is narrowed to its first referenced object, and without one no body
 * is added. If that object's meta has elements, its first value is sent, or an empty string if
 * that value is null; otherwise the configured raw content is sent. The configured content type is
 * used as both the parameter name and the content type.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using RestSharp;

namespace Selmerel.DataTransfer.REST.REST_Flows
{
    internal class RestApiRawRequestBuilder : RestApiRequestBuilder
    {
        public RestApiRawRequestBuilder(
            IServerComponentHost host,
            DataflowItemDataRestOpenApi itemData,
            RecordObject input,
            string resource,
            RestInvokerTraceWriter traceHandler)
            : base(
                host,
                itemData,
                input,
                resource)
        {
            
        }


        protected override void AddBody()
        {
            if(Input is not null)
            {
                Input = Input.GetReferenced(0) as RecordObject;
            }
            
            if(Input is null)
            {
                return;
            }
            
            string rawContent = Input.Meta.Elements.Count > 0 ? Input[0]?.ToString() ?? string.Empty : ItemData.InputRawContent;
            string contentType = ItemData.InputRawContentType;
            Request.AddParameter(new BodyParameter(contentType, rawContent, contentType, DataFormat.None));
        }
    }
}
