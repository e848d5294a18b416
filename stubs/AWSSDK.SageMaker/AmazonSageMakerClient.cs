// Stand-in for Amazon.SageMaker.AmazonSageMakerClient, written from the product's calls. SageMaker cannot be
// reached from here: each call fails with AmazonServiceException saying that the service is unreachable.
using Amazon.Runtime;
using Amazon.SageMaker.Internal;
using Amazon.SageMaker.Model;

namespace Amazon.SageMaker
{
    /// <summary>Client for the Amazon SageMaker service.</summary>
    public class AmazonSageMakerClient : IDisposable
    {
        private const string ServiceName = "Amazon SageMaker";

        private readonly AWSCredentials _credentials;
        private readonly RegionEndpoint _region;

        public AmazonSageMakerClient(AWSCredentials credentials, RegionEndpoint region)
        {
            _credentials = credentials;
            _region = region;
        }

        public AmazonSageMakerClient(string awsAccessKeyId, string awsSecretAccessKey, RegionEndpoint region)
            : this(new BasicAWSCredentials(awsAccessKeyId, awsSecretAccessKey), region)
        {
        }

        public Task<ListNotebookInstancesResponse> ListNotebookInstancesAsync(ListNotebookInstancesRequest request, CancellationToken cancellationToken = default)
            => Send<ListNotebookInstancesResponse>("ListNotebookInstances", cancellationToken);

        public Task<ListEndpointsResponse> ListEndpointsAsync(ListEndpointsRequest request, CancellationToken cancellationToken = default)
            => Send<ListEndpointsResponse>("ListEndpoints", cancellationToken);

        public Task<ListModelsResponse> ListModelsAsync(ListModelsRequest request, CancellationToken cancellationToken = default)
            => Send<ListModelsResponse>("ListModels", cancellationToken);

        public Task<DescribeEndpointResponse> DescribeEndpointAsync(DescribeEndpointRequest request, CancellationToken cancellationToken = default)
            => Send<DescribeEndpointResponse>("DescribeEndpoint", cancellationToken);

        public Task<DescribeModelResponse> DescribeModelAsync(DescribeModelRequest request, CancellationToken cancellationToken = default)
            => Send<DescribeModelResponse>("DescribeModel", cancellationToken);

        public Task<DescribeModelPackageResponse> DescribeModelPackageAsync(DescribeModelPackageRequest request, CancellationToken cancellationToken = default)
            => Send<DescribeModelPackageResponse>("DescribeModelPackage", cancellationToken);

        public Task<CreateModelResponse> CreateModelAsync(CreateModelRequest request, CancellationToken cancellationToken = default)
            => Send<CreateModelResponse>("CreateModel", cancellationToken);

        public Task<DescribeEndpointConfigResponse> DescribeEndpointConfigAsync(DescribeEndpointConfigRequest request, CancellationToken cancellationToken = default)
            => Send<DescribeEndpointConfigResponse>("DescribeEndpointConfig", cancellationToken);

        public Task<CreateEndpointConfigResponse> CreateEndpointConfigAsync(CreateEndpointConfigRequest request, CancellationToken cancellationToken = default)
            => Send<CreateEndpointConfigResponse>("CreateEndpointConfig", cancellationToken);

        public Task<CreateEndpointResponse> CreateEndpointAsync(CreateEndpointRequest request, CancellationToken cancellationToken = default)
            => Send<CreateEndpointResponse>("CreateEndpoint", cancellationToken);

        public Task<CreateTrainingJobResponse> CreateTrainingJobAsync(CreateTrainingJobRequest request, CancellationToken cancellationToken = default)
            => Send<CreateTrainingJobResponse>("CreateTrainingJob", cancellationToken);

        public Task<DescribeTrainingJobResponse> DescribeTrainingJobAsync(DescribeTrainingJobRequest request, CancellationToken cancellationToken = default)
            => Send<DescribeTrainingJobResponse>("DescribeTrainingJob", cancellationToken);

        public Task<StopTrainingJobResponse> StopTrainingJobAsync(StopTrainingJobRequest request, CancellationToken cancellationToken = default)
            => Send<StopTrainingJobResponse>("StopTrainingJob", cancellationToken);

        private Task<T> Send<T>(string operation, CancellationToken cancellationToken)
            => Unreachable.Fail<T>(ServiceName, _region, operation, cancellationToken);

        public void Dispose()
        {
        }
    }
}
