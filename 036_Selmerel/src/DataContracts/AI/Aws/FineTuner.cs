/*
 * Starts a SageMaker training job for fine-tuning and keeps static lookup tables keyed by model.
 * SageMakerFineTuner builds its client once from the given keys and region. FineTuneModelAsync
 * passes FineTuneParameters through small builder methods, each filling one part of a
 * CreateTrainingJobRequest, then submits that request. Channels, instances and the output path
 * come from the parameters. The run limit, volume size, input mode and most hyperparameters are
 * fixed.
 */
using System.Globalization;
using Amazon.Runtime;
using Amazon.SageMaker;
using Amazon.SageMaker.Model;
using Selmerel.Core;
using Channel = Amazon.SageMaker.Model.Channel;

namespace Selmerel.DataContracts.AI.Aws;

public class SageMakerFineTuner
{
    private readonly AmazonSageMakerClient _sagemakerClient;

    public SageMakerFineTuner(
        EncryptedString accessKey,
        EncryptedString secretKey,
        Amazon.RegionEndpoint regionEndpoint)
    {
        // The credentials use the Value of each EncryptedString, and the client stays bound to
        // this region for every call.
        var credentials = new BasicAWSCredentials(accessKey.Value, secretKey.Value);
        _sagemakerClient = new AmazonSageMakerClient(credentials, regionEndpoint);
    }

    /// <summary>
    /// This returns once SageMaker accepts the job; it does not wait for training to finish. A job
    /// name already used in the account and region is rejected by the service.
    /// </summary>
    public async Task<CreateTrainingJobResponse> FineTuneModelAsync(FineTuneParameters parameters)
    {
        var request = CreateTrainingJobRequest(parameters);
        return await _sagemakerClient.CreateTrainingJobAsync(request);
    }

    private CreateTrainingJobRequest CreateTrainingJobRequest(FineTuneParameters parameters)
    {
        return new CreateTrainingJobRequest
        {
            TrainingJobName = parameters.JobName,
            AlgorithmSpecification = CreateAlgorithmSpecification(parameters.Image),
            RoleArn = parameters.RoleArn,
            InputDataConfig = CreateInputDataConfig(parameters),
            OutputDataConfig = CreateOutputDataConfig(parameters.OutputDataUri),
            ResourceConfig = CreateResourceConfig(parameters),
            StoppingCondition = CreateStoppingCondition(),
            HyperParameters = CreateHyperParameters(parameters),
            Environment = CreateEnvironment(parameters)
        };
    }

    /// <summary>
    /// "File" mode copies each channel's data to the instance before training starts, instead of
    /// streaming it.
    /// </summary>
    private AlgorithmSpecification CreateAlgorithmSpecification(string image)
    {
        return new AlgorithmSpecification
        {
            TrainingImage = image,
            TrainingInputMode = "File"
        };
    }

    /// <summary>
    /// SageMaker places each file-mode channel under /opt/ml/input/data/&lt;channel name&gt;. That
    /// puts the "code" channel at /opt/ml/input/data/code, the directory that the
    /// sagemaker_submit_directory hyperparameter points into.
    /// </summary>
    private List<Channel> CreateInputDataConfig(FineTuneParameters parameters)
    {
        return new List<Channel>
        {
            CreateChannel("training", parameters.TrainDataUri),
            CreateChannel("code", parameters.CodeUri)
        };
    }

    /// <summary>
    /// "S3Prefix" takes every object under the URI, and "FullyReplicated" gives each instance a
    /// full copy.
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

    /// <summary>
    /// SageMaker uploads the job's artifacts under this path, in a folder named after the job.
    /// </summary>
    private OutputDataConfig CreateOutputDataConfig(string outputDataUri)
    {
        return new OutputDataConfig
        {
            S3OutputPath = outputDataUri
        };
    }

    private ResourceConfig CreateResourceConfig(FineTuneParameters parameters)
    {
        // Every instance gets a 100 GB volume, whatever model or instance type is chosen.
        return new ResourceConfig
        {
            InstanceCount = parameters.InstanceCount,
            InstanceType = parameters.InstanceType,
            VolumeSizeInGB = 100
        };
    }

    private StoppingCondition CreateStoppingCondition()
    {
        // 86400 seconds is 24 hours; SageMaker stops the job when it runs longer.
        return new StoppingCondition
        {
            MaxRuntimeInSeconds = 86400
        };
    }

    /// <summary>
    /// Every value must be a string; the learning rate is written with the invariant culture, so
    /// a value such as 0.0001 always uses a dot separator.
    /// </summary>
    private Dictionary<string, string> CreateHyperParameters(FineTuneParameters parameters)
    {
        // Only the model, epochs, batch size, learning rate and training file come from
        // parameters; every other entry is fixed. output_dir is /opt/ml/model, the directory
        // SageMaker uploads to S3OutputPath when the job ends.
        return new Dictionary<string, string>
        {
            {
                "model_name_or_path", parameters.ModelDataUrl
            },
            {
                "epoch", parameters.NumTrainEpochs.ToString()
            },
            {
                "train_batch_size", parameters.TrainBatchSize.ToString()
            },
            {
                "learning_rate", parameters.LearningRate.ToString(CultureInfo.InvariantCulture)
            },
            {
                "train_file", parameters.TrainDataUri
            },
            {
                "instruction_tuned", "True"
            },
            {
                "fp16", "True"
            },
            {
                "sagemaker_submit_directory", "/opt/ml/input/data/code/sourcedir.tar.gz"
            },
            {
                "sagemaker_program", "transfer_learning.py"
            },
            {
                "data_root", "/opt/ml/input/data/input_data/"
            },
            {
                "model_path", "/opt/ml/input/data/input_model/"
            },
            {
                "output_dir", "/opt/ml/model/"
            },
            {
                "max_grad_norm", "1.0"
            },
            {
                "dtype", "half"
            },
            {
                "bf16", "False"
            },
            {
                "enable_fsdp", "True"
            },
            {
                "chat_dataset", "False"
            },
            {
                "add_input_output_demarcation_key", "True"
            }
        };
    }

    /// <summary>
    /// These become environment variables in the training container. HF_MODEL_ID and the
    /// model_name_or_path hyperparameter both take ModelDataUrl.
    /// </summary>
    private Dictionary<string, string> CreateEnvironment(FineTuneParameters parameters)
    {
        return new Dictionary<string, string>
        {
            {
                "HF_MODEL_ID", parameters.ModelDataUrl
            },
            {
                "HF_TOKEN", parameters.HFToken
            },
            {
                "accept_eula", "true"
            },
            {
                "SAGEMAKER_ADDITIONAL_S3_DATA_PATH", parameters.Tokenizer
            }
        };
    }
}

public class ModelMappers
{
    /// <summary>
    /// static readonly fixes only the references, so entries can still be changed. ModelName and
    /// ModelPath list two models while the other tables list four. Indexing the shorter tables with
    /// GPTJ or Pythia12B therefore throws KeyNotFoundException.
    /// </summary>
    public static readonly Dictionary<HuggingFaceLLM, string> InstanceType = new()
    {
        {
            HuggingFaceLLM.Falcon7B, "ml.g5.48xlarge"
        },
        {
            HuggingFaceLLM.Llama7B, "ml.g5.48xlarge"
        },
        {
            HuggingFaceLLM.GPTJ, "ml.g5.48xlarge"
        },
        {
            HuggingFaceLLM.Pythia12B, "ml.p3.16xlarge"
        }
    };

    public static readonly Dictionary<HuggingFaceLLM, string> ModelName = new()
    {
        {
            HuggingFaceLLM.Falcon7B, "huggingface-llm-falcon-7b-bf16"
        },
        {
            HuggingFaceLLM.Llama7B, "meta-textgeneration-llama-2-7b"
        }
    };

    public static readonly Dictionary<HuggingFaceLLM, string> ModelCodeUri = new()
    {
        {
            HuggingFaceLLM.Falcon7B,
            "s3://jumpstart-cache-prod-us-east-1/source-directory-tarballs/training/huggingface-llm/prepack/inference-huggingface-llm/v1.1.5/sourcedir.tar.gz"
        },
        {
            HuggingFaceLLM.Llama7B,
            "s3://jumpstart-cache-prod-us-east-1/source-directory-tarballs/training/meta-textgeneration/prepack/inference-meta-textgeneration/v1.0.8/sourcedir.tar.gz"
        },
        {
            HuggingFaceLLM.GPTJ, "to be filled"
        },
        {
            HuggingFaceLLM.Pythia12B, "to be filled"
        }
    };

    public static readonly Dictionary<HuggingFaceLLM, string> ModelPath = new()
    {
        {
            HuggingFaceLLM.Falcon7B,
            "tiiuae/falcon-7b"
        },
        {
            HuggingFaceLLM.Llama7B,
            "meta-llama/Llama-2-7b-hf"
        }
    };
}
