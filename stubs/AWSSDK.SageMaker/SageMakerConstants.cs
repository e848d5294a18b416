// Stand-in for the constant classes of AWSSDK.SageMaker, written from the product's calls
// (EndpointStatus.InService/Failed/Deleting, TrainingJobStatus.Completed/Failed, (TrainingInstanceType)string, Status).
using Amazon.Runtime;

namespace Amazon.SageMaker
{
    /// <summary>State of a SageMaker endpoint.</summary>
    public class EndpointStatus : ConstantClass
    {
        public static readonly EndpointStatus InService = new EndpointStatus("InService");
        public static readonly EndpointStatus Failed = new EndpointStatus("Failed");
        public static readonly EndpointStatus Deleting = new EndpointStatus("Deleting");

        public EndpointStatus(string value) : base(value)
        {
        }

        public static EndpointStatus FindValue(string value) => FindValue<EndpointStatus>(value);

        public static implicit operator EndpointStatus(string value) => FindValue(value);
    }

    /// <summary>State of a training job.</summary>
    public class TrainingJobStatus : ConstantClass
    {
        public static readonly TrainingJobStatus Completed = new TrainingJobStatus("Completed");
        public static readonly TrainingJobStatus Failed = new TrainingJobStatus("Failed");

        public TrainingJobStatus(string value) : base(value)
        {
        }

        public static TrainingJobStatus FindValue(string value) => FindValue<TrainingJobStatus>(value);

        public static implicit operator TrainingJobStatus(string value) => FindValue(value);
    }

    /// <summary>The ML instance type a training job runs on, e.g. "ml.g5.48xlarge".</summary>
    public class TrainingInstanceType : ConstantClass
    {
        public TrainingInstanceType(string value) : base(value)
        {
        }

        public static TrainingInstanceType FindValue(string value) => FindValue<TrainingInstanceType>(value);

        public static implicit operator TrainingInstanceType(string value) => FindValue(value);
    }

    /// <summary>A general resource status (named by the product, none of its values read).</summary>
    public class Status : ConstantClass
    {
        public Status(string value) : base(value)
        {
        }

        public static Status FindValue(string value) => FindValue<Status>(value);

        public static implicit operator Status(string value) => FindValue(value);
    }
}
