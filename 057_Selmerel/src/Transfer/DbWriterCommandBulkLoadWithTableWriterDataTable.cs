using Selmerel.Core;

namespace Selmerel.Transfer;

/// <summary>
/// Represents a class that loads the data into the database
/// using a DataTable and the TableWriter class
/// </summary>
internal class DbWriterCommandBulkLoadWithTableWriterDataTable : DbWriterCommandBulkLoadWithTableWriter
{
    public DbWriterCommandBulkLoadWithTableWriterDataTable(CommandSetBase commandSet) : base(commandSet)
    {
    }

    protected override ITableWriterWithBulkDataContainer CreateTableWriter(TableWriterContext context)
    {
        // Tableau targets use a dedicated bulk-copy writer; every other provider uses the
        // SqlBulkCopy DataTable writer.
        if (context.DbInfo.DataProvider == DataProviderType.Tableau)
        {
            return new TableWriterWithTableauBulkCopyDataTable(context);
        }

        return new TableWriterWithSqlBulkCopyDataTable(context);
    }
}
