/*
 * Executes a REST request through the API context and stores the wrapped response back on the
 * context, without timing or logging.
 */
using RestSharp;

namespace Selmerel.DataTransfer.REST
{
    public class RequestExecuterWithoutLogs : RestRequestExecuterBase
    {
        public override void ExecuteRequest(RestRequest request)
        {
            var response = _ApiContext.ExecuteRequestGetResponse(request);
            
            _ApiContext.ResponseContent = new ResponseContent(_ApiContext.ItemData, response);
        }
        public RequestExecuterWithoutLogs(RestApiContext apiContext) : base(apiContext)
        {
        }
    }
}
