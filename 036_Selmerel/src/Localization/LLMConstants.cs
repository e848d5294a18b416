// ReSharper disable once InconsistentNaming

namespace Selmerel.Localization;

/// <summary>
/// Values shared by the LLM features: tooltip text, metric and field names, endpoint paths,
/// training and deployment settings, and OCR and platform identifiers. Every member except the two
/// arrays is const, so each value is copied into calling code at compile time and a change applies
/// only where callers are rebuilt.
/// </summary>
public static class LLMConstants
{
    public const string PrompterTooltipText = "Prompt strategy to use for the fine-tuning dataset";
    public const string TextPrompterTooltip = "Provides input instructions for generating responses";
    public const string ConditionalPrompterTooltip = "Response generation based on specified instructions";
    /// <summary>
    /// Evaluation metric names, kept as text exactly as written.
    /// </summary>
    public const string Perplexity = "Perplexity";
    public const string Bleu_Score = "BLEU_Score";
    public const string Bert_Score = "BERT_Score";
    public const string Rogue = "ROGUE";
    public const string Meteor = "METEOR";
    public const string LargeLanguageModels = "LargeLanguageModels";
    public const string ClientError = "HTTP Client unavailable";
    public const string InstanceError = "Cloud instance unavailable";
    public const string Input = "Input";
    public const string Output = "Output";
    public const string Instruction = "Instruction";
    public const string Question = "Question";
    public const string Context = "Context";
    public const string Category = "Category";
    public const string Answer = "Answer";
    public const string Response = "Response";
    /// <summary>
    /// Scheme prefix without a host. The endpoint paths below each begin with a slash, so they
    /// follow the host directly, as in Protocol + host + TrainingEndpoint.
    /// </summary>
    public const string Protocol = "http://";
    public const string TrainingEndpoint = "/train";
    public const string MonitoringEndpoint = "/monitor";
    public const string PredictEndpoint = "/predict";
    public const string FileUploadEndpoint = "/upload";
    /// <summary>
    /// Composite format string with one placeholder, so it needs one argument: 42 gives
    /// /download/42.
    /// </summary>
    public const string FileDownloadEndpoint = "/download/{0}";
    public const string UserActivityEndpoint = "/user_activity";
    public const string TrainingRequestsEndpoint = "/training_requests";
    /// <summary>
    /// Inactivity threshold in minutes, which makes 60 one hour.
    /// </summary>
    public const int InactivityThresholdMinutes = 60;
    public const string LastActivity = "last_activity";
    public const string LastEpoch = "last_epoch";
    public const string DeploymentEndPoint = "/deploy";
    public const string SystemInfoEndpoint = "/system_info";
    public const string ErrorMessage = "Error";
    public const string Message = "message";
    public const string Messages = "messages";
    public const string FineTuningCompletedMessage = "Model Finetuning Completed";
    public const string ModelFinetuningInProgress = "Model finetuning already in progress";
    public const string OutputField = "field_output";
    public const string ContainerWeightsOutputPath = "/workspace/output";
    public const string GlobalWeightsOutputPath = "/home/ubuntu/weights";
    public const string Epochs = "Epochs";
    public const string Steps = "Steps";


    /// <summary>
    /// Full container image reference for training jobs. The registry, framework and tag are fixed
    /// in this value, so a different training image means editing it.
    /// </summary>
    public const string
        Image = "763104351884.dkr.ecr.us-east-1.amazonaws.com/huggingface-pytorch-training:2.0.0-transformers4.28.1-gpu-py310-cu118-ubuntu20.04";

    /// <summary>
    /// Separate image reference for deploying models, versioned independently of the training
    /// image.
    /// </summary>
    public const string
        DeploymentImage =
            "763104351884.dkr.ecr.us-east-1.amazonaws.com/huggingface-pytorch-tgi-inference:2.1.1-tgi2.0.0-gpu-py310-cu121-ubuntu22.04";

    public const string LastEventTime = "LastEventTime";
    /// <summary>
    /// The log group path under which SageMaker writes training job logs.
    /// </summary>
    public const string TrainingJobsPath = "/aws/sagemaker/TrainingJobs";
    public const string Prompt = "prompt";
    public const string Completion = "completion";
    /// <summary>
    /// .NET custom format that gives a 14-digit 24-hour timestamp with no separators, so the values
    /// sort in time order as plain text.
    /// </summary>
    public const string yyyyMMddHHmmss = "yyyyMMddHHmmss";
    /// <summary>
    /// Guid format specifier that gives 32 hex digits with no hyphens.
    /// </summary>
    public const string NoHyphens = "N";
    /// <summary>
    /// Training input channel names. SageMaker mounts each channel under /opt/ml/input/data/ plus
    /// its name, which is where the code channel appears in the submit directory below.
    /// </summary>
    public const string TrainChannelName = "training";
    public const string ModelChannelName = "model";
    public const string CodeChannelName = "code";
    /// <summary>
    /// Volume size in GB and a run time limit in seconds; 86400 seconds is 24 hours.
    /// </summary>
    public const int VolumeSizeInGB = 150;
    public const int MaxRuntimeInSeconds = 86400;
    /// <summary>
    /// Settings for the training input: input mode, data source type and data distribution.
    /// </summary>
    public const string TrainingInputMode = "File";
    public const string S3Prefix = "S3Prefix";
    public const string FullyReplicated = "FullyReplicated";
    public const string ChatId = "ChatId";

    /// <summary>
    /// Hyperparameter keys. The value of NumTrainEpochsKey is "epoch", not a form of the member
    /// name.
    /// </summary>
    public const string ModelNameOrPathKey = "model_name_or_path";
    public const string NumTrainEpochsKey = "epoch";
    public const string TrainBatchSizeKey = "train_batch_size";
    public const string LearningRateKey = "learning_rate";
    public const string TrainFileKey = "train_file";
    public const string InstructionTunedKey = "instruction_tuned";
    public const string ChatDataset = "chat_dataset";
    public const string FP16Key = "fp16";
    public const string SagemakerSubmitDirectoryKey = "sagemaker_submit_directory";

    /// <summary>
    /// Location of the packaged source inside the container, under the code channel's mount
    /// directory.
    /// </summary>
    public const string SagemakerSubmitDirectoryValue =
        "/opt/ml/input/data/code/sourcedir.tar.gz";

    public const string SagemakerProgramKey = "sagemaker_program";
    public const string SagemakerProgramValue = "transfer_learning.py";
    public const string DataRootKey = "data_root";
    public const string DataRootValue = "/opt/ml/input/data/input_data/";
    public const string ModelPathKey = "model_path";
    public const string ModelPathValue = "/opt/ml/input/data/input_model/";
    public const string OutputDirKey = "output_dir";
    public const string OutputDirValue = "/opt/ml/model/";
    public const string MaxGradNormKey = "max_grad_norm";
    /// <summary>
    /// Hyperparameter values are text, so the numeric gradient norm limit is stored as a string.
    /// </summary>
    public const string MaxGradNormValue = "1.0";
    public const string DTypeKey = "dtype";
    public const string DTypeValue = "half";
    public const string BF16Key = "bf16";
    public const string EnableFsdpKey = "enable_fsdp";
    public const string AddInputOutputDemarcationKey = "add_input_output_demarcation_key";
    /// <summary>
    /// Capitalized boolean text, distinct from the lowercase True constant below; each receiving
    /// side needs its own spelling.
    /// </summary>
    public const string TrueValue = "True";
    public const string FalseValue = "False";


    public const string HFModelIDKey = "HF_MODEL_ID";
    public const string HFTokenKey = "HF_TOKEN";
    public const string AcceptEulaKey = "accept_eula";
    public const string SagemakerAdditionalS3DataPathKey = "SAGEMAKER_ADDITIONAL_S3_DATA_PATH";
    public const string True = "true";
    public const string InferencePy = "inference.py";
    public const string AllTraffic = "AllTraffic";
    public const string OutputModelTarDir = "/output/model.tar.gz";
    public const string InferenceInstanceMlG52xLarge = "ml.g5.2xlarge";
    public const string Classification = "Classification";
    public const string Chat = "Chat";
    /// <summary>
    /// Platform identifiers. Four of them make up DefaultPlatforms at the end.
    /// </summary>
    public const string DefaultOpenAi = "OpenAi";
    public const string DefaultAnthropicAi = "Anthropic";
    public const string DefaultCloudOCR = "TextractOCR";
    /// <summary>
    /// Google Vision OCR values: the feature type sent with each request, the JSON property names
    /// read from the response, and the base name for temporary page images.
    /// </summary>
    public const string GoogleOCRMode_TEXT_DETECTION = "TEXT_DETECTION";
    public const string GoogleOCRMode_responses = "responses";
    public const string GoogleOCRMode_textAnnotations = "textAnnotations";
    public const string GoogleOCRMode_temp_image_name = "page";
    public const string GoogleOCR = "GoogleOCR";
    public const string ExcelDelimitedFileToText = "ExcelDelimitedFileToText";
    /// <summary>
    /// Ends with an empty key query parameter, so the API key is appended directly with no
    /// separator.
    /// </summary>
    public const string GoogleOCRApiCallBasePath = "https://vision.googleapis.com/v1/images:annotate?key=";
    /// <summary>
    /// Both end with a slash, so a relative path joined to them should not begin with another one.
    /// </summary>
    public const string OpenAiApiCallBasePath = "https://api.openai.com/v1/";
    public const string TogetherAiApiCallBasePath = "https://api.together.xyz/v1/";
    public const string ApplicationJson = "application/json";
    /// <summary>
    /// Paths of document conversion endpoints, each beginning with a slash so it can be appended to
    /// a host.
    /// </summary>
    public const string SplitPdfEndpoint = "/split_pdf";
    public const string PdfToTextEndpoint = "/pdf-to-text";
    public const string ConvertTextToPdfEndpoint = "/convert_text_to_pdf";
    public const string HttpProtocol = "http://";
    public const string DefaultLlamaAi = "LlamaApi";
    public const string DefaultSageMaker = "SageMaker";
    public const string DefaultTogetherAi = "TogetherAi";
    /// <summary>
    /// Each pair holds a real control character and its two-character escaped form, a backslash
    /// plus a letter, for converting between the two.
    /// </summary>
    public const string NewLineCharacter = "\n";
    public const string NewLineCharacterWithSlash = "\\n";
    public const string FormFeedCharacter = "\f";
    public const string FormFeedWithSlash = "\\f";
    public const string Result = "Result";
    public const string LogProbs = "LogProbs";
    public const char DoubleQuote = '"';
    public const char Backslash = '\\';
    /// <summary>
    /// CR LF record separator, plus tab and comma field separators.
    /// </summary>
    public const string RecordDelimiter = "\r\n";
    public const string TabDelimiter = "\t";
    public const string CommaDelimiter = ",";
    public const string SourcePathName = "Source";
    public const string DestinationPathName = "Destination";
    public const double Epsilon = 111e-6;
    public const int DetachedLookupInputParameterCount = 5;
    public const string PdfToTextExe = "pdftotext.exe";
    public const string OutputTokens = "OutputTokens";
    public const string PerplexityScore = "PerplexityScore";
    public const string LLM = "LLM";
    public const string LastPrompt = "LastPrompt";

    public const string Text = "Text";
    /// <summary>
    /// Keywords for monitoring log lines. "Memory" and "memory" both appear, which matters only
    /// when matching is case-sensitive, and "loss" already occurs inside two other entries. Because
    /// the array is static readonly, the reference is fixed but its entries can still change.
    /// </summary>
    public static readonly string[] MonitoringLogsKeywords =
    {
        "step",
        "Training Epoch",
        "best eval loss",
        "evaluating Epoch",
        "loss",
        "eval_ppl",
        "eval_epoch_loss",
        "Memory",
        "memory",
        "safetensors"
    };

    /// <summary>
    /// Built from the constants above, so it follows their values. DefaultSageMaker and
    /// DefaultCloudOCR are not among them.
    /// </summary>
    public static readonly string[] DefaultPlatforms = { DefaultOpenAi, DefaultAnthropicAi, DefaultLlamaAi, DefaultTogetherAi };
}
