/*
 * Creates the destination table. It builds a table definition from the layout and the writer's
 * table information, asks the provider for a create script, traces the script and runs each
 * non-empty statement in turn. A provider failure on any statement is reported through
 * ThrowException with a localized message that names the full table.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using System.Text;

namespace Selmerel.Transfer;

/// <summary>
/// Represents a class to create a database table
/// </summary>
internal class DbWriterCommandCreate : DbWriterCommandBase
{
    /// <summary>
    /// Set in Execute before AddTrace runs, because AddTrace reads the statements from this field.
    /// </summary>
    private string[] _CreateScript;

    public DbWriterCommandCreate(CommandSetBase commandSet) : base(commandSet)
    {
    }

    public override void Execute(RecordObject record)
    {
        var connection = AcquireConnection();
        try
        {
            var provider = WriterOptions.DbInfo.GetProvider();
            var table = CreateTable();

            // The columnar table type is copied only for providers that support table types.
            if (provider.SupportsTableTypes)
                table.ColumnarTableType = WriterOptions.DbInfo.TableInfo.ColumnarTableType;

            _CreateScript = provider.GetCreateTableScript(table, false, true);

            AddTrace();

            // Physically create the table in the database

            foreach (var statement in _CreateScript.Where(statement => !string.IsNullOrEmpty(statement)))
            {
                try
                {
                    // For MS Access the statement runs on the connection acquired above; for all
                    // other providers it is passed the connection settings in DbInfo instead.
                    if (provider.ProviderType == DataProviderType.MSAccess)
                        provider.ExecuteNonQuery(statement, connection);
                    else
                        provider.ExecuteNonQuery(statement, WriterOptions.DbInfo);
                }
                catch (DbProviderException ex)
                {
                    ThrowException(
                        new TransferException(
                            string.Format(Localization.Localizable.Messages.ErrorCreatingTableP0.Text, WriterOptions.DbInfo.FullTableName) + ex.Message, ex,
                            CommandSet.WriteStrategy.Writer.Name));
                }
            }
        }
        finally
        {
            ReleaseConnection(connection);
        }
    }

    /// <summary>
    /// Returns early when this trace event is disabled. Otherwise it joins every script statement,
    /// including empty ones, with newline characters.
    /// </summary>
    private void AddTrace()
    {
        if (!TraceWriter.ShouldWrite(TraceEvent.WriteCommandTable))
            return;

        var sbCreateCommand = new StringBuilder();
        foreach (var s in _CreateScript)
        {
            sbCreateCommand.Append(s);
            sbCreateCommand.Append("\n");
        }

        var tableInfo = new TableInfo(WriterOptions.DbInfo.TableName, WriterOptions.DbInfo.TableSchema, WriterOptions.DbInfo.Database);

        TraceWriter.WriteActionTraceSql(TraceEvent.WriteCommandTable, Name, sbCreateCommand.ToString(), string.Format(Localization.Localizable.Messages.CreatingTableP0.Text, tableInfo.FullName));
    }

    /// <summary>
    /// Creates the database table as defined by the Layout
    /// </summary>
    /// <returns>The table object</returns>
    public Table CreateTable()
    {
        // The table name, schema and database from DbInfo give the table its full identity before
        // the layout builds the columns.
        var tableInfo = new TableInfo(WriterOptions.DbInfo.TableName, WriterOptions.DbInfo.TableSchema, WriterOptions.DbInfo.Database);
        return Layout.CreateTable(tableInfo);
    }
}
