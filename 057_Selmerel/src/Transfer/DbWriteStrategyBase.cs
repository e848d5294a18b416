/*
 * Shared base for database write strategies. It owns the command set, fills null values according
 * to writer options, and passes each record to the subclass's WriteRecord. The command set is
 * created only in OnInitialize, so Initialize must run before Write, Flush or
 * ExecuteDropCreateOrTruncate. Subclasses set the Needs flags in their constructors, before the
 * command set is built from this strategy. Connections come from the writer's connection manager
 * when it has one, otherwise from the Connection property.
 */
using Selmerel.Core;
using System.Xml.Serialization;
using IDbConnection = System.Data.IDbConnection;
using IDbTransaction = System.Data.IDbTransaction;

namespace Selmerel.Transfer;

internal abstract class DbWriteStrategyBase : FlowProcessor, IDbWriteStrategy, IConnectionProvider
{
    protected DbWriteStrategyBase(DbWriterBase writer, DbLayout layout, IFlowRuntimeContext context)
    {
        Writer = writer;
        Layout = layout;
        Context = context;
    }

    public DbLayout Layout { get; set; }
    protected CommandSetBase CommandSet { get; set; }

    protected DbWriterOptions Options => Writer.Options;

    public IDbConnection AcquireConnection()
    {
        // Without a connection manager, this returns the connection assigned by the caller, such
        // as the writer pool.
        if (Writer is not IWriterHasConnectionManager connectionManager) return Connection;
        return connectionManager.ConnectionManager.AcquireConnection();
    }

    public void ReleaseConnection(IDbConnection connection)
    {
        // There is nothing to release when the connection did not come from a manager.
        if (Writer is not IWriterHasConnectionManager connectionManager) return;
        connectionManager.ConnectionManager.ReleaseConnection(connection);
    }

    private void ProcessNullToEmptyOptions(RecordObject record)
    {
        if (!Options.WriteNullNumericValuesAsZeros && !Options.WriteNullStringAsEmptyString)
        {
            return;
        }

        // Values are matched to layout fields by position. Example: with both options on, a null
        // Integer becomes 0L, a null Decimal 0m, a null Real 0.0 and a null String an empty
        // string. Fields of other types stay null.
        for (int i = 0; i < Layout.Fields.Count; i++)
        {
            if (record[i] != null)
            {
                continue;
            }

            DataType dataType = Layout.Fields[i].DataType;

            if (Options.WriteNullStringAsEmptyString && dataType == DataType.String)
            {
                record[i] = string.Empty;
            }
            else if (Options.WriteNullNumericValuesAsZeros && dataType is DataType.Integer or DataType.Real or DataType.Decimal)
            {
                if (dataType == DataType.Integer)
                {
                    record[i] = Convert.ToInt64(0);
                }
                else if (dataType == DataType.Decimal)
                {
                    record[i] = Convert.ToDecimal(0);
                }
                else
                {
                    record[i] = Convert.ToDouble(0);
                }
            }
        }
    }

    protected void RaiseWriteCompleted(RecordObject record)
    {
        Writer.RaiseWriteCompleted(record);
    }

    public IDbTransaction Transaction => (Writer as IWriterHasConnectionManager)?.ConnectionManager.Transaction;
    public IDbConnection Connection { get; set; }

    protected override void OnInitialize()
    {
        // Built after the subclass constructors have already set the Needs flags.
        CommandSet = CommandSetFactory.Create(Writer, this);
        CommandSet.Context = Context;
        CommandSet.Initialize();
    }

    public DbWriterBase Writer { get; set; }

    public void Write(RecordObject record)
    {
        // Null replacement runs before every strategy's WriteRecord, so subclasses see the filled
        // values.
        ProcessNullToEmptyOptions(record);
        WriteRecord(record);
    }

    public void ExecuteDropCreateOrTruncate()
    {
        CommandSet.ExecuteDropCreateOrTruncate();
    }

    protected abstract void WriteRecord(RecordObject record);

    [XmlIgnore]
    internal bool NeedsInsert { get; set; }

    [XmlIgnore]
    internal bool NeedsUpdate { get; set; }

    [XmlIgnore]
    internal bool NeedsSelect { get; set; }

    [XmlIgnore]
    internal bool NeedsDelete { get; set; }

    /// <summary>
    /// True only for an insert-only strategy, one that needs no delete, select, update or upsert.
    /// </summary>
    [XmlIgnore]
    internal bool CanUsePassthru => !NeedsDelete && !NeedsSelect && !NeedsUpdate && !NeedsUpsert;

    [XmlIgnore]
    internal bool NeedsUpsert { get; set; }

    [XmlIgnore]
    internal bool NeedsDeleteWithTempTable { get; set; }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            Close();
        }

        base.Dispose(disposing);
    }

    protected override void OnClose()
    {
        // Null-conditional because the command set does not exist if Initialize never ran.
        CommandSet?.Close();
    }

    public virtual void Flush(IDbConnection connection)
    {
        // The connection argument is not passed on.
        CommandSet.Flush();
    }

    protected override void OnTerminate()
    {
        CommandSet?.Terminate();
    }
}
