/*
 * Starts and tracks an Amazon SageMaker fine-tuning training job for one dataflow step. The
 * constructor resolves the step's shared connection, checks its AWS keys and builds the SageMaker
 * client. RunJob uploads the training file to S3, then submits a CreateTrainingJob request built
 * from the step's hyperparameters and the selected model's settings. StartJob sets JobName, which
 * WaitForJobCompletion, GetJobStatus and CancelJob all read, so those return early or do nothing
 * useful until it is set. Most failures go to RaiseUnhandledException instead of being thrown to
 * the caller.
 */
using Amazon.Runtime;
using Amazon.SageMaker;
using Amazon.SageMaker.Model;
using Selmerel.Core;
using Selmerel.DataContracts.AI.Aws;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Transfer.OpenAi;
using Amazon.Transfer.SageMaker.Monitoring;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using DataSource = Amazon.SageMaker.Model.DataSource;
using S3DataSource = Amazon.SageMaker.Model.S3DataSource;
using OutputDataConfig = Amazon.SageMaker.Model.OutputDataConfig;
using ResourceConfig = Amazon.SageMaker.Model.ResourceConfig;
using StoppingCondition = Amazon.SageMaker.Model.StoppingCondition;
using LLMModel = Selmerel.DataContracts.LLMModel;
using static Selmerel.DataContracts.AI.Aws.SageMakerExtensionMethods;

namespace Selmerel.DataTransfer;

public class SageMakerFinetuner : ProcessorBase, IFineTuner
{

    private readonly AmazonSageMakerClient _sagemakerClient;
    private readonly DataflowItemDataFineTune ItemData;
    /// <summary>
    /// Set by StartJob before the create request is sent, so it holds a name even when creation
    /// fails; an empty value makes WaitForJobCompletion return null and CancelJob return false.
    /// </summary>
    private string JobName { get; set; }
    /// <summary>
    /// Written by GetSelectedModel and read later by CreateTrainingJobRequest, so parameters must
    /// be built before the request.
    /// </summary>
    private string PlatformName { get; set; }
    private RestApiConnectInfo connectInfo;
    private AWSCreds credentials;
    private Amazon.Runtime.BasicAWSCredentials basicAWSCredentials;

    /// <summary>
    /// Context and ItemData must be assigned first because GetAndValidateApiConnectInfo reads both;
    /// a missing connection or blank key throws here, so no instance exists without a client.
    /// </summary>
    public SageMakerFinetuner(DataflowItemDataFineTune itemData, Transfer.IFlowRuntimeContext context)
    {
        Context = context;
        ItemData = itemData;

        connectInfo = GetAndValidateApiConnectInfo();
        credentials = GetAndValidateCredentials(connectInfo, context);

        basicAWSCredentials = new Amazon.Runtime.BasicAWSCredentials(
            credentials.AccessKey.Value,
            credentials.SecretKey.Value
        );
        _sagemakerClient = new AmazonSageMakerClient(basicAWSCredentials, credentials.RegionEndpoint);
    }

    private RestApiConnectInfo GetAndValidateApiConnectInfo()
    {
        // With a null Context the whole chain yields null and falls into the not-found exception
        // below.
        var connectInfo = Context?.SharedConnectionManager.GetApiConnectInfo(ItemData.ConnectionName);
        if (connectInfo is null)
        {
            throw new Exception(
                string.Format(Messages.SharedCloudConnectionP0NotFound.Text, VMProviderType.SageMaker)
            );
        }
        return connectInfo;
    }

    /// <summary>
    /// Blank keys first get a trace from GetValidCredentials and are then rejected here with an
    /// exception, so the two checks together give a trace followed by a throw.
    /// </summary>
    private AWSCreds GetAndValidateCredentials(RestApiConnectInfo connectInfo, Transfer.IFlowRuntimeContext context)
    {
        var credentials = GetValidCredentials(connectInfo, context);

        if (string.IsNullOrWhiteSpace(credentials.AccessKey.Value) || string.IsNullOrWhiteSpace(credentials.SecretKey.Value))
        {
            throw new Exception(Messages.InvalidCredentials.Text);
        }

        return new AWSCreds(
            credentials.AccessKey,
            credentials.SecretKey,
            Amazon.RegionEndpoint.GetBySystemName(connectInfo.AuthenticationInfo.AwsSignature.AwsRegion)
        );
    }

    /// <summary>
    /// Builds the credential record from the connection's AWS signature settings without rejecting
    /// anything; the region comes from the configured region system name.
    /// </summary>
    private AWSCreds GetValidCredentials(RestApiConnectInfo connectInfo, Transfer.IFlowRuntimeContext context)
    {
        var authInfo = connectInfo.AuthenticationInfo;

        var accessKeyEnc = authInfo.AwsSignature.AccessKey;
        var secretKeyEnc = authInfo.AwsSignature.SecretKey;

        if (string.IsNullOrWhiteSpace(accessKeyEnc.Value) || string.IsNullOrWhiteSpace(secretKeyEnc.Value))
        {
            context.AddTrace(Messages.PleaseProvideAccessKey.Text);
        }

        return new AWSCreds(accessKeyEnc, secretKeyEnc, Amazon.RegionEndpoint.GetBySystemName(connectInfo.AuthenticationInfo.AwsSignature.AwsRegion));
    }

    /// <summary>
    /// Exceptions from the upload or the job creation are handed to RaiseUnhandledException, so the
    /// created-job trace is written only when both steps succeed.
    /// </summary>
    public async Task RunJob(string trainingFilePath, string validationFilePath)
    {
        try
        {
            var s3Uri = await UploadTrainingFile(trainingFilePath);
            await StartJob(s3Uri);
            Context.AddTrace($"Fine-tuning job created. Name: {JobName}");
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
        }
    }

    private async Task<string> UploadTrainingFile(string trainingFilePath)
    {
        // For the Classification format the file is copied beside the original as data.csv,
        // overwriting any existing copy, and that copy is uploaded instead; for example on Windows
        // C:\work\train.jsonl becomes C:/work/data.csv.
        if (ItemData.SelectedFormat == "Classification")
        {
            var dir = Path.GetDirectoryName(trainingFilePath) ?? Path.GetFullPath("."); // fallback to current directory
            var newFilePath = Path.Combine(dir, "data.csv");
            File.Copy(trainingFilePath, newFilePath, overwrite: true);

            // update the path
            trainingFilePath = newFilePath;

            // Only this branch turns backslashes into forward slashes; paths for other formats are
            // passed on as given.
            trainingFilePath = trainingFilePath.Replace("\\", "/");


        }
        Context.AddTrace($"Uploading training file: {trainingFilePath}");

        // The returned value becomes the S3 URI of the training channel and the train_file
        // hyperparameter; the bucket comes from the step's output directory.
        var filename = await trainingFilePath.UploadDataToS3Async(
            credentials,
            ItemData?.OutputDirectory?.GetS3BucketName() ?? null);

        Context.AddTrace($"File uploaded. Name: {trainingFilePath}");
        return filename;
    }

    /// <summary>
    /// The job name is generated from the model name before the request, and a non-OK HTTP status
    /// throws so RunJob reports it.
    /// </summary>
    private async Task StartJob(string S3Uri)
    {
        JobName = ItemData?.ModelName?.GenerateJobName();
        var parameters = CreateFineTuneParameters(JobName, S3Uri);
        var response = await FineTuneModelAsync(parameters);

        if (response.HttpStatusCode != System.Net.HttpStatusCode.OK)
        {
            throw new Exception(Messages.SageMakerApiReturnedInvalidResponse.Text);
        }
    }

    private FineTuneParameters CreateFineTuneParameters(string jobName, string s3Uri)
    {
        // The connection is looked up again here to read the execution role and the Hugging Face
        // token.
        var apiConnectInfo = GetAndValidateApiConnectInfo();
        var authInfo = apiConnectInfo.AuthenticationInfo;

        // Called for its side effect too: it sets PlatformName, which decides the input channels
        // later.
        var model = GetSelectedModel(ItemData.ModelName);

        return new FineTuneParameters
        {
            TrainDataUri = s3Uri,
            OutputDataUri = ItemData?.OutputDirectory,
            InstanceType = model.InstanceType,
            InstanceCount = 1,
            NumTrainEpochs = ItemData.HyperParams.Epochs,
            TrainBatchSize = ItemData.HyperParams.Batch_Size,
            LearningRate = ItemData.HyperParams.Learning_Rate_Multiplier,
            RoleArn = authInfo.AwsSignature?.ExecutionRole.Value,
            Image = model.Image,
            ModelDataUrl = model.ModelName,
            ModelUri = model.ModelUri,
            CodeUri = model.CodeUri,
            HFToken = authInfo.HFToken.Value,
            Tokenizer = model.Path,
            JobName = jobName
        };
    }

    /// <summary>
    /// Picks the first platform holding a model with an exact name match, so a name listed under
    /// two platforms resolves to the earlier one; a null platform list or no match throws.
    /// </summary>
    private LLMModel GetSelectedModel(string modelName)
    {
        var llms = ItemData.LlmTypes?.Platforms;

        var platform = llms?.FirstOrDefault(p => p.Models?.Any(m => m.ModelName == modelName) == true);

        if (platform == null)
        {
            throw new Exception(Messages.ModelNameIsNotSpecified.Text);
        }

        PlatformName = platform.Name;

        var model = platform.Models.First(m => m.ModelName == modelName);

        return model;
    }

    private async Task<CreateTrainingJobResponse> FineTuneModelAsync(FineTuneParameters parameters)
    {
        var request = CreateTrainingJobRequest(parameters);
        var response = await _sagemakerClient.CreateTrainingJobAsync(request);

        return response;
    }

    private CreateTrainingJobRequest CreateTrainingJobRequest(FineTuneParameters parameters)
    {
        return new CreateTrainingJobRequest
        {
            TrainingJobName = parameters.JobName,
            AlgorithmSpecification = CreateAlgorithmSpecification(parameters.Image),
            RoleArn = parameters.RoleArn,
            InputDataConfig = CreateInputDataConfig(PlatformName, parameters),
            OutputDataConfig = CreateOutputDataConfig(parameters.OutputDataUri),
            ResourceConfig = CreateResourceConfig(parameters),
            StoppingCondition = CreateStoppingCondition(),
            HyperParameters = CreateHyperParameters(parameters),
            Environment = CreateEnvironment(parameters)
        };
    }

    private AlgorithmSpecification CreateAlgorithmSpecification(string image)
    {
        return new AlgorithmSpecification
        {
            TrainingImage = image,
            TrainingInputMode = "File"
        };
    }

    /// <summary>
    /// Channels are added in a fixed order: training, then model only when the platform name is
    /// exactly HuggingFace, then code, giving three channels for that platform and two otherwise.
    /// </summary>
    private List<Channel> CreateInputDataConfig(string Platform, FineTuneParameters parameters)
    {
        var inputDataConfig = new List<Amazon.SageMaker.Model.Channel>
        {
            CreateChannel("training", parameters.TrainDataUri)
        };
        if (Platform == "HuggingFace")
        {
            inputDataConfig.Add(CreateChannel("model", parameters.ModelUri));
        }

        inputDataConfig.Add(CreateChannel("code", parameters.CodeUri));
        return inputDataConfig;
    }

    /// <summary>
    /// With S3Prefix and FullyReplicated, every object under the URI prefix is copied in full to
    /// each training instance.
    /// </summary>
    private Channel CreateChannel(string channelName, string s3Uri)
    {
        return new Channel
        {
            ChannelName = channelName,
            DataSource = new DataSource
            {
                S3DataSource = new S3DataSource
                {
                    S3DataType = "S3Prefix",
                    S3Uri = s3Uri,
                    S3DataDistributionType = "FullyReplicated"
                }
            }
        };
    }

    private OutputDataConfig CreateOutputDataConfig(string outputDataUri)
    {
        return new OutputDataConfig
        {
            S3OutputPath = outputDataUri
        };
    }

    /// <summary>
    /// The model's instance type is cast to the SDK instance type; the instance count is always 1
    /// from CreateFineTuneParameters, and every job gets a 100 GB volume.
    /// </summary>
    private ResourceConfig CreateResourceConfig(FineTuneParameters parameters)
    {
        return new ResourceConfig
        {
            InstanceCount = parameters.InstanceCount,
            InstanceType = (Amazon.SageMaker.TrainingInstanceType)parameters.InstanceType,
            VolumeSizeInGB = 100
        };
    }

    /// <summary>
    /// Caps every training job at 86400 seconds, that is 24 hours.
    /// </summary>
    private StoppingCondition CreateStoppingCondition()
    {
        return new StoppingCondition
        {
            MaxRuntimeInSeconds = 86400
        };
    }

    /// <summary>
    /// The two format-dependent keys are mutually exclusive: Chat gives chat_dataset True and
    /// instruction_tuned False, any other format gives instruction_tuned True and chat_dataset
    /// False.
    /// </summary>
    private Dictionary<string, string> CreateHyperParameters(FineTuneParameters parameters)
    {
        return new Dictionary<string, string>
        {
            { "model_name_or_path", parameters.ModelDataUrl },
            { "epoch", parameters.NumTrainEpochs.ToString() },
            { "train_batch_size", parameters.TrainBatchSize.ToString() },
            { "learning_rate", parameters.LearningRate.ToString() },
            { "train_file", parameters.TrainDataUri },
            { (ItemData.SelectedFormat == "Chat" ? "chat_dataset" : "instruction_tuned"),"True" },
            { "fp16", "True" },
            { "sagemaker_submit_directory","/opt/ml/input/data/code/sourcedir.tar.gz"},
            { "sagemaker_program", "transfer_learning.py" },
            { "data_root", "/opt/ml/input/data/input_data/" },
            { "model_path", "/opt/ml/input/data/input_model/" },
            { "output_dir", "/opt/ml/model/" },
            { "max_grad_norm", "1.0" },
            { "dtype", "half" },
            { "bf16", "False" },
            { "enable_fsdp", "True" },
            { (ItemData.SelectedFormat == "Chat" ? "instruction_tuned" : "chat_dataset"),"False" },
            { "add_input_output_demarcation_key", "True" },
        };
    }

    /// <summary>
    /// The Hugging Face model id and token go to the container environment; the model's Path value
    /// is passed as the additional S3 data path.
    /// </summary>
    private Dictionary<string, string> CreateEnvironment(FineTuneParameters parameters)
    {
        return new Dictionary<string, string>
        {
            { "HF_MODEL_ID", parameters.ModelDataUrl },
            { "HF_TOKEN", parameters.HFToken },
            { "accept_eula", "true" },
            { "SAGEMAKER_ADDITIONAL_S3_DATA_PATH",  parameters.Tokenizer }
        };
    }

    public async Task<IFinetuningJob?> WaitForJobCompletion()
    {
        if (string.IsNullOrWhiteSpace(JobName))
        {
            return null;
        }
        // The first status check is delayed five minutes, after which the job is polled every ten
        // seconds until it completes, fails, stops or the step is cancelled.
        await Task.Delay(TimeSpan.FromSeconds(300));
        SageMakerFinetuningJob statusResponse;
        do
        {
            statusResponse = await GetJobStatus();
            Context.AddTrace($"Current status: {statusResponse.TrainingJobStatus.Value}");

            // A failed job is reported and its status returned at once, without the ten-second
            // wait.
            if (statusResponse.TrainingJobStatus.Value == "Failed")
            {
                var errorMessage = $"Fine-tuning job failed: {statusResponse.FailureReason}";
                RaiseUnhandledException(new Exception(errorMessage));
                return statusResponse;
            }

            // Neither delay takes the cancellation token, so a cancel is noticed only at the loop
            // condition after this wait.
            await Task.Delay(TimeSpan.FromSeconds(10));

        } while (!Context.CancellationToken.IsCancellationRequested && statusResponse.TrainingJobStatus.Value != "Completed" && statusResponse.TrainingJobStatus.Value != "Stopped");

        return statusResponse;
    }

    /// <summary>
    /// Reads the job's current state from SageMaker; a non-OK response or a parse error is reported
    /// and an empty job object is returned.
    /// </summary>
    private async Task<SageMakerFinetuningJob> GetJobStatus()
    {
        var response = await _sagemakerClient.DescribeTrainingJobAsync(new DescribeTrainingJobRequest
        {
            TrainingJobName = JobName
        });

        if (response.HttpStatusCode != System.Net.HttpStatusCode.OK)
        {
            RaiseUnhandledException(new Exception("Failed to get job status: " + response.FailureReason));
            return new SageMakerFinetuningJob();
        }

        // Serializing the SDK response and reading it back case-insensitively copies each
        // same-named property into SageMakerFinetuningJob.
        var jsonResponse = JsonSerializer.Serialize(response);

        try
        {
            return JsonSerializer.Deserialize<SageMakerFinetuningJob>(
                jsonResponse,
                new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true
                });
        }
        catch (JsonException ex)
        {
            RaiseUnhandledException(new CPException("Failed to parse job status response: " + ex.Message, ex));
            return new SageMakerFinetuningJob();
        }
    }
    /// <summary>
    /// The base termination runs first, then the stop request is waited on synchronously so it is
    /// sent before termination finishes.
    /// </summary>
    protected override void OnTerminate()
    {
        base.OnTerminate();

        try
        {
            _ = CancelJob().GetAwaiter().GetResult();
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
        }
    }

    /// <summary>
    /// Returns true only when SageMaker accepts the stop request; no job name, a non-OK status or
    /// any exception gives false, and the last two are reported rather than thrown.
    /// </summary>
    public async Task<bool> CancelJob()
    {
        try
        {
            if (string.IsNullOrWhiteSpace(JobName)) return false;

            var stopRequest = new Amazon.SageMaker.Model.StopTrainingJobRequest
            {
                TrainingJobName = JobName
            };

            Amazon.SageMaker.Model.StopTrainingJobResponse response = await _sagemakerClient.StopTrainingJobAsync(stopRequest);

            if (response.HttpStatusCode != System.Net.HttpStatusCode.OK)
            {
                var message = $"Failed to cancel job. Status: {response.HttpStatusCode}";
                RaiseUnhandledException(new CPException(message));
                return false;
            }

            return true;
        }
        catch (Exception ex)
        {
            var message = $"Error cancelling fine_tuning job: {ex.Message}";
            RaiseUnhandledException(new CPException(message, ex));
            return false;
        }
    }
}
