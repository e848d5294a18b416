/*
 * Last step of the serverless fine-tuning pipeline. It builds a SageMaker deployment config from
 * the shared context, a fixed instance type and container image, and the URI where training writes
 * model.tar.gz. It then hands the config to a saver strategy chosen by whether the deployment
 * directory is a cloud path. SaveConfig, separately, writes a config as XML.
 */
using Amazon.SageMaker.Model;
using Selmerel.Core;
using Selmerel.DataContracts.AI.Aws;
using Selmerel.Transfer.Dataflow;
using System;
using System.IO;
using System.Xml.Serialization;

namespace Selmerel.DataTransfer
{
	public class ServerlessModelSaver : IServerlessTask
	{
		readonly LLMProcessorHelper _helper;
		public ServerlessModelSaver(LLMProcessorHelper helper)
		{
			_helper = helper;
		}

		public void SaveConfig(SageMakerDeployment config, string filePath)
		{
			var serializer = new XmlSerializer(typeof(SageMakerDeployment));

			// FileMode.Create overwrites any existing file at the path.
			using (var fileStream = new FileStream(filePath, FileMode.Create))
			{
				serializer.Serialize(fileStream, config);
			}
		}
		public void Execute(Selmerel.Transfer.IFlowRuntimeContext context, ServerlessContext serverlessContext)
        {
            string modelDataUri = ConstructModelDataUri(serverlessContext.ModelWeightsDirectory, serverlessContext.JobName);
            SageMakerDeployment config = GetConfig(serverlessContext, "ml.g5.2xlarge", "763104351884.dkr.ecr.us-east-1.amazonaws.com/huggingface-pytorch-tgi-inference:2.1.1-tgi2.0.0-gpu-py310-cu121-ubuntu22.04", modelDataUri);

            var fileName = ConstructFilePath(serverlessContext);
            var modelSaverType = GetModelSaver(serverlessContext);
            var strategy = ModelSaverFactory.GetModelSaver(modelSaverType);
            strategy.Execute(fileName, config, serverlessContext);
        }

        private static ModelSaverType GetModelSaver(ServerlessContext serverlessContext)
        {
            return CloudPath.IsCloudPath(serverlessContext.DeploymentDirectory) ? ModelSaverType.Cloud : ModelSaverType.Local;
        }

        private string ConstructFilePath(ServerlessContext serverlessContext)
		{
            string path = GetDeploymentDirectory(serverlessContext);
            // The file name is the job name plus ".json", so job "j1" gives "j1.json".
            string fileName = serverlessContext.JobName + "." + FileType.Json.ToString().ToLower();
            return Path.Combine(path, fileName);
        }


        private string ConstructModelDataUri(string weightsDirectory, string jobName)
        {
            return $"{weightsDirectory.TrimEnd('/')}/{jobName}/output/model.tar.gz";
        }

        private string GetDeploymentDirectory(ServerlessContext serverlessContext)
        {
            // For a cloud deployment directory the file is staged in the process's current
            // directory, and GetModelSaver picks the Cloud saver by the same check.
            return CloudPath.IsCloudPath(serverlessContext.DeploymentDirectory) ? Directory.GetCurrentDirectory() : serverlessContext.DeploymentDirectory;
        }

        private static SageMakerDeployment GetConfig(ServerlessContext serverlessContext, string instanceType, string image, string modelDataUri)
        {
            // ModelPath and HFModelId both take the model path that ServerlessInitiator stored in
            // the context.
            return new SageMakerDeployment
            {
                JobName = serverlessContext.JobName,
                ModelPath = serverlessContext.ModelPath,
                Image = image,
                ModelDataUri = modelDataUri,
                HFModelId = serverlessContext.ModelPath,
                InstanceType = instanceType
            };
        }

    }
}
