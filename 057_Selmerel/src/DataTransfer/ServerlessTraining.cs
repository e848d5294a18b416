/*
 * Second pipeline step: builds fine-tune parameters and starts a SageMaker training job, blocking
 * until the create call returns. The parameters come from the model's LLM properties, the
 * connection's authentication info and the selected platform model entry. The keys and region come
 * from the shared context. Any HTTP status other than 200 OK throws.
 */
using Amazon;
using Amazon.SageMaker;
using Amazon.SageMaker.Model;
using Selmerel.Core;
using Selmerel.Core.RestApi;
using Selmerel.DataContracts.AI.Aws;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using LLMModel = Selmerel.DataContracts.LLMModel;

namespace Selmerel.DataTransfer
{
    public class ServerlessTraining : IServerlessTask
    {
        readonly LLMProcessorHelper _helper;
        public ServerlessTraining(LLMProcessorHelper helper)
        {
            _helper = helper;
        }
        public void Execute(Selmerel.Transfer.IFlowRuntimeContext context, ServerlessContext serverlessContext)
        {
            var fineTuneParameters = CreateFineTuneParameters(serverlessContext.JobName, serverlessContext.S3Uri);
            // .Result blocks, and a failed call surfaces as an AggregateException before the
            // status check is reached.
            var result = FineTuneModelAsync(new AWSCreds(serverlessContext.AccessKey, serverlessContext.SecretKey, RegionEndpoint.GetBySystemName(serverlessContext.Region)), fineTuneParameters).Result;

            if(result.HttpStatusCode != HttpStatusCode.OK)
            {
                throw new Exception(Localization.Localizable.Messages.SageMakerApiReturnedInvalidResponse);
            }
        }
        private FineTuneParameters CreateFineTuneParameters(string jobName, string s3Uri)
        {
            var LLMProps = _helper.LlmModel.LLMProperties;
            var apiConnectInfo = _helper.ApiConnectInfo;
            var authTokenParams = apiConnectInfo.AuthenticationInfo;
            var selectedModel = GetSelectedModel(LLMProps.PlatformName, LLMProps.ModelName);

            // Training data is the S3 URI uploaded by ServerlessInitiator, output goes to the
            // destination directory, and the instance count is fixed at 1. Instance type, image,
            // code URI, tokenizer path and the model name used as ModelDataUrl all come from the
            // selected model entry.
            return new FineTuneParameters
            {
                TrainDataUri = s3Uri,
                OutputDataUri = LLMProps.DestinationDirectory,
                InstanceType = selectedModel.InstanceType,
                InstanceCount = 1,
                NumTrainEpochs = LLMProps.Epochs,
                TrainBatchSize = LLMProps.BatchSize,
                LearningRate = LLMProps.LearningRate,
                RoleArn = authTokenParams.AwsSignature?.ExecutionRole.Value,
                Image = selectedModel.Image,
                ModelDataUrl = selectedModel.ModelName,
                CodeUri = selectedModel.CodeUri,
                HFToken = authTokenParams.HFToken.Value,
                Tokenizer = selectedModel.Path,
                JobName = jobName
            };
        }
 
        private  LLMModel GetSelectedModel(string platform, string modelName) 
        {

            // Picks the first platform whose name matches, then that platform's first model with a
            // matching name. A null anywhere in the chain, or no match, leaves model null and
            // throws.
            var model = _helper?.LlmModel?.LlmTypes?.Platforms?
            .FirstOrDefault(p => p.Name == platform)?.Models?
            .FirstOrDefault(m => m.ModelName == modelName);

            if (model == null)
            {
                throw new Exception(Localizable.Messages.ModelNameIsNotSpecified);
            }

            return model;
        } 
        async Task<CreateTrainingJobResponse> FineTuneModelAsync(AWSCreds credentials, FineTuneParameters fineTuneParameters)
        {
            // A new fine-tuner is created on each call from the context's keys and region.
            var sagemaker = new SageMakerFineTuner(credentials.AccessKey, credentials.SecretKey, credentials.RegionEndpoint);
            var response = await sagemaker.FineTuneModelAsync(fineTuneParameters);
            return response;
        }
    }
}
