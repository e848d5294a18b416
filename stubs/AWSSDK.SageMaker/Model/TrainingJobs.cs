// Stand-in for the training-job models of AWSSDK.SageMaker, written from the properties the product sets and
// reads (CreateTrainingJob, DescribeTrainingJob, StopTrainingJob).
using Amazon.Runtime;

namespace Amazon.SageMaker.Model
{
    public class CreateTrainingJobRequest : AmazonSageMakerRequest
    {
        public string TrainingJobName { get; set; }

        public AlgorithmSpecification AlgorithmSpecification { get; set; }

        public string RoleArn { get; set; }

        public List<Channel> InputDataConfig { get; set; } = new List<Channel>();

        public OutputDataConfig OutputDataConfig { get; set; }

        public ResourceConfig ResourceConfig { get; set; }

        public StoppingCondition StoppingCondition { get; set; }

        public Dictionary<string, string> HyperParameters { get; set; } = new Dictionary<string, string>();

        public Dictionary<string, string> Environment { get; set; } = new Dictionary<string, string>();
    }

    public class CreateTrainingJobResponse : AmazonWebServiceResponse
    {
    }

    /// <summary>The training image and how input data reaches it ("File" or "Pipe").</summary>
    public class AlgorithmSpecification
    {
        public string TrainingImage { get; set; }

        public string TrainingInputMode { get; set; }
    }

    /// <summary>A named input of a training job.</summary>
    public class Channel
    {
        public string ChannelName { get; set; }

        public DataSource DataSource { get; set; }
    }

    public class DataSource
    {
        public S3DataSource S3DataSource { get; set; }
    }

    public class S3DataSource
    {
        public string S3DataType { get; set; }

        public string S3Uri { get; set; }

        public string S3DataDistributionType { get; set; }
    }

    public class OutputDataConfig
    {
        public string S3OutputPath { get; set; }
    }

    public class ResourceConfig
    {
        public int InstanceCount { get; set; }

        public TrainingInstanceType InstanceType { get; set; }

        public int VolumeSizeInGB { get; set; }
    }

    public class StoppingCondition
    {
        public int MaxRuntimeInSeconds { get; set; }
    }

    public class DescribeTrainingJobRequest : AmazonSageMakerRequest
    {
        public string TrainingJobName { get; set; }
    }

    public class DescribeTrainingJobResponse : AmazonWebServiceResponse
    {
        public TrainingJobStatus TrainingJobStatus { get; set; }

        public string FailureReason { get; set; }
    }

    public class StopTrainingJobRequest : AmazonSageMakerRequest
    {
        public string TrainingJobName { get; set; }
    }

    public class StopTrainingJobResponse : AmazonWebServiceResponse
    {
    }
}
