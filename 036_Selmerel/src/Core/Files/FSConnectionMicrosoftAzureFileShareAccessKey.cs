/*
 * Builds an Azure Storage connection string for the HTTPS core.windows.net endpoint from the
 * account name and key in the connect info's consumer key and secret. It then creates the
 * file-share service client that the file-share provider works through. TestConnection checks the
 * connection by fetching the service properties and lets any failure reach the caller.
 */
using System;
using Azure;
using Azure.Storage.Files.Shares;
using Microsoft.WindowsAzure.Storage;

namespace Selmerel.Core.Files
{
    public class FSConnectionMicrosoftAzureFileShareAccessKey : FSConnectionMicrosoftAzure
    {
        private const string ConnectionStringFormat = "DefaultEndpointsProtocol=https;" +
                                                      "AccountName={0};" +
                                                      "AccountKey={1};" +
                                                      "EndpointSuffix=core.windows.net";
        public FSConnectionMicrosoftAzureFileShareAccessKey(FtpConnectInfo info) : base(info)
        {
            string accountName = info.Authentication.ConsumerKey.Value;
            string accountKey = info.Authentication.ConsumerSecret.Value;

            // {0} takes the account name and {1} the key; both ConnectionString and the client are
            // set here, before any provider call uses them.
            ConnectionString = String.Format(ConnectionStringFormat, accountName, accountKey);

            AzureFileShareClient = new ShareServiceClient(ConnectionString);
        }

        public override void TestConnection()
        {
            try
            {
                var properties = AzureFileShareClient.GetProperties();
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
