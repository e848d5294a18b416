using Selmerel.Core;

namespace Selmerel.Transfer;

/// <summary>
/// Represents a class that loads data into the database using a DataReader
/// and the TableWriter class
/// </summary>
internal class DbWriterCommandBulkLoadWithTableWriterDataReader : DbWriterCommandBulkLoadWithTableWriter
{
    public DbWriterCommandBulkLoadWithTableWriterDataReader(CommandSetBase commandSet) : base(commandSet)
    {
    }

    protected override ITableWriterWithBulkDataContainer CreateTableWriter(TableWriterContext context)
    {
        // Always uses the SqlBulkCopy reader-based writer, whatever the provider.
        return new TableWriterWithSqlBulkCopyDataReader(context);
    }
}
