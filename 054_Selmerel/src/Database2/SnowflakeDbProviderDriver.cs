/*
 * Supplies the Snowflake driver and its bulk load path. A local CSV file is uploaded to an Amazon
 * S3 bucket or an Azure blob container, then a COPY INTO statement is built that reads the staged
 * file by the same file name. The statement runs through the provider on the caller's connection
 * and transaction. Afterwards, whether the COPY succeeded or not, the staged file is deleted and
 * trace messages are written, with delete failures swallowed. Credentials for the COPY come from
 * DatabaseInfo and are quoted into the SQL through EscapeLiteral.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.IO;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Database;
using Selmerel.Database.Drivers;
using Selmerel.Localization;
using Selmerel.Packaging;
using Azure;
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Specialized;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;
using Microsoft.WindowsAzure.Storage.RetryPolicies;
using Snowflake.Data.Client;
using Snowflake.Data.Core;

namespace Selmerel.Database2
{
	[DbProvider("Snowflake", DataProviderType.Snowflake, "Snowflake")]
	public class SnowflakeDbProviderDriver : DbProviderDriverBase
	{
		public SnowflakeDbProviderDriver() : base(new SnowflakeDataTypes(), SnowflakeDbFactory.Instance)
		{
		}

		protected override IDbProvider CreateProviderImp()
		{
			return new SnowflakeDbProvider(this);
		}

		protected override IConnectionStringBuilder CreateConnectionStringBuilderEx()
		{
			return new SnowflakeConnectionStringBuilder();
		}

        public override void BulkLoadUsingCloudStorage(IDbConnection connection, DatabaseInfo dbInfo, IDbTransaction transaction, BulkLoadStagingAreaProperties storageProperties)
        {
            // Dispatches on the staging provider in the connection info; any provider other than
            // S3 or Azure blob storage fails before anything is uploaded.
            switch (dbInfo.StagingProvider)
            {
                case StagingProviders.AmazonS3Bucket:
                    LoadUsingAmazonS3(connection, dbInfo, transaction, storageProperties);
                    break;
                case StagingProviders.MicrosoftAzureBlobStorage:
                    LoadUsingAzure(dbInfo, storageProperties, connection, transaction);
                    break;
                default:
                    throw new Exception(Localization.Localizable.Messages.StagingAreaNotFound.Text);
            }
        }

        /// <summary>
        /// The COPY is built and run only after a successful upload, which also stores the bucket
        /// region in dbInfo.S3Region; the staged object is removed in finally.
        /// </summary>
        private void LoadUsingAmazonS3(IDbConnection connection, DatabaseInfo dbInfo, IDbTransaction transaction, BulkLoadStagingAreaProperties storageProperties)
        {
            FSFileProviderAmazonS3 provider = new FSFileProviderAmazonS3();
            FtpConnectInfo connection2 = PrepareFtpInfo(dbInfo);
            dbInfo.S3Bucket = dbInfo.S3Bucket?.Replace("s3://", string.Empty);

            string bucketName = dbInfo.S3Bucket;

            FSConnectionAmazonS3 amazonConnection = new FSConnectionAmazonS3(connection2);

            try
            {
                // The COPY path and the delete below both expect the object at the bucket root
                // under GetFileName of the local path.
                provider.Upload(amazonConnection, storageProperties.FilePath, "/" + bucketName);
                dbInfo.S3Region = amazonConnection.GetBucketRegion(bucketName);
            }
            catch (Exception ex)
            {
                // Any upload or region-lookup failure is rethrown as CPException, with newlines in
                // the message flattened to spaces.
                throw new CPException(Localization.Localizable.Messages.ErrorUploadingFileToAmazonS3.Text + ex.Message.Replace("\n", " "));
            }

            string query = buildBulkQuery(dbInfo, storageProperties.TableName, storageProperties.Columns, bucketName, storageProperties.FilePath);

            try
            {
                // The cast requires CreateCommand to return a SnowflakeDbCommand; anything else
                // throws InvalidCastException, which the catch below wraps like an execution
                // error.
                using var command = (SnowflakeDbCommand)Provider.CreateCommand(query, connection, transaction);

                command.CommandTimeout = storageProperties.CommandTimeOut;
                Provider.ExecuteNonQuery(command);
            }
            catch (Exception ex)
            {
	            throw new DbProviderException(String.Format(Localization.Localizable.Messages.ErrorExecutingBulkInsertIntoTableP0_P1.Text,
		            storageProperties.TableName, ex.Message), ex);
            }
            finally
            {
                try
                {
                    if (dbInfo.StagingProvider == StagingProviders.AmazonS3Bucket)
                    {
                        amazonConnection = new FSConnectionAmazonS3(connection2);
                        // Cleanup builds a fresh S3 connection from the same connect info and
                        // deletes the staged object; its exceptions are swallowed, so they never
                        // replace the COPY's own exception.
                        provider.DeleteDirectory(amazonConnection, "/" + bucketName + "/" + storageProperties.FilePath.GetFileName(), false);
                        storageProperties.TraceWriter?.WriteJobTrace(
                            (TraceEvent)TraceEventLoadStaging.S3MoveFileInterim, Localization.Localizable.Messages.TemporaryFileDelete.Text);
                    }
                }
                catch { }
                // Because it sits in finally, this completion trace is written even when the COPY
                // threw.
                storageProperties.TraceWriter?.WriteJobTrace(
	                (TraceEvent)TraceEventLoadStaging.S3MoveFileInterim, Localization.Localizable.Messages.UploadToAmazonS3Completed.Text);
            }
        }

        /// <summary>
        /// The blob is written with the account key but read by Snowflake with the SAS token, so
        /// both must grant access to the same container.
        /// </summary>
        private void LoadUsingAzure(DatabaseInfo databaseInfo, BulkLoadStagingAreaProperties bulkLoadStagingArea, IDbConnection connection, IDbTransaction transaction)
        {
	        string connectString =
		        $"DefaultEndpointsProtocol=https;AccountName={databaseInfo.AzureAccountName};AccountKey={databaseInfo.AzureAccessKey};EndpointSuffix=core.windows.net";

	        // This client serves only the connectivity check; with retries off, a wrong account
	        // name or key fails on the first GetProperties call.
	        var blobServiceClient = new BlobServiceClient(connectString, SetRetryPolicy());
	        TestConnection(blobServiceClient);

	        // Upload and delete go through the older storage client, parsed from the same
	        // connection string.
	        CloudStorageAccount storageAccount = CloudStorageAccount.Parse(connectString);
	        CloudBlobContainer container = storageAccount.CreateCloudBlobClient().GetContainerReference(databaseInfo.AzureContainer);
			// Blocks on the async upload; the returned name feeds only the delete in finally,
			// while the COPY query derives its blob name from the local path itself.
			string fileName = Upload_ToBlobAsync(bulkLoadStagingArea.FilePath, container).GetAwaiter().GetResult();

			string query = buildBulkQueryForAzureBlob(databaseInfo, bulkLoadStagingArea.TableName, bulkLoadStagingArea.Columns, bulkLoadStagingArea.FilePath);
            
            try
            {
                using var command = (SnowflakeDbCommand)Provider.CreateCommand(query, connection, transaction);

                command.CommandTimeout = bulkLoadStagingArea.CommandTimeOut;
                Provider.ExecuteNonQuery(command);

                bulkLoadStagingArea.TraceWriter?.WriteJobTrace((
	                                                               TraceEvent)
	                                                               TraceEventLoadStaging.AzureMoveFileInterim,
                    Localization.Localizable.Messages.UploadToAzureBlobStorageCompleted.Text);
            }
            catch (RequestFailedException)
            {
	            throw;
            }
            catch (Exception ex)
            {
	            throw new DbProviderException(String.Format(Localization.Localizable.Messages.ErrorExecutingBulkInsertIntoTableP0_P1.Text,
		            bulkLoadStagingArea.TableName, ex.Message), ex);
            }
            finally
            {
                try
                {
                    // The delete runs whatever the COPY outcome, and its own failures are
                    // swallowed.
                    Delete_FromBlob(fileName, container).GetAwaiter().GetResult();
                    bulkLoadStagingArea.TraceWriter?.WriteJobTrace((
	                                                                   TraceEvent)
	                                                                   TraceEventLoadStaging.AzureMoveFileInterim,
	                                                               Localization.Localizable.Messages.TemporaryFileDelete.Text);
                }
                catch { }
            }
        }

        private void TestConnection(BlobServiceClient blobServiceClient)
        {
	        // Only the round trip matters; the returned properties are discarded and a failure
	        // surfaces as the client's exception.
	        blobServiceClient.GetProperties();
        }

        private BlobClientOptions SetRetryPolicy()
        {
	        var options = new BlobClientOptions(BlobClientOptions.ServiceVersion.V2024_11_04);
	        //This policy terminates initial request if container or object does not exists
	        options.Retry.MaxRetries = 0;

	        return options;
		}

		private async Task<string> Upload_ToBlobAsync(string fileToUpload, CloudBlobContainer container)
        {
            // The file is opened with ReadWrite access before the try, so a read-only or locked
            // file throws here straight to the caller.
            Stream file = new FileStream(fileToUpload, FileMode.Open, FileAccess.ReadWrite);

            try
            {
                // The blob is named by the bare file name, e.g. C:\out\orders.csv becomes
                // orders.csv.
                string filename_withExtension = Path.GetFileName(fileToUpload);

                await container.GetBlockBlobReference(filename_withExtension).UploadFromStreamAsync(file);

                return filename_withExtension;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            finally
            {
                file.Close();
            }
        }

        private static async Task Delete_FromBlob(string filetoDelete, CloudBlobContainer container)
        {
            // DeleteIfExistsAsync treats a missing blob as success, so a delete after a failed
            // upload does not throw for that reason.
            await container.GetBlockBlobReference(filetoDelete).DeleteIfExistsAsync();
        }

        private FtpConnectInfo PrepareFtpInfo(DatabaseInfo info)
        {
            FtpConnectInfo ftpConnectInfo = new FtpConnectInfo();
            // The S3 key pair is written twice, as user name and password and as the web
            // authentication consumer key and secret.
            ftpConnectInfo.UserName.Value = info.S3ConsumerKey;
            ftpConnectInfo.Password.Value = info.S3ConsumerSecret;
            ftpConnectInfo.Authentication.AuthenticationMethod = AuthenticationMethod.CloudBased;
            ftpConnectInfo.ProviderType = FSProviderType.AmazonS3;
            WebAuthentication authentication = ftpConnectInfo.Authentication;
            authentication.ConsumerKey.Value = info.S3ConsumerKey;
            authentication.ConsumerSecret.Value = info.S3ConsumerSecret;
            return ftpConnectInfo;
        }

        private string buildBulkQuery(DatabaseInfo info, string tableName, string columns, string bucketName, string filePath)
        {
            var path = "'s3://" + bucketName + "/" + filePath.GetFileName() + "'";

            // The file format reads comma-separated fields optionally enclosed in double quotes,
            // with backslash escaping unenclosed fields; NULL_IF lists the empty string and a pair
            // of double quotes.
            return $"COPY INTO {tableName} ({columns}) FROM {path}" +
                   $" credentials=(aws_key_id='{EscapeLiteral(info.S3ConsumerKey)}' aws_secret_key='{EscapeLiteral(info.S3ConsumerSecret)}')" +
                   $" FILE_FORMAT = (TYPE = CSV field_delimiter = ',' FIELD_OPTIONALLY_ENCLOSED_BY = '\\\"' " +
                   $"ESCAPE_UNENCLOSED_FIELD='\\\\' EMPTY_FIELD_AS_NULL = FALSE NULL_IF = ('','\"\"'))";
        }

        private string buildBulkQueryForAzureBlob(DatabaseInfo info, string tableName, string columns, string filePath)
        {
            var path = $"'azure://{info.AzureAccountName}.blob.core.windows.net/{info.AzureContainer}/" + filePath.GetFileName() + "'";

            return $"COPY INTO {tableName} ({columns}) FROM {path}" +
                   $" credentials=(azure_sas_token='{EscapeLiteral(info.AzureSasToken)}')" +
                   $" FILE_FORMAT = (TYPE = CSV field_delimiter = ',' FIELD_OPTIONALLY_ENCLOSED_BY = '\\\"' " +
                   $"ESCAPE_UNENCLOSED_FIELD='\\\\' EMPTY_FIELD_AS_NULL = FALSE NULL_IF = ('','\"\"'))";
        }

        private static string EscapeLiteral(string value)
        {
            // Doubles single quotes for SQL literals, e.g. O'Key becomes O''Key; null stays null
            // and interpolates as empty text.
            return value?.Replace("'", "''");
        }

        public override DbParameter CreateParameter(string parameterName, CoreDbType type)
        {
            return (SnowflakeDbParameter)base.CreateParameter(parameterName, type);
        }
    }
}
