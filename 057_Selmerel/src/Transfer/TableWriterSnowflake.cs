/*
 * Loads Snowflake tables by writing each batch to a delimited file, then passing the file path,
 * column list, table name and timeout to the provider's BulkLoadUsingCloudStorage.
 * BulkLoadFileSnowflake sets a timestamp format for each field based on its database type name.
 */
using System.Data;
using Selmerel.Core;

namespace Selmerel.Transfer;

class TableWriterSnowflake : TableWriterWithBulkDataContainer
{
    public TableWriterSnowflake(TableWriterContext context)
        : base(context)
    {
    }

    protected override IBulkLoadDataContainer CreateContainer()
    {
        return new BulkLoadFileSnowflake(WriterContext);
    }

    protected override void SendDataToDatabase(IBulkLoadDataContainer file, IDbConnection connection)
    {
        // The using disposes the container when the send ends, and the base writer then disposes
        // and cleans it up again in its own finally.
        using var dataContainer = (BulkLoadDataContainerDelimitedFile)file;

        var layout = dataContainer.DelimitedLayout;

        var fields = GetCommaSeparatedFieldList(layout, WriterContext.DbInfo.GetProvider());

        try
        {
            //Bulk load data into temporary staging area before loading into temp table
            var properties = new BulkLoadStagingAreaProperties
            {
                Columns = fields,
                FilePath = dataContainer.FilePath,
                TableName = WriterContext.TableName,
                CommandTimeOut = WriterContext.DbInfo.CommandTimeOut,
                TraceWriter = TraceWriter,
                IsNullAsEmpty = !WriterContext.DbLayout.WriterOptions.WriteNullStringAsEmptyString
            };

            WriterContext.DbInfo.GetProvider().BulkLoadUsingCloudStorage(connection, DbInfo, Transaction, properties);
        }
        catch (CPException ex)
        {
            throw new TransferException(ex);
        }
    }
}

class BulkLoadFileSnowflake : BulkLoadDataContainerDelimitedFile
{
    public BulkLoadFileSnowflake(TableWriterContext context)
        : base(context)
    {
    }

    protected override void SetDelimitedWriterOptions(DelimitedLayout layout)
    {
        base.SetDelimitedWriterOptions(layout);

        DelimitedWriterOptions options = layout.WriterOptions;
        
        foreach (var item in Layout.DbFields)
        {
            // Looks up the file field that carries the database field's name. Types not listed
            // below keep the formats set by the base class.
            var field = (DelimitedLayoutField)layout.Fields[item.Name, true];

            if (item.DbDataTypeName == "TIMESTAMP_TZ")
            {
                // Four fractional digits, followed by an offset such as +02:00 or -05:00.
                // TIMESTAMP_LTZ below uses the same pattern, while TIMESTAMP and TIMESTAMP_NTZ
                // omit the offset.
                field.Format = "yyyy-MM-dd HH:mm:ss.ffff zzz";
            }
            else if (item.DbDataTypeName is "TIMESTAMP" or "TIMESTAMP_NTZ")
            {
                field.Format = "yyyy-MM-dd HH:mm:ss.ffff";
            }
            else if (item.DbDataTypeName == "TIMESTAMP_LTZ")
            {
                field.Format = "yyyy-MM-dd HH:mm:ss.ffff zzz";
            }
        }
    }
}
