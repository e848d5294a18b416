/*
 * Base for the Azure connections. It holds a connection string and the older and newer storage
 * clients, which each subclass fills in its constructor.
 */
using Azure.Storage.Blobs;
using Azure.Storage.Files.DataLake;
using Azure.Storage.Files.Shares;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;

namespace Selmerel.Core.Files;
public class FSConnectionMicrosoftAzure : FSConnectionBase
{
    internal string ConnectionString;

    internal CloudStorageAccount CloudStorageAccount;
    internal CloudBlobClient BlobClient;
    internal BlobServiceClient BlobServiceClient;
    internal DataLakeServiceClient DataLakeClient;

    internal ShareServiceClient AzureFileShareClient { get; set; }


    #region Methods

    public FSConnectionMicrosoftAzure(FtpConnectInfo info) : base(info)
    {
    }

    /// <summary>
    /// Blob client options pinned to one service version with MaxRetries at zero, so a failing
    /// request fails on its first attempt.
    /// </summary>
    protected BlobClientOptions SetRetryPolicy() =>
        new(BlobClientOptions.ServiceVersion.V2024_11_04)
        {
            Retry = { MaxRetries = 0 }
        };
    #endregion
}
