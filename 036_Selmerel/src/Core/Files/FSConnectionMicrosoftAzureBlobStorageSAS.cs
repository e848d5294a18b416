/*
 * Connects to Blob Storage from a SAS URL. The token's endpoint serves as blob, queue, table and
 * file endpoint in one connection string, and the container is taken from the root path. The
 * connection test lists the container flatly through the newer client and, when it holds a blob,
 * checks that blob again through the older client.
 */
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
using Microsoft.WindowsAzure.Storage;

namespace Selmerel.Core.Files;
public class FSConnectionMicrosoftAzureBlobStorageSAS : FSConnectionMicrosoftAzure
{
    public AzureSASToken SASTokenInfo;
    public string Container { get; set; }
    private const string ConnectionStringFormat =
        "BlobEndpoint={0};QueueEndpoint={0};TableEndpoint={0};FileEndpoint={0};SharedAccessSignature={1}";
    public FSConnectionMicrosoftAzureBlobStorageSAS(FtpConnectInfo info) : base(info)
    {
        var authentication = info.Authentication;

        SASTokenInfo = new AzureSASToken(authentication.ConsumerKey.Value);
        // Only the first segment counts: a RootPath of "data/in/files" gives container "data", and
        // an empty RootPath gives an empty name.
        Container = info.RootPath.Split('/')[0];

        ConnectionString = string.Format(ConnectionStringFormat, SASTokenInfo.EndPoint, SASTokenInfo.Token);

        CloudStorageAccount = CloudStorageAccount.Parse(ConnectionString);
        BlobClient = CloudStorageAccount.CreateCloudBlobClient();
        BlobServiceClient = new BlobServiceClient(ConnectionString, SetRetryPolicy());
    }

    public override void TestConnection()
    {
        try
        {
            var container = new BlobContainerClient(ConnectionString, Container);

            var items = new List<BlobItem>();
            // The listing is lazy, so no request is sent until FirstOrDefault is called below.
            var blobs = container.GetBlobsByHierarchy(traits: BlobTraits.None,states: BlobStates.None, prefix: null, delimiter: null);
            var blobContainer = BlobClient.GetContainerReference(Container);
            // An empty container is still a working connection once the listing has succeeded.
            var firstBlob = blobs.FirstOrDefault();
            if (firstBlob == null)
            {
                return;
            }
            // Both client libraries are exercised against the same SAS, since the existence check
            // is sent through the older CloudBlobClient and waited on synchronously.
            var blockEntryItem = blobContainer.GetBlobReference(firstBlob.Blob.Name);
            _ = AsyncHelpers.RunAndResult(() => blockEntryItem.ExistsAsync());
        }
        catch (Exception exception)
        {
            throw exception;
        }
    }
}
