/*
 * Builds an Azure Blob Storage connection from a SAS token. AzureSASToken splits the consumer key
 * into an endpoint and a token, and the container is taken from the root path. TestConnection
 * lists the container with the newer client. If a first blob is found, it also checks that blob
 * through the legacy client, so both clients are exercised.
 */
using System;
using System.Linq;
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;

namespace Selmerel.Core.Files
{
    public class FSConnectionMicrosoftAzureSAS : FSConnectionMicrosoftAzure
    {
        /// <summary>
        /// The same endpoint fills all four service slots through the repeated {0}.
        /// </summary>
        private const string ConnectionStringFormat =
            "BlobEndpoint={0};QueueEndpoint={0};TableEndpoint={0};FileEndpoint={0};SharedAccessSignature={1}";

        public string Container { get; set; }

        internal FSConnectionMicrosoftAzureSAS(FtpConnectInfo info) : base(info)
        {
            var azureToken =
                new AzureSASToken(info.Authentication.ConsumerKey.Value);
            // For a root path "data/in/x" the container is "data"; a path without '/' is used
            // whole.
            Container = info.RootPath.Split('/')[0];

            ConnectionString = String.Format(ConnectionStringFormat,
                azureToken.EndPoint, azureToken.Token);

            CloudStorageAccount = CloudStorageAccount.Parse(ConnectionString);
            BlobClient = CloudStorageAccount.CreateCloudBlobClient();
            BlobServiceClient = new BlobServiceClient(ConnectionString, SetRetryPolicy());
        }

        public override void TestConnection()
        {
            try
            {
                var blobContainerClient = new BlobContainerClient(ConnectionString, Container);
                // An empty container is still a working connection once the listing has succeeded.
                var blobs = blobContainerClient.GetBlobsByHierarchy(BlobTraits.None, BlobStates.None, null, null);

                // FirstOrDefault stops after the first item, so the listing is not read past it.
                var pagedEnumerationBlob = blobs.FirstOrDefault();
                if (pagedEnumerationBlob == null)
                    return;
                var cloudBlobContainer = BlobClient.GetContainerReference(Container);
                var cloudBlockBlob = cloudBlobContainer.GetBlobReference(pagedEnumerationBlob.Blob.Name);
                // The call blocks on the async check and discards the boolean result, so only an
                // exception from the request fails the test.
                AsyncHelpers.RunAndResult(() => cloudBlockBlob.ExistsAsync());
            }
            catch (Exception rfe)
            {
                throw rfe;
            }
        }
    }
}
