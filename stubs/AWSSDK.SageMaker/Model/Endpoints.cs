// Stand-in for the endpoint models of AWSSDK.SageMaker, written from the properties the product sets and reads
// (ListEndpoints, DescribeEndpoint, CreateEndpointConfig, DescribeEndpointConfig, CreateEndpoint).
using Amazon.Runtime;

namespace Amazon.SageMaker.Model
{
    public class ListEndpointsRequest : AmazonSageMakerRequest
    {
        /// <summary>Only endpoints in this state are listed; all when null.</summary>
        public EndpointStatus StatusEquals { get; set; }

        public string NextToken { get; set; }
    }

    public class ListEndpointsResponse : AmazonWebServiceResponse
    {
        public List<EndpointSummary> Endpoints { get; set; } = new List<EndpointSummary>();

        /// <summary>Asks for the next page; null on the last page.</summary>
        public string NextToken { get; set; }
    }

    public class EndpointSummary
    {
        public string EndpointName { get; set; }
    }

    public class DescribeEndpointRequest : AmazonSageMakerRequest
    {
        public string EndpointName { get; set; }
    }

    public class DescribeEndpointResponse : AmazonWebServiceResponse
    {
        public EndpointStatus EndpointStatus { get; set; }

        public string EndpointConfigName { get; set; }

        public List<ProductionVariantSummary> ProductionVariants { get; set; } = new List<ProductionVariantSummary>();
    }

    public class ProductionVariantSummary
    {
        public string VariantName { get; set; }
    }

    public class CreateEndpointConfigRequest : AmazonSageMakerRequest
    {
        public string EndpointConfigName { get; set; }

        public List<ProductionVariant> ProductionVariants { get; set; } = new List<ProductionVariant>();
    }

    public class CreateEndpointConfigResponse : AmazonWebServiceResponse
    {
    }

    public class DescribeEndpointConfigRequest : AmazonSageMakerRequest
    {
        public string EndpointConfigName { get; set; }
    }

    public class DescribeEndpointConfigResponse : AmazonWebServiceResponse
    {
        public List<ProductionVariant> ProductionVariants { get; set; } = new List<ProductionVariant>();
    }

    /// <summary>One model served by an endpoint config, on its instance type and count.</summary>
    public class ProductionVariant
    {
        public string ModelName { get; set; }

        public string VariantName { get; set; }

        public int InitialInstanceCount { get; set; }

        public string InstanceType { get; set; }

        public float InitialVariantWeight { get; set; }
    }

    public class CreateEndpointRequest : AmazonSageMakerRequest
    {
        public string EndpointName { get; set; }

        public string EndpointConfigName { get; set; }
    }

    public class CreateEndpointResponse : AmazonWebServiceResponse
    {
        public string EndpointArn { get; set; }
    }
}
