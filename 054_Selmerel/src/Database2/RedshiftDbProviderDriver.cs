/*
 * Loads data into Amazon Redshift by reusing the PostgreSQL driver and replacing its
 * connection-string builder, provider object, bulk-load paths and row serialisation.
 * ExecuteBulkCopyCommand sends delimited data through the inherited PostgreSQL routine.
 * BulkLoadUsingCloudStorage uploads a staged file to an S3 bucket, builds a COPY statement that
 * reads it back with the stored key and secret, and runs it. On an internal error that path reads
 * stl_load_errors to report the failing column, and it deletes the staged object afterwards. The
 * upload step writes dbInfo.S3Region and BuildBulkQuery reads it, so the upload has to come before
 * the query is built.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Localization;
using Selmerel.Packaging;
using Npgsql;
using NpgsqlTypes;

namespace Selmerel.Database2
{
    [DbProvider("RedShift", DataProviderType.Redshift, "Amazon Redshift")]
    public class RedshiftDbProviderDriver : PostgreSqlDbProviderDriver
    {
        public RedshiftDbProviderDriver()
        {
        }

        /// <summary>
        /// Redshift gets its own connection-string builder instead of the PostgreSQL one it would
        /// otherwise inherit.
        /// </summary>
        protected override IConnectionStringBuilder CreateConnectionStringBuilderEx()
        {
            return new RedshiftConnectionStringBuilder();
        }

        protected override IDbProvider CreateProviderImp()
        {
            return new RedshiftDbProvider(this);
        }

        /// <summary>
        /// Any failure, whether from the delimited writer or from opening the reader, is rethrown
        /// as a DbProviderException that carries the table name and the inner message.
        /// </summary>
        public override void ExecuteBulkCopyCommand(IDbConnection connection, IDbTransaction transaction,
            BulkInsertOptions options)
        {
            try
            {
                if (options.BulkLoadDataFormat == BulkLoadDataFormat.Delimited)
                {
                    this.WriteToPostgreSqlDelimited(connection, transaction, options);
                }
                else
                {
                    using (var result = GetDataReader(options))
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                throw new DbProviderException(string.Format(Localizable.Messages.ErrorExecutingBulkInsertIntoTableP0_P1.Text, options.TableName, ex.Message), ex);
            }
        }

        /// <summary>
        /// Fails at once unless the connection is set up for S3 staging. The file is uploaded to
        /// the bucket root, so its object key is the file name, and that name is reused by the COPY
        /// path, the error lookup and the clean-up delete.
        /// </summary>
        public override void BulkLoadUsingCloudStorage(IDbConnection connection, DatabaseInfo dbInfo,
            IDbTransaction transaction, BulkLoadStagingAreaProperties storageProperties)
        {
            if (!dbInfo.UseS3ForStaging)
            {
                throw new Exception(Localizable.Messages.StagingAreaNotFound.Text);
            }

            var fileProvider = new Selmerel.Core.Files.FSFileProviderAmazonS3();
            var ftpInfo = PrepareFtpInfo(dbInfo);
            var bucketName = dbInfo.S3Bucket;
            var fileProviderConnection = new Selmerel.Core.Files.FSConnectionAmazonS3(ftpInfo);

            try
            {
                fileProvider.Upload(fileProviderConnection, storageProperties.FilePath, "/" + bucketName);
                // The bucket region is stored on dbInfo so BuildBulkQuery can decide whether to
                // add a region clause. An empty result leads to the variant without region and
                // date hints.
                dbInfo.S3Region = fileProviderConnection.GetBucketRegion(bucketName);
            }
            catch (Exception ex)
            {
                throw new CPException(Localizable.Messages.ErrorUploadingFileToAmazonS3.Text + ex.Message);
            }

            var commandText = BuildBulkQuery(dbInfo, bucketName, storageProperties);

            // The same credentials and file provider are passed on so that ExecuteBulkCopy can
            // delete the staged object once the COPY has finished.
            ExecuteBulkCopy(connection, transaction, commandText, ftpInfo, fileProviderConnection,
                fileProvider, bucketName, storageProperties);
        }

        /// <summary>
        /// Runs the COPY with the staging area's timeout and turns any failure into a
        /// DbProviderException whose command text has the secret masked. The finally block runs
        /// after success and failure alike: it writes the completion trace and removes the staged
        /// object.
        /// </summary>
        private void ExecuteBulkCopy(IDbConnection connection, IDbTransaction transaction, string commandText,
            FtpConnectInfo ftpInfo, Selmerel.Core.Files.FSConnectionAmazonS3 FileProviderConnection,
            Selmerel.Core.Files.FSFileProviderAmazonS3 FileProvider, string bucketName,
            BulkLoadStagingAreaProperties properties)
        {
            try
            {
                using (var command = (NpgsqlCommand)Provider.CreateCommand(commandText, connection, transaction))
                {
                    command.CommandTimeout = properties.CommandTimeOut;
                    Provider.ExecuteNonQuery(command);
                }
            }
            catch (Exception ex)
            {
                var safeCommandText = MaskCredentials(commandText);

                // SQLSTATE XX000 is the PostgreSQL internal-error class, which Redshift raises for
                // rejected COPY rows. The row-level reason is only available from the load-error
                // system table.
                if (ex is PostgresException ne && ne.SqlState == "XX000") //internal error
                {
                    // since internal error got occured, the transaction will fail.
                    // but we need to query the stl logs and for that, we have to roll back the transaction beforehand.

                    transaction?.Rollback();


                    var s3FilePath = GetS3FilePath(bucketName, properties.FilePath);

                    var cmdText = BuildErrorQuery(s3FilePath);
                    // The error query runs with no transaction because the one passed in has just
                    // been rolled back.
                    using (var command = (NpgsqlCommand)Provider.CreateCommand(cmdText, connection, (IDbTransaction)null))
                    {
                        command.CommandTimeout = properties.CommandTimeOut;

                        var reader = command.ExecuteReader(CommandBehavior.Default);
                        if (reader.HasRows)
                        {
                            // Only the first error row is reported, as "column: reason" with both
                            // parts trimmed. If no rows come back, control falls through to the
                            // generic exception built from the original message.
                            while (reader.Read())
                            {
                                throw new DbProviderException(
                                    $"{reader.GetString(0).Trim()}: {reader.GetString(1).Trim()}", ex, safeCommandText);
                            }
                        }
                    }
                }

                throw new DbProviderException(ex.Message, ex, safeCommandText);
            }
            finally
            {
                properties.TraceWriter.WriteJobTrace(TraceEvent.Custom,
                    Localizable.Messages.UploadToAmazonS3Completed.Text, null);

                // The object is deleted through a fresh S3 connection. Any exception here is
                // swallowed, so a failed delete never replaces the COPY outcome or its exception.
                try
                {
                    //data uploaded, remove the file from the bucket.
                    FileProviderConnection = new Selmerel.Core.Files.FSConnectionAmazonS3(ftpInfo);
                    FileProvider.DeleteDirectory(FileProviderConnection,
                        "/" + bucketName + "/" + FilePath.GetFileName(properties.FilePath));

                    properties.TraceWriter.WriteJobTrace(TraceEvent.Custom,
                        Localizable.Messages.TemporaryFileDeletedFromAmazonS3.Text, null);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The S3 key and secret go into both the user name/password pair and the consumer
        /// key/secret pair, with Basic authentication. The upload connection and the delete
        /// connection are both built from this object.
        /// </summary>
        private FtpConnectInfo PrepareFtpInfo(DatabaseInfo info)
        {
            var ftpInfo = new FtpConnectInfo();
            ftpInfo.UserName.Value = info.S3ConsumerKey;
            ftpInfo.Password.Value = info.S3ConsumerSecret;
            ftpInfo.Authentication.AuthenticationMethod = AuthenticationMethod.Basic;
            var auth = ftpInfo.Authentication;
            auth.ConsumerKey.Value = info.S3ConsumerKey;
            auth.ConsumerSecret.Value = info.S3ConsumerSecret;
            return ftpInfo;
        }

        private string BuildBulkQuery(DatabaseInfo info, string bucketName,
            BulkLoadStagingAreaProperties storageProperties)
        {
            string s3FilePath = "'s3://" + EscapeLiteral(bucketName) + "/" + EscapeLiteral(FilePath.GetFileName(storageProperties.FilePath)) + "'";
            if (storageProperties.IsNullAsEmpty)
            {
                // A null, empty or whitespace-only region all take this branch, because the
                // null-conditional Trim yields null or "".
                if (string.IsNullOrEmpty(info.S3Region?.Trim()))
                {
                    return $"COPY {storageProperties.TableName} ({storageProperties.Columns}) FROM {s3FilePath}" +
                           $" access_key_id '{EscapeLiteral(info.S3ConsumerKey)}' secret_access_key '{EscapeLiteral(info.S3ConsumerSecret)}' format as csv " +
                           $"DELIMITER '|' IGNOREHEADER 1 NULL AS '' QUOTE AS '\"'";
                }

                // FreeText was throwing invalid character value for cast error when null value is provided.
                // Adding the data format hints to avoid the error. Issue 14819.
                return $"COPY {storageProperties.TableName} ({storageProperties.Columns}) FROM {s3FilePath}" +
                       $" access_key_id '{EscapeLiteral(info.S3ConsumerKey)}' secret_access_key " +
                       $"'{EscapeLiteral(info.S3ConsumerSecret)}' region '{EscapeLiteral(info.S3Region.Trim())}' format as csv DELIMITER '|' " +
                       $"IGNOREHEADER 1 NULL AS '' QUOTE AS '\"' DATEFORMAT 'auto' TIMEFORMAT 'auto'";
            }

            if (string.IsNullOrEmpty(info.S3Region?.Trim()))
            {
                return $"COPY {storageProperties.TableName} ({storageProperties.Columns}) FROM {s3FilePath}" +
                       $" access_key_id '{EscapeLiteral(info.S3ConsumerKey)}' secret_access_key '{EscapeLiteral(info.S3ConsumerSecret)}' format as csv " +
                       $"DELIMITER '|' IGNOREHEADER 1 QUOTE AS '\"'";
            }

            // FreeText was throwing invalid character value for cast error when null value is provided.
            // Adding the data format hints to avoid the error. Issue 14819.
            return $"COPY {storageProperties.TableName} ({storageProperties.Columns}) FROM {s3FilePath}" +
                   $" access_key_id '{EscapeLiteral(info.S3ConsumerKey)}' secret_access_key " +
                   $"'{EscapeLiteral(info.S3ConsumerSecret)}' region '{EscapeLiteral(info.S3Region.Trim())}' format as csv DELIMITER '|' " +
                   $"IGNOREHEADER 1 QUOTE AS '\"' DATEFORMAT 'auto' TIMEFORMAT 'auto'";
        }

        /// <summary>
        /// Doubles every single quote so the value fits inside a SQL string literal, for example
        /// O'Neil becomes O''Neil. A null value stays null and ends up as empty text in the
        /// concatenations.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Replaces the whole secret_access_key literal, including quotes that EscapeLiteral
        /// doubled, with asterisks. For example, secret_access_key 'ab''cd' becomes
        /// secret_access_key '********'. The result is what the exceptions carry as their command
        /// text.
        /// </summary>
        private static string MaskCredentials(string commandText)
        {
            if (string.IsNullOrEmpty(commandText))
            {
                return commandText;
            }

            return Regex.Replace(commandText, "secret_access_key '(?:[^']|'')*'", "secret_access_key '********'");
        }

        private string GetS3FilePath(string bucketName, string filePath)
        {
            return "'s3://" + EscapeLiteral(bucketName) + "/" + EscapeLiteral(FilePath.GetFileName(filePath)) + "'";
        }

        /// <summary>
        /// cloudPath must already be quoted and escaped, as GetS3FilePath returns it, because it is
        /// placed into the SQL unchanged.
        /// </summary>
        private string BuildErrorQuery(string cloudPath)
        {
            return string.Format("SELECT colname,err_reason from stl_load_errors WHERE filename = {0}", cloudPath);
        }

        /// <summary>
        /// Serialises one reader row. Columns are read by ordinal, and the number written equals
        /// dataTypes.Length. A null or DBNull value becomes a SQL NULL whatever the declared type.
        /// Each core type maps to a fixed Npgsql type: DateTime and DateTime2 map to Timestamp,
        /// DateTimeTz and TimeTz to TimestampTz, and RowNumber is written as text. A type not
        /// listed throws a DbProviderException that names it.
        /// </summary>
        protected override void AddRow(NpgsqlBinaryImporter serializer, IDataReader reader, CoreDbType[] dataTypes)
        {
            serializer.StartRow();
            for (int i = 0; i < dataTypes.Length; i++)
            {
                var val = reader[i]; // GetValueHandlingDbValue method was causing the following error:"
                // Cannot access a disposed object. Object name: OleDbDataReader.

                if (val == null || val is DBNull)
                {
                    serializer.WriteNull();
                    continue;
                }

                switch (dataTypes[i])
                {
                    case CoreDbType.Int16:
                        serializer.Write(Convert.ToInt16(val), NpgsqlDbType.Smallint);
                        break;
                    case CoreDbType.Int32:
                        serializer.Write(Convert.ToInt32(val), NpgsqlDbType.Integer);
                        break;
                    case CoreDbType.Int64:
                        serializer.Write(Convert.ToInt64(val), NpgsqlDbType.Bigint);
                        break;
                    case CoreDbType.Double:
                        serializer.Write(Convert.ToDouble(val), NpgsqlDbType.Double);
                        break;
                    case CoreDbType.Single:
                        serializer.Write(Convert.ToSingle(val), NpgsqlDbType.Real);
                        break;
                    case CoreDbType.Money: // money datatype was giving error value too long for types real
                        // Currency values are written as numeric, so the fractional part is kept.
                        serializer.Write(Convert.ToDecimal(val), NpgsqlDbType.Numeric);
                        break;
                    case CoreDbType.Decimal:
                        serializer.Write(Convert.ToDecimal(val), NpgsqlDbType.Numeric);
                        break;
                    case CoreDbType.Date:
                        serializer.Write(Convert.ToDateTime(val), NpgsqlDbType.Date);
                        break;
                    case CoreDbType.DateTime:
                    case CoreDbType.DateTime2:
                        serializer.Write(Convert.ToDateTime(val), NpgsqlDbType.Timestamp);
                        break;
                    case CoreDbType.DateTimeTz:
                    case CoreDbType.TimeTz:
                        serializer.Write(Convert.ToDateTime(val), NpgsqlDbType.TimestampTz);
                        break;
                    case CoreDbType.NChar:
                        serializer.Write(Convert.ToString(val), NpgsqlDbType.Char);
                        break;
                    case CoreDbType.NVarChar:
                        serializer.Write(Convert.ToString(val), NpgsqlDbType.Varchar);
                        break;
                    case CoreDbType.Text:
                        serializer.Write(Convert.ToString(val), NpgsqlDbType.Text);
                        break;
                    case CoreDbType.Boolean:
                        serializer.Write(Convert.ToBoolean(val), NpgsqlDbType.Boolean);
                        break;
                    case CoreDbType.Blob:
                    case CoreDbType.Binary:
                        // The value is cast directly, so a binary column must arrive from the
                        // reader as a byte array.
                        serializer.Write((byte[])val, NpgsqlDbType.Bytea);
                        break;
                    case CoreDbType.RowNumber:
                        serializer.Write(Convert.ToString(val), NpgsqlDbType.Text);
                        break;
                    case CoreDbType.DateTimeOffset:
                        serializer.Write(Convert.ToDateTime(val).TimeOfDay, NpgsqlDbType.Time);
                        break;

                    default:
                        throw new DbProviderException(
                            string.Format(Localizable.Messages.DataTypeP0NotSupportedForBulkInsertByThisProvider.Text, dataTypes[i]));
                }
            }
        }
    }
}
