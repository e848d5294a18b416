/*
 * Connects to Blob Storage with an account name and key. One connection string feeds both the
 * older CloudStorageAccount client and the newer BlobServiceClient, and the connection test asks
 * the service for its properties.
 */
using Azure.Storage.Blobs;
using Microsoft.WindowsAzure.Storage;

namespace Selmerel.Core.Files;

public class FSConnectionMicrosoftAzureBlobStorageAccessKey : FSConnectionMicrosoftAzure
{
    private const string ConnectionStringFormat = "DefaultEndpointsProtocol=https;AccountName={0};AccountKey={1};EndpointSuffix=core.windows.net";
    public FSConnectionMicrosoftAzureBlobStorageAccessKey(FtpConnectInfo info) : base(info)
    {
        var authentication = info.Authentication;

        // ConsumerKey fills the account name and ConsumerSecret the account key, in that order in
        // the format.
        ConnectionString = string.Format(ConnectionStringFormat, authentication.ConsumerKey.Value, authentication.ConsumerSecret.Value);

        CloudStorageAccount = CloudStorageAccount.Parse(ConnectionString);
        BlobClient = CloudStorageAccount.CreateCloudBlobClient();
        BlobServiceClient = new BlobServiceClient(ConnectionString, SetRetryPolicy());
    }

    public override void TestConnection()
    {
        try
        {
            BlobServiceClient.GetProperties();
        }
        catch (Exception exception)
        {
            throw exception;
        }
    }
}
