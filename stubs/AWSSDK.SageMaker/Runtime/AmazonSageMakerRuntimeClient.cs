// Stand-in for Amazon.SageMakerRuntime.AmazonSageMakerRuntimeClient, written from the product's calls
// (InvokeEndpointAsync). SageMaker Runtime cannot be reached from here: each call fails with
// AmazonServiceException saying that the service is unreachable.
using Amazon.Runtime;
using Amazon.SageMaker.Internal;
using Amazon.SageMakerRuntime.Model;

namespace Amazon.SageMakerRuntime
{
    /// <summary>Client that sends requests to deployed SageMaker endpoints.</summary>
    public class AmazonSageMakerRuntimeClient : IDisposable
    {
        private readonly AWSCredentials _credentials;
        private readonly RegionEndpoint _region;

        public AmazonSageMakerRuntimeClient(AWSCredentials credentials, RegionEndpoint region)
        {
            _credentials = credentials;
            _region = region;
        }

        public Task<InvokeEndpointResponse> InvokeEndpointAsync(InvokeEndpointRequest request, CancellationToken cancellationToken = default)
            => Unreachable.Fail<InvokeEndpointResponse>("Amazon SageMaker Runtime", _region, "InvokeEndpoint", cancellationToken);

        public void Dispose()
        {
        }
    }
}
