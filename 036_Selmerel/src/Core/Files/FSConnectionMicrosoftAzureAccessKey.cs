/*
 * Builds an Azure Blob Storage connection from an account name and access key. The constructor
 * formats them into an https connection string, then creates both the legacy CloudBlobClient and a
 * BlobServiceClient that uses the base class's retry policy. TestConnection succeeds only if a
 * service properties request returns without an exception.
 */
using System;
using System.Net.Http;
using Azure.Core;
using Azure.Core.Pipeline;
using Azure.Storage.Blobs;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;
using Microsoft.WindowsAzure.Storage.RetryPolicies;

namespace Selmerel.Core.Files
{
    public class FSConnectionMicrosoftAzureAccessKey : FSConnectionMicrosoftAzure
    {
        /// <summary>
        /// The doubled braces keep literal {0} and {1} in the interpolated constant for
        /// string.Format to fill.
        /// </summary>
        private const string ConnectionStringFormat =
            $"DefaultEndpointsProtocol=https;AccountName={{0}};AccountKey={{1}};EndpointSuffix=core.windows.net";

        internal FSConnectionMicrosoftAzureAccessKey(FtpConnectInfo info) : base(info)
        {
            var webAuth = info.Authentication;

            // ConsumerKey supplies the account name and ConsumerSecret supplies the account key.
            ConnectionString = string.Format(ConnectionStringFormat, webAuth.ConsumerKey.Value,
                webAuth.ConsumerSecret.Value);
            CloudStorageAccount = CloudStorageAccount.Parse(ConnectionString);
            BlobClient = CloudStorageAccount.CreateCloudBlobClient();
            BlobServiceClient = new BlobServiceClient(ConnectionString, SetRetryPolicy());
        }

        public override void TestConnection()
        {
            try
            {
                var result = BlobServiceClient.GetProperties();
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
