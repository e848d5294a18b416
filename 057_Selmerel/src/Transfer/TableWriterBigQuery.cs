/*
 * Loads a batch into BigQuery by writing it to a CSV file and uploading that file through the
 * BigQuery client. The action fixed at construction picks the path. Inserted uploads straight into
 * the target table. Deleted, Updated and Upsert upload into a new temporary table, run a MERGE
 * from it into the target keyed on the key field names, and then drop the temporary table. Any
 * other action does nothing. The connection is released after every attempt, and failures surface
 * as TransferException carrying the layout name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using Selmerel.Core;
using Selmerel.Localization;
using BigQuery.Ado.Net;
using Google;
using Google.Api.Gax;
using Google.Cloud.BigQuery.V2;

namespace Selmerel.Transfer
{
    internal class TableWriterBigQuery : TableWriterWithBulkDataContainer
    {
        /// <summary>
        /// Alias for the temporary source table in the MERGE; join keys and new values are read
        /// from it.
        /// </summary>
        private const string DefaultTempAlias = "T";
        /// <summary>
        /// Alias for the target table in the MERGE, the side that is updated, deleted from or
        /// inserted into.
        /// </summary>
        private const string DefaultMainAlias = "M";
        private static int _TableId;
        /// <summary>
        /// Decides both the path in SendDataToDatabase and the clauses in BuildMergeQuery.
        /// </summary>
        private readonly DatabaseAction BqAction;

        public TableWriterBigQuery(TableWriterContext context, DatabaseAction action) : base(context)
        {
            BqAction = action;
        }

        protected override IBulkLoadDataContainer CreateContainer()
        {
            return new BulkLoadFileBigQuery(WriterContext);
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
        }

        /// <summary>
        /// A connection that is not a BqConnection becomes null here, fails inside the chosen path
        /// and surfaces as the wrapped TransferException.
        /// </summary>
        protected override void SendDataToDatabase(IBulkLoadDataContainer file, IDbConnection connection)
        {           
            var delimitedFile = (BulkLoadDataContainerDelimitedFile)file;
            try
            {
                    // Deleted, Updated and Upsert share the temporary-table path and differ only
                    // in the MERGE text.
                    switch(BqAction)
                {
                    case DatabaseAction.Inserted:
                        PerformInsert(connection as BqConnection, delimitedFile, WriterContext.DbInfo.TableName);
                        break;
                    case DatabaseAction.Deleted:                    
                    case DatabaseAction.Updated:
                    case DatabaseAction.Upsert:
                        
                        PerformUpdate(connection as BqConnection, delimitedFile);
                        break;
                }
            }
            catch (Exception e)
            {
                throw new TransferException(e.Message, e, WriterContext.DbLayout.Name);
            }
            finally
            {
                // Runs on success and failure alike, so the connection is handed back even when
                // the upload or the merge throws.
                ReleaseConnection(connection);
            }
        }

        /// <summary>
        /// The temporary table must exist before the upload targets it, and the merge reads from
        /// it. It is dropped in finally, after all three steps have run or one has failed.
        /// </summary>
        private void PerformUpdate(BqConnection connection, BulkLoadDataContainerDelimitedFile delimitedFile)
        {
            var TableName = TempTable.CreateTableName(WriterContext.TableNamePrefix);
            try
            {               
                CreateTempTable(connection, TableName);
                PerformInsert(connection, delimitedFile, TableName);
                // The merge needs the dataset-qualified name: a temporary table X in dataset D is
                // passed as D.X.
                PerformMerge(connection, WriterContext.DbInfo.Database + "." + TableName);
                TraceWriter.WriteJobTrace(TraceEvent.BulkInsertProgress, string.Format(Localizable.Messages.BigQueryBulkP0Completed.Text, BqAction.ToString()));
            }
            catch (Exception e)
            {
                // Errors, including those already wrapped by PerformInsert, are wrapped here and
                // again by SendDataToDatabase.
                throw new DbProviderException(string.Format(Localizable.Messages.ErrorExecutingBulkUpdate_P0.Text, e.Message), e);
            }
            finally
            {
                // DROP TABLE IF EXISTS keeps this harmless when creation failed before the table
                // existed.
                DropTable(connection, TableName);
            }
        }

        /// <summary>
        /// Runs the MERGE as a single query job without parameters and throws if the finished job
        /// reports errors.
        /// </summary>
        private void PerformMerge(BqConnection connection, string temptableNamewithDataset)
        {
            var query = BuildMergeQuery(temptableNamewithDataset);
            var result = connection
                .Client
                .ExecuteQuery(query, null);
            
            var result2 = result.ThrowOnAnyError();
        }

        /// <summary>
        /// Example with key Id and writable fields Id and Name. Updated sets M.Id = T.Id and M.Name
        /// = T.Name on rows matched by M.Id = T.Id. Upsert also inserts those columns for temp rows
        /// not found in the target. Deleted deletes the matched target rows.
        /// </summary>
        private string BuildMergeQuery(string temptableNamewithDataset)
        {
            var sqlMergeTable = new SqlMerge()
            {
                SourceTable = new SqlTable()
                {
                    Name = temptableNamewithDataset,
                    Schema = Provider.TempSchemaName,
                    Alias = DefaultTempAlias
                },
                TargetTable = new SqlTable()
                {
                    Name = $"{WriterContext.DbInfo.Database}.{WriterContext.DbInfo.TableName}",
                    Schema = Provider.TempSchemaName,
                    Alias = DefaultMainAlias
                }
            };
            // One join key per key field name, pairing the same column name on both aliases.
            sqlMergeTable.MergeKeys.AddRange(GetJoinKeys(WriterContext.KeyFieldNames));

            var wmtd = new SqlWhenMatched() { FoundType = FoundType.Found };
            string sortResult = null;
            // Upsert shares the matched-update clause with Updated and gains its not-matched
            // insert below.
            if (BqAction == DatabaseAction.Updated || BqAction == DatabaseAction.Upsert)
            {

                var update = new SqlUpdate();
                update.ColumnValues.AddRange(BuildColumnsForInsertUpdate());
                wmtd.ActionDml.Add(update);
                sqlMergeTable.WhenMatchedActions.Add(wmtd);
            }
            else if (BqAction == DatabaseAction.Deleted)
            {
                wmtd.ActionDml.Add(new SqlDelete());
                sqlMergeTable.WhenMatchedActions.Add(wmtd);
                // Deleted generates its text here and cuts its last seven characters; the final
                // return uses this text instead of generating again.
                sortResult = DbInfo.GenerateSql(sqlMergeTable).RemoveChars('[', ']');
                sortResult = sortResult.Substring(0, sortResult.Length - 7).ToString();
            }

            if (BqAction == DatabaseAction.Upsert)
            {
                // Rows present only in the temporary table are inserted into the target.
                var whenNotMatched = new SqlWhenMatched() { FoundType = FoundType.NotFoundInTarget };
                var insert = new SqlInsert();
                insert.ColumnValues.AddRange(BuildColumnsForInsertUpdate());
                whenNotMatched.ActionDml.Add(insert);
                sqlMergeTable.WhenMatchedActions.Add(whenNotMatched);
            }

            // Square brackets are stripped from the generated text, leaving bare dotted names such
            // as dataset.table.
            return sortResult ?? DbInfo.GenerateSql(sqlMergeTable).RemoveChars('[', ']');
        }

        /// <summary>
        /// Only writable fields take part, each giving a target-from-temp column pair. The sequence
        /// is lazy and is evaluated when AddRange consumes it, so the update and the insert each
        /// get their own pair objects.
        /// </summary>
        private IEnumerable<SqlColumnValue> BuildColumnsForInsertUpdate()
        {
            return WriterContext
                .DbLayout
                .Fields
                .Cast<DbLayoutField>()
                .Where(item => WriterContext.WriteableFieldIndexes.ContainsKey(item.Index))
                .Select(GetDmlColumnSetValue)
                .Where(cv => cv != null);
        }

        /// <summary>
        /// Pairs M.column with T.column of the same name, used for the update's SET list and for
        /// the inserted values.
        /// </summary>
        private SqlColumnValue GetDmlColumnSetValue(DbLayoutField field)
        {
            var columnValue = new SqlColumnValue
            {
                Column = new SqlColumn
                {
                    Name = field.ColumnName,
                    TableAlias = DefaultMainAlias
                },
                Value = new SqlColumn
                {
                    Name = field.ColumnName,
                    TableAlias = DefaultTempAlias
                }
            };

            return columnValue;
        }

        /// <summary>
        /// Lazy: each key name becomes M.name = T.name when the sequence is enumerated.
        /// </summary>
        protected IEnumerable<SqlJoinKey> GetJoinKeys(IEnumerable<string> joinKeys)
        {
            var value = joinKeys.Select(
                (businessKey) => new SqlJoinKey
                {
                    Left = new SqlColumn { TableAlias = DefaultMainAlias, Name = businessKey },
                    Right = new SqlColumn { TableAlias = DefaultTempAlias, Name = businessKey }
                }
            );
            return value;
        }

        private void DropTable(BqConnection connection, string tableName)
        {
            // The result is not checked; IF EXISTS keeps this from failing when the table is
            // absent.
            connection.Client.ExecuteQuery($"DROP TABLE IF EXISTS {WriterContext.DbInfo.Database}.{tableName}", null);
        }

        /// <summary>
        /// Describes the temporary table from every layout field, not only the writable ones. Each
        /// column allows nulls and is not system-generated.
        /// </summary>
        private Table CreateTable(string FullTableName)
        {
            Table table = new Table()
            {
                Name = FullTableName,
                Schema = this.Provider.TempSchemaName,

                Database = WriterContext.DbInfo.Database,
            };

            DbLayoutField[] fieldList = new DbLayoutField[this.DbLayout.Fields.Count];

            for (int index = 0; index < this.DbLayout.Fields.Count; ++index)
            {
                fieldList[index] = (DbLayoutField)this.DbLayout.Fields[index];
            }

            foreach (TableColumn tableColumn in fieldList.Select<DbLayoutField, TableColumn>(
                field => new TableColumn(field)
                { AllowsNull = true, IsSystemGenerated = false }))
            {
                table.Columns.Add(tableColumn);
            }

            return table;
        }
        /// <summary>
        /// Only the first script returned by the provider is run; errors in the job result throw.
        /// </summary>
        private void CreateTempTable(BqConnection connection, string TableName)
        {
            var table = CreateTable(TableName);
            var sql = Provider.GetCreateTableScript(table, true, true);

            var result = connection.Client
                .ExecuteQuery(sql[0], null);
            
            var result2 = result.ThrowOnAnyError();
        }
       
        /// <summary>
        /// tableName is the target table for Inserted and the temporary table otherwise; the
        /// dataset always comes from DbInfo.Database.
        /// </summary>
        private void PerformInsert(BqConnection connection, BulkLoadDataContainerDelimitedFile delimitedFile, string tableName)
        {
            try
            {
                // Refresh the token if expired
                if (connection.IsTokenExpired())
                    connection.Open();

                var tableReference = connection.Client.GetTable(WriterContext.DbInfo.Database, tableName);
                // Opened read-only with shared read access and disposed when the try block ends.
                using var fileStream = delimitedFile.CreateStream(delimitedFile.FilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                // These settings must agree with the writer options in BulkLoadFileBigQuery: comma
                // separators, double-quote quoting and \NULL as the null text. Quoted newlines let
                // a text value span lines.
                var options = new UploadCsvOptions()
                {
                    FieldDelimiter = ",",
                    Quote = "\"",
                    NullMarker = "\\NULL",
                    AllowQuotedNewlines = true,
                    Autodetect = true        
                };            

                BigQueryJob job = tableReference.UploadCsv(fileStream, options);

                // Progress is traced only on the plain insert path; the merge path traces once in
                // PerformUpdate.
                if (BqAction == DatabaseAction.Inserted)
                {
                    var progressmessage = string.Format(Localizable.Messages.BigQueryBulkLoadBatchSubmited_TotalRecordsP0.Text, delimitedFile.WrittenCount);

                    TraceWriter.WriteJobTrace(TraceEvent.BulkInsertProgress, progressmessage);
                }

                // Blocks until the load job finishes, then raises if the job reported errors.
                var result = job.PollUntilCompleted();
                
                result.ThrowOnAnyError();

                if (BqAction == DatabaseAction.Inserted)
                {
                    var progressmessage = string.Format(Localizable.Messages.BigQueryBulkLoadSuccessful_TotalRecordsP0.Text, delimitedFile.WrittenCount);
                    TraceWriter.WriteJobTrace(TraceEvent.BulkInsertProgress, progressmessage);
                }
            }
            catch (Exception e)
            {
                // Checked first, so an unauthorized response gets the credential message even when
                // it also lists errors.
                if (e is GoogleApiException apiException && apiException.HttpStatusCode == HttpStatusCode.Unauthorized)
                {
                    throw new BqException(Localizable.Messages.BigQueryInvalidOrExpiredCred.Text, e);
                }

                // Otherwise the first listed API error's message is surfaced; all remaining
                // failures become DbProviderException.
                if (e is GoogleApiException googleApiException && googleApiException.Error.Errors.Count > 0)
                {
                    throw new BqException(googleApiException.Error.Errors[0].Message, e);
                }

                throw new DbProviderException(string.Format(Localizable.Messages.ErrorExecutingBulkInsert_P0.Text, e.Message), e);
            }
        }
    }

    /// <summary>
    /// Delimited data file whose writer options match the CSV upload settings in
    /// TableWriterBigQuery.PerformInsert.
    /// </summary>
    internal class BulkLoadFileBigQuery : BulkLoadDataContainerDelimitedFile
    {

        public BulkLoadFileBigQuery(TableWriterContext context) : base(context)
        {

        }

        protected override void SetDelimitedWriterOptions(DelimitedLayout layout)
        {
            // Base options first, so every setting below overrides them.
            base.SetDelimitedWriterOptions(layout);
            var options = layout.WriterOptions;
            options.RecordDelimiter = "\n";

            // Must match the upload's NullMarker so these values load as NULL.
            options.NullText = @"\NULL";
            // No header row is written, so every line of the file is data.
            options.FirstRowContainsHeaders = false;
            // The "u" format set last applies to every date value; DATE columns get the
            // year-month-day format below.
            layout.SetFormat(DataType.Date, "s");
            layout.SetFormat(DataType.Date, "u");
            // Quote and escape are both double quotes, so an embedded quote is doubled: a"b
            // written quoted becomes "a""b".
            options.QuoteChar = '"';
            options.QuoteEscape = '"';
            options.AlwaysWriteQuoteChar = false;
            // Lowercase true and false literals for boolean columns.
            options.BooleanTrueValue = "true";
            options.BooleanFalseValue = "false";
            // The file encoding is UTF-8 without a byte order mark, the encoding the upload expects.
            options.Encoding = "UTF-8";
            options.OmitBOM = true;
            options.FieldEscapeType = DelimitedFieldEscapeType.SurroundWithQualifier;
            // Copied from the table layout's writer options, so the file follows the same
            // null-string rule.
            options.WriteNullStringAsEmptyString = WriterContext.DbLayout.WriterOptions.WriteNullStringAsEmptyString;
            // Walks the container's database layout fields, not the parameter, finds each
            // delimited field by name and makes it writable. A field that is not a
            // DelimitedLayoutField throws at the cast.
            foreach (var item in Layout.DbFields)
            {
                DelimitedLayoutField field = ((DelimitedLayoutField)layout.Fields[item.Name, true]);
                field.IsWritable = true;
                // The type is matched by the exact upper-case name; the escaped colons are written
                // literally.
                if (item.DbDataTypeName == "TIME")
                {
                    field.Format = @"hh\:mm\:ss";
                }
                else if (item.DbDataTypeName == "DATE")
                {
                    // DATE columns take year-month-day only, for example 2024-01-31.
                    field.Format = "yyyy-MM-dd";
                }
            }
        }

    }
}
