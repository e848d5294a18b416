/*
 * Carries the settings for deploying a model to the cloud. The access key, secret key and role are
 * stored as EncryptedString values, alongside a token, the region, an S3 location, the job name,
 * the model paths and the deployment directory. The cloud model saver reads the credentials,
 * region and deployment directory from it.
 */
using Selmerel.Core;
using System.Xml.Serialization;
using EncryptedString = Selmerel.Core.EncryptedString;

namespace Selmerel.DataTransfer
{
    /// <summary>
    /// Context information related to the serverless model deployment on cloud.
    /// </summary>
    public class ServerlessContext
    {
        private EncryptedString _accessKey;
        private EncryptedString _secretKey;
        private EncryptedString _roleArn;

        public EncryptedString AccessKey
        {
            get => _accessKey;
            // Each setter wraps the assigned value in a new EncryptedString instead of storing the
            // given instance.
            set => _accessKey = new EncryptedString(value);
        }

        public EncryptedString SecretKey
        {
            get => _secretKey;
            set => _secretKey = new EncryptedString(value);
        }

        public EncryptedString RoleArn
        {
            get => _roleArn;
            set => _roleArn = new EncryptedString(value);
        }
        public string HFToken { get; set; }
        /// <summary>
        /// default! only suppresses nullable warnings, so these string properties start out as
        /// null.
        /// </summary>
        public string Region { get; set; } = default!;
        public string S3Uri { get; set; } = default!;
        public string JobName { get; set; } = default!;
        public string ModelPath { get; set; } = default!;
        public string ModelWeightsDirectory { get; set; } = default!;
        public string DeploymentDirectory { get; set; } = default!;
    }
}
