/*
 * Loads rows into a Redshift table by writing them to a pipe-delimited text file and passing that
 * file to the provider's cloud-storage bulk load. TableWriterRedshift supplies
 * BulkLoadFileRedshift as its container. Its SendDataToDatabase takes the finished file and builds
 * staging properties from the file path, the layout's column list and the writer context. It then
 * calls BulkLoadUsingCloudStorage with the current connection and transaction.
 * BulkLoadFileRedshift fixes the delimiters, the header row, quoting and the date formats of the
 * written text.
 */
using System.Data;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    internal class TableWriterRedshift : TableWriterWithBulkDataContainer
    {

        public TableWriterRedshift(TableWriterContext context): base(context)
        {
        }

        protected override IBulkLoadDataContainer CreateContainer()
        {
            return new BulkLoadFileRedshift(WriterContext);
        }

        protected override void SendDataToDatabase(IBulkLoadDataContainer file, IDbConnection connection)
        {
            // The using block disposes the file container once the load returns or throws.
            using (BulkLoadDataContainerDelimitedFile df = (BulkLoadDataContainerDelimitedFile)file)
            {
                DelimitedLayout dell = df.DelimitedLayout;
                // The column list is built from the same delimited layout the file was written
                // with.
                string sFieldNames = GetCommaSeparatedFieldList(dell, WriterContext.DbInfo.GetProvider());
                try
                {
                    BulkLoadStagingAreaProperties bulkLoadStagingProperties = new BulkLoadStagingAreaProperties
                    {
                        Columns = sFieldNames,
                        FilePath = df.FilePath,
                        TableName = WriterContext.TableName,
                        CommandTimeOut = WriterContext.DbInfo.CommandTimeOut,
                        TraceWriter = TraceWriter,
                        IsNullAsEmpty = !WriterContext.DbLayout.WriterOptions.WriteNullStringAsEmptyString
                    };
                    WriterContext.DbInfo.GetProvider().BulkLoadUsingCloudStorage(connection, DbInfo, Transaction, bulkLoadStagingProperties);
                }
                catch (CPException e)
                {
                    // Only CPException is wrapped here; other exceptions leave the method
                    // unchanged.
                    throw new TransferException(e, null);
                }
            }
        }
    }

    internal class BulkLoadFileRedshift : BulkLoadDataContainerDelimitedFile
    {
        public BulkLoadFileRedshift(TableWriterContext context):base(context)
        {
        }

        protected override void SetDelimitedWriterOptions(DelimitedLayout layout)
        {
            // Base options are applied first, so the assignments below override them.
            base.SetDelimitedWriterOptions(layout);
            DelimitedWriterOptions o = layout.WriterOptions;
            o.RecordDelimiter = "\n";
            o.FirstRowContainsHeaders = true;
            o.FieldDelimiter = "|";
            o.QuoteChar = '"';
           

            foreach (DbLayoutField field in Layout.DbFields)
            {
                // The cast and name lookup assume each database field has a matching delimited
                // field. The type-name checks below are exact, case-sensitive string matches, so
                // other spellings keep whatever format the field already had.
                DelimitedLayoutField blf = (DelimitedLayoutField)layout.Fields[field.Name, true];
                
                // Set time format specific to the type of timestamps redshift supports
                if (field.DbDataTypeName == "TIMESTAMP WITH TIME ZONE")
                    blf.Format = "MM/dd/yyyy hh:mm:ss.fff tt zzz";

                else if (field.DbDataTypeName == "TIMESTAMP WITHOUT TIME ZONE")
                    blf.Format = "MM/dd/yyyy hh:mm:ss.fff tt";

                //if it is simple 'timestamp' datatype
                else if (field.DbDataTypeName == "timestamp")
                    blf.Format = "yyyy-MM-dd HH:mm:ss.fff";

            }

        }

        /// <summary>
        /// These are month-first, dot-separated dates with 24-hour HH times. They differ from the
        /// per-field timestamp formats set above, which use slashes or dashes and milliseconds.
        /// </summary>
        protected override DefaultFormats GetDefaultFormats()
        {
            return new DefaultFormats
            {
                DateFormat = "MM.dd.yyyy",
                DateTimeFormat = "MM.dd.yyyy HH:mm:ss",
                SmallDateTimeFormat = "MM.dd.yyyy HH:mm:ss",
                TimeFormat = "HH:mm:ss",
                TimeStampFormat = "MM.dd.yyyy HH:mm:ss"
            };
        }
    }


}
