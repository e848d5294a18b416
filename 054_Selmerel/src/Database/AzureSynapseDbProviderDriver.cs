/*
 * Bulk-loads an Azure Synapse table in three steps: it uploads a local file to Azure Blob Storage
 * or Data Lake, runs a COPY INTO statement that reads that file, and then deletes the staged copy.
 * The storage provider and connection are chosen from the provider type and authentication method
 * in dbInfo.FtpConnectInfo. Any combination other than the four handled ones throws before
 * anything is uploaded. The COPY text is built from the same connection details, with every
 * storage value quote-escaped.
 */
#pragma warning disable 1591
using Selmerel.Core;
using Selmerel.Core.Files;
using static Selmerel.Localization.Localizable;
using Selmerel.Packaging;
using System;
using System.Data;
namespace Selmerel.Database
{

    /// <summary>
    /// Registers this driver as the "AzureSynapse" provider, created through the SQL client
    /// factory. It reuses the Azure SQL driver and changes only provider creation and the
    /// cloud-staged bulk load.
    /// </summary>
    [DbProvider("AzureSynapse", DataProviderType.AzureSynapse, "Azure Synapse",
         FactoryClassName = "Microsoft.Data.SqlClient.SqlClientFactory",
         FactoryLocationType = DbProviderFactoryLocationType.GAC)]
    public class AzureSynapseDbProviderDriver : AzureSqlDbProviderDriver
    {
        protected override IDbProvider CreateProviderImp()
        {
            return new AzureSynapseDbProvider(this);
        }

        /// <summary>
        /// Callers supply the target table, its column list and the local file path in
        /// storageProperties. Upload and cleanup progress is reported through its optional
        /// TraceWriter.
        /// </summary>
        public override void BulkLoadUsingCloudStorage(
            IDbConnection connection,
            DatabaseInfo dbInfo,
            IDbTransaction transaction,
            BulkLoadStagingAreaProperties storageProperties)
        {
						// GetConnection runs before any upload, so an unsupported
						// provider/authentication pair, or a null dbInfo, throws a CPException
						// with no side effects. Because of that check, fsProvider is never null
						// once execution gets past this point.
						var fsProvider = GetFSProvider(dbInfo);
						var fsConnection = GetConnection(dbInfo);
						// The upload sits outside the try/finally, so a failed upload throws
						// without attempting the delete.
						UploadToCloudStorage();
            var copyCommand = BuildCopyCommandForAzureSynapse(dbInfo, storageProperties.TableName, storageProperties.Columns, storageProperties.FilePath, fsConnection);

            try
            {
                ExecuteLoadIntoTable(connection, transaction, copyCommand, storageProperties);
            }
            finally
            {
                // Runs whether COPY succeeds or fails, so the staged file is removed in both
                // cases.
                RemoveItemFromCloudStorage();
            }

				void UploadToCloudStorage()
				{
						try
						{
								fsProvider?.Upload(fsConnection, storageProperties.FilePath, string.Empty);
								storageProperties.TraceWriter?.WriteJobTrace(TraceEvent.Administrative, Messages.UploadToAzureBlobStorageCompleted.Text);
						}
						catch (Exception ex)
						{
								// Line breaks in the inner message are turned into spaces so the
								// wrapped error reads as one line.
								throw new CPException(Messages.ErrorUploadingFileToStagingArea.Text + ex.Message.Replace("\n", " "));
						}
				}

				// A failed delete is swallowed, so an exception from the COPY step reaches the
				// caller unchanged. Only the file name is passed, because the blob sits directly
				// under the connection's root.
				void RemoveItemFromCloudStorage()
				{
						try
						{
								fsProvider?.DeleteFile(fsConnection, Core.FilePath.GetFileName(storageProperties.FilePath) ?? "");
								storageProperties.TraceWriter?.WriteJobTrace(TraceEvent.Administrative, Messages.TemporaryFileDelete.Text);
						}
						catch (Exception)
						{
						}
				}
        }

        /// <summary>
        /// Any failure is rethrown as a DbProviderException that names the table and keeps the
        /// original exception as its inner exception.
        /// </summary>
        private void ExecuteLoadIntoTable(
            IDbConnection connection,
            IDbTransaction transaction,
            string copyCommand,
            BulkLoadStagingAreaProperties storageProperties)
        {
            try
            {
                var command = Provider.CreateCommand(copyCommand, connection, transaction);
                Provider.ExecuteNonQuery(command);
            }
            catch (System.Exception exception)
            {
                throw new DbProviderException(string.Format(Messages.ErrorExecutingBulkInsertIntoTableP0_P1.Text, storageProperties.TableName, exception.Message), exception);
            }
        }

				private static FSFileProviderMicrosoftAzure GetFSProvider(DatabaseInfo databaseInfo) => databaseInfo?.FtpConnectInfo.ProviderType switch
				{
					FSProviderType.Azure => new FSFileProviderMicrosoftAzure(),
					FSProviderType.AzureDataLake => new FSFileProviderMicrosoftAzureDataLake(),
					_ => null
				};

				private static FSConnectionMicrosoftAzure GetConnection(DatabaseInfo databaseInfo) => (databaseInfo?.FtpConnectInfo.ProviderType, databaseInfo?.FtpConnectInfo.Authentication.AuthenticationMethod) switch
				{
					(FSProviderType.Azure, AuthenticationMethod.SharedAccessSignature) => new FSConnectionMicrosoftAzureBlobStorageSAS(databaseInfo.FtpConnectInfo),
					(FSProviderType.Azure, AuthenticationMethod.AccessToken) => new FSConnectionMicrosoftAzureBlobStorageAccessKey(databaseInfo.FtpConnectInfo),
					(FSProviderType.AzureDataLake, AuthenticationMethod.SharedAccessSignature) => new FSConnectionMicrosoftAzureDataLakeSAS(databaseInfo.FtpConnectInfo),
					(FSProviderType.AzureDataLake, AuthenticationMethod.AccessToken) => new FSConnectionMicrosoftAzureDataLakeAccessKey(databaseInfo.FtpConnectInfo),
					_ => throw new CPException("Invalid Azure Synapse connection.")
				};

        private string BuildCopyCommandForAzureSynapse(DatabaseInfo info, string tableName, string columns, string filePath, FSConnectionBase fSConnection)
        {
            string credentialString;
            string dataSource;

            if (info.FtpConnectInfo.Authentication.AuthenticationMethod == AuthenticationMethod.AccessToken)
            {
                credentialString = $"CREDENTIAL = (IDENTITY = 'Storage Account Key', SECRET = '{EscapeSqlLiteral(info.FtpConnectInfo.Authentication.ConsumerSecret.Value)}')";
                dataSource = $"'https://{EscapeSqlLiteral(info.FtpConnectInfo.Authentication.ConsumerKey.Value)}.blob.core.windows.net/{EscapeSqlLiteral(info.FtpConnectInfo.RootPath)}/{EscapeSqlLiteral(Core.FilePath.GetFileName(filePath))}'";
            }
            else
            {
                // SAS details are read only when the connection is a blob-storage SAS connection.
                // Otherwise the token and endpoint are null and become empty text in the string.
                credentialString = $"CREDENTIAL = (IDENTITY = 'Shared Access Signature', SECRET = '{EscapeSqlLiteral((fSConnection as FSConnectionMicrosoftAzureBlobStorageSAS)?.SASTokenInfo?.Token)}')";
                // The endpoint is joined to RootPath with no separator added, so any slash between
                // them has to come from the endpoint value itself.
                dataSource = $"'{EscapeSqlLiteral((fSConnection as FSConnectionMicrosoftAzureBlobStorageSAS)?.SASTokenInfo?.EndPoint)}{EscapeSqlLiteral(info.FtpConnectInfo.RootPath)}/{EscapeSqlLiteral(Core.FilePath.GetFileName(filePath))}'";
            }

            string copyCommand = $"COPY INTO {tableName} ({columns}) FROM {dataSource} WITH(FILE_TYPE = 'CSV', FIRSTROW = 2,{credentialString})";
            return copyCommand;
        }

        /// <summary>
        /// Doubles single quotes so a value stays inside its SQL literal; for example, ab'c becomes
        /// ab''c. A null value stays null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value?.Replace("'", "''");
        }
		}
}
#pragma warning restore 1591
