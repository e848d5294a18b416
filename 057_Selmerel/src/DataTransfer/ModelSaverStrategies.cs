/*
 * Selects how a SageMaker deployment configuration is stored. The factory returns the cloud saver
 * only for ModelSaverType.Cloud and the local saver for any other value. Both savers write the
 * config to the given path. The cloud saver then uploads that file to S3 with the context's
 * credentials and region, and deletes the local file.
 */
using Selmerel.DataContracts.AI.Aws;
using System.IO;

namespace Selmerel.DataTransfer
{
    /// <summary>
    /// Saves the model deployment configuration, uploads it to the cloud and removes the local copy.
    /// </summary>
    public class CloudModelSaverStrategy : IModelSaverStrategy
    {
        public void Execute(string filePath, SageMakerDeployment config, ServerlessContext context)
        {
            config.SaveConfig(filePath);

            //upload to cloud
            UploadToCloud(filePath, context);

            // Reached only if the upload returns without throwing; a failed upload leaves the
            // saved file on disk.
            DeleteTempFile(filePath);
        }

        private string UploadToCloud(string filePath, ServerlessContext context)
        {
            var awsCreds = new AWSCreds(context.AccessKey, context.SecretKey, Amazon.RegionEndpoint.GetBySystemName(context.Region));
            // Blocks on the asynchronous upload through .Result. The bucket name is derived from
            // the context's deployment directory, and the returned string is not used by Execute.
            return SageMakerExtensionMethods.UploadDataToS3Async(filePath, awsCreds, SageMakerExtensionMethods.GetS3BucketName(context.DeploymentDirectory)).Result;
        }

        private void DeleteTempFile(string filePath)
        {
            if (File.Exists(filePath))
                File.Delete(filePath);
        }
    }

    /// <summary>
    /// Saves the model deployment configuration locally.
    /// </summary>
    public class LocalModelSaverStrategy : IModelSaverStrategy
    {
        public void Execute(string filePath, SageMakerDeployment config, ServerlessContext context)
        {
            config.SaveConfig(filePath);
        }
    }

    public class ModelSaverFactory
    {
        public static IModelSaverStrategy GetModelSaver(ModelSaverType saverType)
        {
            return saverType switch
            {
                ModelSaverType.Cloud => new CloudModelSaverStrategy(),
                _ => new LocalModelSaverStrategy(),
            };
        }

    }
}
