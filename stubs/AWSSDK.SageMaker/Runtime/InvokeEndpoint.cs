// Stand-in for the InvokeEndpoint models of AWSSDK.SageMakerRuntime, written from the properties the product sets
// and reads (EndpointName, ContentType, Body).
using Amazon.Runtime;

namespace Amazon.SageMakerRuntime.Model
{
    /// <summary>A request body sent to a deployed endpoint.</summary>
    public class InvokeEndpointRequest : AmazonWebServiceRequest
    {
        public string EndpointName { get; set; }

        public string ContentType { get; set; }

        public MemoryStream Body { get; set; }
    }

    /// <summary>The body an endpoint answered with.</summary>
    public class InvokeEndpointResponse : AmazonWebServiceResponse
    {
        public MemoryStream Body { get; set; }
    }
}
