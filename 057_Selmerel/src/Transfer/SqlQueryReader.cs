/*
 * Reads rows produced by a SQL statement stored in a SqlQueryLayout, building on DbReaderBase.
 * Open applies an optional record window taken from transformation parameters. When the query item
 * carries pushdown action info, the before and after command hooks run those actions around the
 * query on the same connection.
 */
using System.Data;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

internal class SqlQueryReader : DbReaderBase
{
    protected DataflowItemDataSourceSqlQuery Query;
    private readonly DbSourceTransformationParameters Parameters;
    protected PushdownSqlExecution PushdownExecution;

    public SqlQueryReader(DbLayout recordLayout, IFlowRuntimeContext context, DataflowItemDataWithLayout query, DbSourceTransformationParameters parameters = null) : base(recordLayout, context)
    {
        // The cast throws InvalidCastException if the item is not a SQL-query source.
        Query = (DataflowItemDataSourceSqlQuery)query;
        // Only this constructor sets Parameters. The other constructors leave it null, and Open
        // checks for that.
        Parameters = parameters ?? DbSourceTransformationParameters.Empty;
    }

    public SqlQueryReader(SqlQueryLayout recordLayout, IFlowRuntimeContext context) : base(recordLayout, context)
    {
    }

    public SqlQueryReader(SqlQueryLayout recordLayout, IDbConnection connection) : base(recordLayout, connection)
    {
    }

    public SqlQueryReader(DataflowItemDataSourceSqlQuery query, IFlowRuntimeContext context) : base(query.Layout as SqlQueryLayout, context)
    {
        Query = query;
    }

    public SqlQueryLayout Layout
    {
        get => _Layout as SqlQueryLayout;
        set => _Layout = value;
    }

    public DbReaderOptions Options
    {
        get => _Options as DbReaderOptions;
        set => _Options = value;
    }

    public override void Open()
    {
        base.Open();
        if (Parameters != null)
        {
            StartRecord = Parameters.StartRecord;
            // EndRecord is counted from the start record, e.g. StartRecord 100 with Count 50 gives
            // EndRecord 150.
            EndRecord = Parameters.Count + StartRecord;
        }
    }

    protected override void RunBeforeCommands(IDbConnection connection)
    {
        base.RunBeforeCommands(connection);
        if (Query?.PdActionInfo != null)
        {
            // Kept in a field so RunAfterCommands finishes the same instance. Without pushdown
            // info the field stays null and the after step does nothing.
            PushdownExecution = new PushdownSqlExecution(new PushdownExecutionInfo(Query.PdActionInfo), connection, null, Context);
            PushdownExecution.RunBefore();
        }
    }

    protected override void RunAfterCommands(IDbConnection connection)
    {
        base.RunAfterCommands(connection);
        PushdownExecution?.RunAfter();
    }

    public override string GetSql()
    {
        // Returns the layout's statement text as stored.
        return Layout.SqlStatement;
    }

    public override string GetCountSql()
    {
        return string.Empty;
    }
}
