/*
 * Adds a Data Lake client to the SAS blob connection, authenticated by the SAS token as an
 * AzureSasCredential against the endpoint URL and given a two-hour network timeout. The test lists
 * paths in the root-path container.
 */
using Azure;
using Azure.Storage.Files.DataLake;
using Azure.Storage.Blobs;

namespace Selmerel.Core.Files;

public class FSConnectionMicrosoftAzureDataLakeSAS : FSConnectionMicrosoftAzureBlobStorageSAS
{
    public FSConnectionMicrosoftAzureDataLakeSAS(FtpConnectInfo info) : base(info)
    {
        var options = new DataLakeClientOptions(DataLakeClientOptions.ServiceVersion.V2023_11_03);

        options.Retry.NetworkTimeout = TimeSpan.FromMinutes(120);

        var credentials = new AzureSasCredential(SASTokenInfo.Token);

        // EndPoint is the host with a trailing slash, so the client addresses the whole account.
        DataLakeClient = new DataLakeServiceClient(new Uri(SASTokenInfo.EndPoint),
            credentials, options);

    }

    public override void TestConnection()
    {

        try
        {
            // FirstOrDefault still reaches the service, and an empty container passes the
            // test.
            DataLakeClient.GetFileSystemClient(Container).GetPaths().FirstOrDefault();
        }
        catch
        {
            throw;
        }
    }
}
