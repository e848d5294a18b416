using System.Text.Json;
using System.Text.Json.Serialization;

namespace Amazon.Transfer.SageMaker.Monitoring
{
    /// <summary>
    /// Represents additional training job info.
    /// </summary>
    public class HyperParameters
    {
        /// <summary>
        /// Gets or sets the add input output demarcation key.
        /// </summary>
        [JsonPropertyName("add_input_output_demarcation_key")]
        public string AddInputOutputDemarcationKey { get; set; } = null!;

        /// <summary>
        /// Gets or sets the bf16.
        /// </summary>
        [JsonPropertyName("bf16")]
        public string Bf16 { get; set; } = null!;

        /// <summary>
        /// Gets or sets the chat dataset.
        /// </summary>
        [JsonPropertyName("chat_dataset")]
        public string ChatDataset { get; set; } = null!;

        /// <summary>
        /// Gets or sets the data root.
        /// </summary>
        [JsonPropertyName("data_root")]
        public string DataRoot { get; set; } = null!;

        /// <summary>
        /// Gets or sets the dtype.
        /// </summary>
        [JsonPropertyName("dtype")]
        public string Dtype { get; set; } = null!;

        /// <summary>
        /// Gets or sets the enable fsdp.
        /// </summary>
        [JsonPropertyName("enable_fsdp")]
        public string EnableFsdp { get; set; } = null!;

        /// <summary>
        /// Gets or sets the epoch.
        /// </summary>
        [JsonPropertyName("epoch")]
        public string Epoch { get; set; } = null!;

        /// <summary>
        /// Gets or sets the fp16.
        /// </summary>
        [JsonPropertyName("fp16")]
        public string Fp16 { get; set; } = null!;

        /// <summary>
        /// Gets or sets the instruction tuned.
        /// </summary>
        [JsonPropertyName("instruction_tuned")]
        public string InstructionTuned { get; set; } = null!;

        /// <summary>
        /// Gets or sets the learning rate.
        /// </summary>
        [JsonPropertyName("learning_rate")]
        public string LearningRate { get; set; } = null!;

        /// <summary>
        /// Gets or sets the max grad norm.
        /// </summary>
        [JsonPropertyName("max_grad_norm")]
        public string MaxGradNorm { get; set; } = null!;

        /// <summary>
        /// Gets or sets the model name or path.
        /// </summary>
        [JsonPropertyName("model_name_or_path")]
        public string ModelNameOrPath { get; set; } = null!;

        /// <summary>
        /// Gets or sets the model path.
        /// </summary>
        [JsonPropertyName("model_path")]
        public string ModelPath { get; set; } = null!;

        /// <summary>
        /// Gets or sets the output dir.
        /// </summary>
        [JsonPropertyName("output_dir")]
        public string OutputDir { get; set; } = null!;

        /// <summary>
        /// Gets or sets the sagemaker program.
        /// </summary>
        [JsonPropertyName("sagemaker_program")]
        public string SagemakerProgram { get; set; } = null!;

        /// <summary>
        /// Gets or sets the sagemaker submit directory.
        /// </summary>
        [JsonPropertyName("sagemaker_submit_directory")]
        public string SagemakerSubmitDirectory { get; set; } = null!;

        /// <summary>
        /// Gets or sets the train batch size.
        /// </summary>
        [JsonPropertyName("train_batch_size")]
        public string TrainBatchSize { get; set; } = null!;

        /// <summary>
        /// Gets or sets the train file.
        /// </summary>
        [JsonPropertyName("train_file")]
        public string TrainFile { get; set; } = null!;
    }

    /// <summary>
    /// Describes one S3 input location for a training channel. Every member defaults to null! and
    /// is not checked here, so a reader must not assume any member is set after deserialization.
    /// </summary>
    public class S3DataSource
    {
        /// <summary>
        /// Gets or sets the attribute names.
        /// </summary>
        public List<object> AttributeNames { get; set; } = null!;

        /// <summary>
        /// Gets or sets the instance group names.
        /// </summary>
        public List<object> InstanceGroupNames { get; set; } = null!;

        /// <summary>
        /// Gets or sets the s 3 data distribution type.
        /// </summary>
        public S3DataDistributionType S3DataDistributionType { get; set; } = null!;

        /// <summary>
        /// Gets or sets the type of the s 3 data.
        /// </summary>
        public S3DataType S3DataType { get; set; } = null!;

        /// <summary>
        /// Gets or sets the s 3 URI.
        /// </summary>
        public string S3Uri { get; set; } = null!;
    }

    /// <summary>
    /// Wraps the distribution type as a string in Value rather than an enum, so unknown values
    /// round-trip without failing to deserialize.
    /// </summary>
    public class S3DataDistributionType
    {
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public string Value { get; set; } = null!;
    }

    /// <summary>
    /// Holds the S3 data type as free text in Value; no set of allowed values is enforced here.
    /// </summary>
    public class S3DataType
    {
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public string Value { get; set; } = null!;
    }

    /// <summary>
    /// One input channel of a training job. ContentType, InputMode and ShuffleConfig are typed as
    /// object, so their JSON shape is kept as whatever the serializer produces and callers must
    /// inspect it themselves.
    /// </summary>
    public class InputDataConfig
    {
        /// <summary>
        /// Gets or sets the name of the channel.
        /// </summary>
        public string ChannelName { get; set; } = null!;

        /// <summary>
        /// Gets or sets the type of the compression.
        /// </summary>
        public CompressionType CompressionType { get; set; } = null!;

        /// <summary>
        /// Gets or sets the type of the content.
        /// </summary>
        public object ContentType { get; set; } = null!;

        /// <summary>
        /// Gets or sets the data source.
        /// </summary>
        public DataSource DataSource { get; set; } = null!;

        /// <summary>
        /// Gets or sets the input mode.
        /// </summary>
        public object InputMode { get; set; } = null!;

        /// <summary>
        /// Gets or sets the type of the record wrapper.
        /// </summary>
        public RecordWrapperType RecordWrapperType { get; set; } = null!;

        /// <summary>
        /// Gets or sets the shuffle configuration.
        /// </summary>
        public object ShuffleConfig { get; set; } = null!;
    }

    /// <summary>
    /// Compression setting carried as a string in Value; shared by InputDataConfig and
    /// OutputDataConfig, so a change here affects both.
    /// </summary>
    public class CompressionType
    {
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public string Value { get; set; } = null!;
    }

    /// <summary>
    /// Holds the two possible sources for a channel; nothing here requires exactly one of them to
    /// be set.
    /// </summary>
    public class DataSource
    {
        /// <summary>
        /// Gets or sets the file system data source.
        /// </summary>
        public object FileSystemDataSource { get; set; } = null!;

        /// <summary>
        /// Gets or sets the s 3 data source.
        /// </summary>
        public S3DataSource S3DataSource { get; set; } = null!;
    }

    /// <summary>
    /// Record wrapper setting carried as a string in Value, with no validation of the text.
    /// </summary>
    public class RecordWrapperType
    {
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public string Value { get; set; } = null!;
    }
	
    /// <summary>
    /// Defines the model artifact.
    /// </summary>
    public class ModelArtifacts
    {
        /// <summary>
        /// Gets or sets the s 3 model artifacts.
        /// </summary>
        public string S3ModelArtifacts { get; set; } = null!;
    }
	
    /// <summary>
    /// Represents the output data config.
    /// </summary>
    public class OutputDataConfig
    {
        /// <summary>
        /// Gets or sets the type of the compression.
        /// </summary>
        public CompressionType CompressionType { get; set; } = null!;

        /// <summary>
        /// Gets or sets the KMS key identifier.
        /// </summary>
        public string KmsKeyId { get; set; } = null!;

        /// <summary>
        /// Gets or sets the s 3 output path.
        /// </summary>
        public string S3OutputPath { get; set; } = null!;
    }

    /// <summary>
    /// Represents the profiling status.
    /// </summary>
    public class ProfilingStatus
    {
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public string Value { get; set; } = null!;
    }

    /// <summary>
    /// Represents the resource confiuration.
    /// </summary>
    public class ResourceConfig
    {
        /// <summary>
        /// Gets or sets the number of instances.
        /// </summary>
        public int InstanceCount { get; set; }

        /// <summary>
        /// Gets or sets the instance groups.
        /// </summary>
        public List<object> InstanceGroups { get; set; } = null!;

        /// <summary>
        /// Gets or sets the type of the instance.
        /// </summary>
        public InstanceType InstanceType { get; set; } = null!;

        /// <summary>
        /// Gets or sets the keep alive period in seconds.
        /// </summary>
        public int KeepAlivePeriodInSeconds { get; set; }

        /// <summary>
        /// Gets or sets the volume KMS key identifier.
        /// </summary>
        public object VolumeKmsKeyId { get; set; } = null!;

        /// <summary>
        /// Gets or sets the size of the volume in g b.
        /// </summary>
        public int VolumeSizeInGB { get; set; }
    }

    /// <summary>
    /// Represents an instance type.
    /// </summary>
    public class InstanceType
    {
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public string Value { get; set; } = null!;
    }

    /// <summary>
    /// Represents the secondary status.
    /// </summary>
    public class SecondaryStatus
    {
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public string Value { get; set; } = null!;
    }

    /// <summary>
    /// One step in a training job's secondary status history. EndTime and StartTime are
    /// non-nullable DateTime values, so a missing time reads as DateTime.MinValue rather than null.
    /// </summary>
    public class SecondaryStatusTransition
    {
        /// <summary>
        /// Gets or sets the end time.
        /// </summary>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// Gets or sets the start time.
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        public Status Status { get; set; } = null!;

        /// <summary>
        /// Gets or sets the status message.
        /// </summary>
        public string StatusMessage { get; set; } = null!;
    }

    /// <summary>
    /// Status text for a transition, wrapped in Value like the other single-string types in this
    /// file.
    /// </summary>
    public class Status
    {
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public string Value { get; set; } = null!;
    }

    /// <summary>
    /// Represents the stopping conditions.
    /// </summary>
    public class StoppingCondition
    {
        /// <summary>
        /// Gets or sets the maximum pending time in seconds.
        /// </summary>
        public int MaxPendingTimeInSeconds { get; set; }

        /// <summary>
        /// Gets or sets the maximum runtime in seconds.
        /// </summary>
        public int MaxRuntimeInSeconds { get; set; }

        /// <summary>
        /// Gets or sets the maximum wait time in seconds.
        /// </summary>
        public int MaxWaitTimeInSeconds { get; set; }
    }
    
    /// <summary>
    /// Represents the training job status.
    /// </summary>
    public class TrainingJobStatus
    {
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public string Value { get; set; } = null!;
    }

    /// <summary>
    /// Metadata attached to a service response; unlike the other types here it has no
    /// JsonPropertyName attributes, so property names serialize as written.
    /// </summary>
    public class ResponseMetadata
    {
        /// <summary>
        /// Null until set; the null! initializer only silences nullable warnings.
        /// </summary>
        public string RequestId { get; set; } = null!;

        /// <summary>
        /// Values are object, so nested JSON arrives as JsonElement when deserialized with
        /// System.Text.Json.
        /// </summary>
        public Dictionary<string, object> Metadata { get; set; } = null!;

        /// <summary>
        /// Held as a plain int code; the mapping from number to algorithm is not defined in this
        /// file.
        /// </summary>
        public int ChecksumAlgorithm { get; set; }

        /// <summary>
        /// Also a raw int code; zero is what an absent value deserializes to.
        /// </summary>
        public int ChecksumValidationStatus { get; set; }
    }
}
