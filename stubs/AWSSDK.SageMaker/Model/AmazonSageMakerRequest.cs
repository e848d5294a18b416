// Stand-in for the request base class of AWSSDK.SageMaker, written from the product's calls.
using Amazon.Runtime;

namespace Amazon.SageMaker
{
    /// <summary>Base of every SageMaker request.</summary>
    public abstract class AmazonSageMakerRequest : AmazonWebServiceRequest
    {
    }
}
