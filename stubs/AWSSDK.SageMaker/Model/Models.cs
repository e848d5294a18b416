// Stand-in for the model and model-package models of AWSSDK.SageMaker, written from the properties the product
// sets and reads (ListModels, DescribeModel, CreateModel, DescribeModelPackage, ListNotebookInstances).
using Amazon.Runtime;

namespace Amazon.SageMaker.Model
{
    public class ListModelsRequest : AmazonSageMakerRequest
    {
        public string NextToken { get; set; }
    }

    public class ListModelsResponse : AmazonWebServiceResponse
    {
        public List<ModelSummary> Models { get; set; } = new List<ModelSummary>();

        /// <summary>Asks for the next page; null on the last page.</summary>
        public string NextToken { get; set; }
    }

    public class ModelSummary
    {
        public string ModelName { get; set; }
    }

    public class DescribeModelRequest : AmazonSageMakerRequest
    {
        public string ModelName { get; set; }
    }

    public class DescribeModelResponse : AmazonWebServiceResponse
    {
        public ContainerDefinition PrimaryContainer { get; set; }
    }

    public class CreateModelRequest : AmazonSageMakerRequest
    {
        public string ModelName { get; set; }

        public ContainerDefinition PrimaryContainer { get; set; }

        public string ExecutionRoleArn { get; set; }
    }

    public class CreateModelResponse : AmazonWebServiceResponse
    {
        public string ModelArn { get; set; }
    }

    /// <summary>The inference image of a model, where its artifacts lie and the environment it runs with.</summary>
    public class ContainerDefinition
    {
        public string Image { get; set; }

        public string ModelDataUrl { get; set; }

        public ModelDataSource ModelDataSource { get; set; }

        public Dictionary<string, string> Environment { get; set; } = new Dictionary<string, string>();
    }

    public class ModelDataSource
    {
        public S3ModelDataSource S3DataSource { get; set; }
    }

    public class S3ModelDataSource
    {
        public string S3Uri { get; set; }
    }

    public class DescribeModelPackageRequest : AmazonSageMakerRequest
    {
        public string ModelPackageName { get; set; }
    }

    public class DescribeModelPackageResponse : AmazonWebServiceResponse
    {
        public string ModelPackageName { get; set; }

        public InferenceSpecification InferenceSpecification { get; set; }
    }

    public class InferenceSpecification
    {
        public List<ModelPackageContainerDefinition> Containers { get; set; } = new List<ModelPackageContainerDefinition>();
    }

    public class ModelPackageContainerDefinition
    {
        public string Image { get; set; }

        public string ModelDataUrl { get; set; }
    }

    public class ListNotebookInstancesRequest : AmazonSageMakerRequest
    {
    }

    public class ListNotebookInstancesResponse : AmazonWebServiceResponse
    {
    }
}
