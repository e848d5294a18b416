/*
 * Adds a Data Lake client to the access-key blob connection. It reuses that connection string with
 * a two-hour network timeout and no retries, and the test reads service properties and turns
 * request failures into FSException.
 */
using System;
using Azure.Storage.Blobs;
using Azure.Storage.Files.DataLake;

namespace Selmerel.Core.Files;

public class FSConnectionMicrosoftAzureDataLakeAccessKey : FSConnectionMicrosoftAzureBlobStorageAccessKey
{
    public FSConnectionMicrosoftAzureDataLakeAccessKey(FtpConnectInfo info) : base(info)
    {
        var options = new DataLakeClientOptions(DataLakeClientOptions.ServiceVersion.V2023_11_03);

        options.Retry.NetworkTimeout = TimeSpan.FromMinutes(120);
        options.Retry.MaxRetries = 0;

        DataLakeClient = new DataLakeServiceClient(ConnectionString, options);
    }

    public override void TestConnection()
    {

        try
        {
            DataLakeClient.GetProperties();
        }
        catch (Azure.RequestFailedException ex)
        {
            // Keeps only the message text before the first "Content", dropping everything after
            // it.
            throw new FSException(ex.Message.Split("Content")[0]);
        }
        catch (Exception)
        {
            throw;
        }
    }
}
