/*
 * Loads Vertica by writing each batch to a delimited file and running a COPY ... FROM LOCAL
 * statement on the writer's connection and transaction. BulkLoadFileVertica shapes the file to
 * match the statement's clauses: pipe-separated fields, a form-feed record terminator,
 * double-quote enclosure and a header row that the load skips.
 */
using System;
using System.Data;
using System.Text;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
    class TableWriterVertica : TableWriterWithBulkDataContainer
    {
        public TableWriterVertica(TableWriterContext context)
            : base(context)
        {
        }

        protected override IBulkLoadDataContainer CreateContainer()
        {
            return new BulkLoadFileVertica(WriterContext);
        }

        private string Build(string filePath, DelimitedLayout layout)
        {
            IDbProvider provider = WriterContext.DbInfo.GetProvider();

            var fields = GetCommaSeparatedFieldList(layout, provider);

            // Single quotes in the path are doubled for the SQL literal, so a path containing it's
            // becomes it''s. SKIP 1 drops the header row, and E'\f' matches the file's record
            // delimiter. ABORT ON ERROR rejects the batch at the first bad row, and NO COMMIT
            // leaves the commit to the surrounding transaction.
            var sql = new StringBuilder($"copy {WriterContext.TableName}({fields}) FROM LOCAL '{filePath.Replace("'", "''")}' " +
                                        $"ENCLOSED BY '\"' RECORD TERMINATOR E'\f' SKIP 1 ABORT ON ERROR NO COMMIT");
            return sql.ToString();
        }

        protected override void SendDataToDatabase(IBulkLoadDataContainer file, IDbConnection connection)
        {
            var container = (BulkLoadDataContainerDelimitedFile)file;
            // Backslashes in the path become forward slashes before the statement is built.
            var sql = Build(container.FilePath.Replace("\\", "/"), container.DelimitedLayout);
            try
            {
                new SqlCommandWithDescription
                {
                    CommandText = sql,
                    Description = Strings.InvokingVerticaDbLOADDATA
                }.Run(WriterContext.DbInfo, TraceWriter, connection, Transaction);
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as DbProviderException carrying the original message,
                // and the base writer then wraps it again with the layout name.
                throw new DbProviderException(
                    string.Format(Messages.ErrorExecutingBulkInsert_P0.Text, ex.Message), ex);

            }
        }
    }

    class BulkLoadFileVertica : BulkLoadDataContainerDelimitedFile
    {
        public BulkLoadFileVertica(TableWriterContext context)
            : base(context)
        {
        }

        protected override void SetDelimitedWriterOptions(DelimitedLayout layout)
        {
            base.SetDelimitedWriterOptions(layout);

            var writerOptions = layout.WriterOptions;

            // The header row exists only to be skipped by SKIP 1. The form-feed and pipe
            // delimiters and the double-quote character must match the COPY clauses built in
            // Build.
            writerOptions.FirstRowContainsHeaders = true;
            writerOptions.RecordDelimiter = "\f";
            writerOptions.FieldDelimiter = "|";
            writerOptions.MaintainOriginalSequenceForWriting = false;
            writerOptions.NullText = "";
            writerOptions.QuoteChar = '"';
            // Quotes are escaped with a backslash and written only when a value needs them. The
            // null-numeric and null-string options are copied from the database layout's writer
            // options.
            writerOptions.QuoteEscape = '\\';
            writerOptions.AlwaysWriteQuoteChar = false;
            writerOptions.WriteNullNumericValuesAsZeros = WriterContext.DbLayout.WriterOptions.WriteNullNumericValuesAsZeros;
            writerOptions.WriteNullStringAsEmptyString = WriterContext.DbLayout.WriterOptions.WriteNullStringAsEmptyString;

            foreach (DbLayoutField field in Layout.DbFields)
            {
                var fileField = (DelimitedLayoutField)layout.Fields[field.Name, true];

                // Set date format based on column type
                if (field.DbDataTypeName == "TIMESTAMP")
                {
                    fileField.Format = "yyyy-MM-dd hh:mm:ss.fffff tt";
                }

                if (field.DbDataTypeName == "TIMETZ")
                {
                    fileField.Format = "hh:mm:ss.fffff tt zzz";
                }

                if (field.DbDataTypeName == "TIMESTAMPTZ")
                {
                    fileField.Format = "yyyy-MM-dd hh:mm:ss.fffff tt zzz";
                }
            }
        }
    }
}
