/*
 * Runs first in the serverless fine-tuning pipeline. It checks the shared cloud connection, the
 * AWS keys, the execution role and the destination directory, and throws on the first missing
 * piece. It then fills the shared ServerlessContext and uploads the training output file to S3.
 * The checks run first because SetContext and the upload dereference the connection's AWS
 * signature and the model properties. The S3 URI it stores is what ServerlessTraining later passes
 * as the training data location.
 */
using Amazon;
using Amazon.SageMaker;
using Amazon.SageMaker.Model;
using Selmerel.Core;
using Selmerel.Core.RestApi;
using Selmerel.DataContracts;
using Selmerel.DataContracts.AI.Aws;
using Selmerel.DataContracts.Python.LLM;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using System;

namespace Selmerel.DataTransfer
{
    public class ServerlessInitiator : IServerlessTask
    {
        readonly LLMProcessorHelper _helper;
        public ServerlessInitiator(LLMProcessorHelper helper)
        {
            _helper = helper;
        }

        /// <summary>
        /// Read through the helper on each access, so it gives the current model's LLM properties.
        /// </summary>
        private LLMPropertiesBase Props => _helper.LlmModel.LLMProperties;
        public void Execute(Selmerel.Transfer.IFlowRuntimeContext context, ServerlessContext serverlessContext)
        {
            var connectInfo = GetAndValidateApiConnectInfo();
            var credentials = GetAndValidateCredentials(connectInfo, context);

            ValidateRole();
            ValidateDeploymentDirectory();
            SetContext(serverlessContext, connectInfo, credentials);

            UploadToS3(serverlessContext, connectInfo, credentials);
        }

        private RestApiConnectInfo GetAndValidateApiConnectInfo()
        {
            var connectInfo = _helper.ApiConnectInfo;
            if (connectInfo == null)
            {
                throw new Exception(
                    string.Format(Localizable.Messages.SharedCloudConnectionP0NotFound, VMProviderType.AWSBedrock.ToString())
                );
            }
            return connectInfo;
        }

        private AWSCreds GetAndValidateCredentials(RestApiConnectInfo connectInfo, Transfer.IFlowRuntimeContext context)
        {
            // GetValidCredentials only traces an informational hint when a key is empty. This
            // method then throws, so the user sees the hint before the failure.
            var credentials = GetValidCredentials(connectInfo, context);
            if (string.IsNullOrWhiteSpace(credentials.AccessKey.Value) || string.IsNullOrWhiteSpace(credentials.SecretKey.Value))
            {
                throw new Exception(Localizable.Messages.InvalidCredentials);
            }
            // The region name from the AWS signature is resolved to an SDK RegionEndpoint.
            return new AWSCreds(credentials.AccessKey, credentials.SecretKey, RegionEndpoint.GetBySystemName(connectInfo.AuthenticationInfo.AwsSignature.AwsRegion));
        }

        private AWSCreds GetValidCredentials(RestApiConnectInfo connectInfo, Transfer.IFlowRuntimeContext context)
        {
            var token = connectInfo.AuthenticationInfo;
            var accessKey = token.AwsSignature.AccessKey;
            var secretKey = token.AwsSignature.SecretKey;      

            if (string.IsNullOrWhiteSpace(accessKey.Value) || string.IsNullOrWhiteSpace(secretKey.Value))
            {
                context.AddTrace(Localizable.Messages.PleaseProvideAccessKey, TraceSeverity.Info);
            }

            return new AWSCreds(accessKey, secretKey, RegionEndpoint.GetBySystemName(connectInfo.AuthenticationInfo.AwsSignature.AwsRegion));
        }

        private void ValidateRole()
        {
            // A null connection or null authentication info yields a null role, which counts as
            // blank and throws.
            var role = _helper.ApiConnectInfo?.AuthenticationInfo?.AwsSignature.ExecutionRole.Value;
            if (string.IsNullOrWhiteSpace(role))
            {
                throw new Exception(Localizable.Messages.InvalidRoleName);
            }
        }

        private void UploadToS3(ServerlessContext serverlessContext, RestApiConnectInfo connectInfo, AWSCreds credentials)
        {
            // .Result blocks until the upload finishes, and any upload failure surfaces wrapped in
            // an AggregateException. The bucket name is taken from the destination directory.
            var s3Uri = _helper.OutputFilePath.UploadDataToS3Async(credentials, SageMakerExtensionMethods.GetS3BucketName(Props.DestinationDirectory)).Result;

            serverlessContext.S3Uri = s3Uri;
        }

        private void SetContext(ServerlessContext serverlessContext, RestApiConnectInfo connectInfo, AWSCreds credentials)
        {
            serverlessContext.AccessKey = credentials.AccessKey;
            serverlessContext.SecretKey = credentials.SecretKey;
            serverlessContext.Region = connectInfo.AuthenticationInfo.AwsSignature.AwsRegion;
            serverlessContext.RoleArn = connectInfo.AuthenticationInfo.AwsSignature.ExecutionRole;
            serverlessContext.ModelPath = ModelMappers.ModelPath[Props.LLMType];
            serverlessContext.DeploymentDirectory = Props.DeploymentDirectory;
			// The weights directory is normalized to end in '/', and ServerlessModelSaver trims
			// that slash again when it builds the model data URI.
			serverlessContext.ModelWeightsDirectory = ValidateModelDirectory(Props.DestinationDirectory);
            // The job name is generated from the model name. Later steps use it to name the
            // training job, to find its log stream and to name the saved config file.
            serverlessContext.JobName = SageMakerExtensionMethods.GenerateJobName(Props.ModelName);
        }

        private void ValidateDeploymentDirectory()
        {
            // The destination directory checked here supplies both the upload bucket and the
            // weights directory, so a blank value stops the run before any upload.
            if (string.IsNullOrWhiteSpace(Props.DestinationDirectory))
            {
                throw new Exception(Localizable.Messages.DeploymentDirectoryFilePathNotProvided);
            }
        }

        private string ValidateModelDirectory(string directory)
        {
            return directory.EndsWith('/') ? directory : directory + '/';
        }

    }
}
