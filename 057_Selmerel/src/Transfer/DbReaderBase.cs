/*
 * Base class for readers that pull records from an ADO.NET data reader. Open gets the provider
 * from DbInfo, opens a connection if none was supplied, runs RunBeforeCommands and executes the
 * subclass's GetSql text. ReadNextRecord then turns each row into a record, mapping select columns
 * onto layout fields and converting the values. Close and Dispose release the reader and the
 * command, and release the connection only when this reader opened it. OnTerminate cancels the
 * running command, so a read that fails after cancellation ends quietly instead of raising an
 * error.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Threading;
using Selmerel.Core;
using Selmerel.Localization;
using AG = Selmerel.Core;

namespace Selmerel.Transfer;

internal abstract class DbReaderBase : BaseReader
{
    protected IDataReader _Reader;
    private readonly object _Locker = new();
    private BlobKeeper _BlobKeeper;
    private IDbCommand _Command;
    private bool _CommandCanceled;
    /// <summary>
    /// True only after CreateAndOpenConnection opens the connection; a connection passed to the
    /// constructor is not closed or disposed here.
    /// </summary>
    protected bool _OwnsConnection;
    /// <summary>
    /// Set by Open or SetProvider. ExecuteReader and FillAndConvertRecord both use it, so one of
    /// those must run first.
    /// </summary>
    private IDbProvider Provider;

    // this method is used to get the SQL statement that is executed by the reader
    // any subclasses should implement this method
    public abstract string GetSql();

    // the Connection property provides access to the underlying ADO.NET connection
    public IDbConnection Connection { get; private set; }

    protected DbReaderBase(BaseLayout recordLayout, IDbConnection connection)
    {
        // The connection comes from outside, so _OwnsConnection stays false.
        Connection = connection;
        Init(recordLayout);
    }

    protected DbReaderBase(BaseLayout recordLayout, IFlowRuntimeContext context)
        : base(recordLayout, context)
    {
        Init(recordLayout);
    }

    public DatabaseInfo DbInfo { get; set; }

    internal object LastRunIncrementalReadFieldValue { get; set; }

    public BlobKeeper BlobKeeper
    {
        get => _BlobKeeper;
        set
        {
            _BlobKeeper = value;

            if (_BlobKeeper != null)
            {
                // Forwards the keeper's unhandled errors through this reader's
                // RaiseUnhandledException.
                _BlobKeeper.UnhandledException += _BlobKeeper_UnhandledException;
            }
        }
    }

    private void _BlobKeeper_UnhandledException(object sender, UnhandledErrorEventArgs e)
    {
        RaiseUnhandledException(e.ErrorInfo);
    }

    private void Init(BaseLayout recordLayout)
    {
        _Options = recordLayout.ReaderOptions;
        Layout = recordLayout;
        // DbInfo stays null when the options are not DbReaderOptions; CreateAndOpenConnection
        // reports that case.
        DbInfo = (Options as DbReaderOptions)?.DbInfo;
    }

    protected override RecordObject ReadNextRecord()
    {    // protect _Reader from the reader thread and the main thread
        lock (_Locker)
        {
            var reader = _Reader;

            return ReadRecord(reader);
        }
    }

    internal RecordObject ReadRecord(IDataReader reader)
    {
        // Termination is checked both before and after Read, so a read that finishes during
        // termination still returns null.
        if (_Terminating)
        { 
            return null; 
        }

        try
        {
            if (reader == null || reader.IsClosed || !reader.Read() || _Terminating)
            { 
                return null; 
            }

            RecordObject record = Read(reader);
            // The first record after ExecuteReader gets index 1, because ExecuteReader resets the
            // counter to zero.
            record.RecordIndex = Interlocked.Increment(ref _CurrentRecordNumber);

            TraceWriter.WriteRecordTrace(TraceEvent.RecordRead, Name, record);

            return record;
        }
        catch (DbException ex)
        {	// caused by database command cancellation or connection closure
            // Once OnTerminate has cancelled the command, errors from the cancelled read count as
            // the end of data. Any other DbException goes to ThrowException.
            if (_CommandCanceled)
            { 
                return null; 
            }

            ThrowException(new ReaderException(ex.Message, ex));
            return null;
        }
    }

    protected virtual bool IsTableReader => false;

    private RecordObject Read(IDataReader reader)
    {
        // A flat reader over tree-shaped meta already holds the current record, which is wrapped
        // directly. Table readers always build a flat Record.
        if (!IsTableReader && reader is IRecordReader flatReader && flatReader.Meta.IsTree())
        { return new RecordObject(flatReader.CurrentRecord); }

        RecordObject record = new Record(Layout);

        FillAndConvertRecord(reader, record);

        return record;
    }

    protected virtual void FillAndConvertRecord(IDataReader reader, RecordObject record)
    {
        // helps in debugging
        var dbLayout = (DbLayout)Layout;
        var values = new object[reader.FieldCount];

        for (int i = 0; i < values.Length; i++)
        {
            // The map sends select column i to a layout field index. A map shorter than the column
            // count stops the loop, and -1 or an out-of-range index skips the column. Example: map
            // [2, -1, 0] with four columns puts column 0 into field 2, skips column 1, puts column
            // 2 into field 0 and stops before column 3. Without a map, column i goes to field i.
            if (dbLayout.SelectFieldToLayoutFieldMap != null && dbLayout.SelectFieldToLayoutFieldMap.Length <= i)
                break;
            
            int fieldIndex = dbLayout.SelectFieldToLayoutFieldMap?[i] ?? i;
            
            if (fieldIndex == -1 || fieldIndex >= dbLayout.Fields.Count)
                continue;
            
            // we need base layout filed to get the data type and not the layout field
            // because db layouts always have the date type as Variant
            // which always causes an exception when trying to deserialize a DateTimeOffset
            DbLayoutFieldBase idx = (DbLayoutFieldBase)dbLayout.Fields[fieldIndex];
            
            // pass the layout type for conversion
            object value = Provider.GetValueFromReader(reader, i, idx.DataType);
            values[i] = value is DBNull ? null : value;
            
            SetFieldInFlatRecord(i, record, dbLayout, value);
        }

        // Conversion runs once, after every mapped column has been set.
        ConvertRecord(record);
    }

    private void SetFieldInFlatRecord(int i, RecordObject record, DbLayout dbLayout, object value)
    {
        int fieldIndex = dbLayout.SelectFieldToLayoutFieldMap?[i] ?? i;

        DbLayoutFieldBase idx = (DbLayoutFieldBase)dbLayout.Fields[fieldIndex];
    
        // Trailing spaces are trimmed only for string fields, and only when the options ask for
        // TrimStrings.
        if (idx.DataType == DataType.String && value is string strValue && Options is DbReaderOptions { TrimStrings: true })
        {
            value = strValue.TrimEnd();  // trim trailing white spaces
        }
        
        // Values are stored by layout field index, not by column position.
        record[fieldIndex] = value;
    }

    public virtual SqlQuery GetSqlDom()
    {
        var dbLayout = (DbLayout)Layout;
        var builder = new DbSourceSqlBuilder(dbLayout);
        return builder.BuildDom();
    }

    public virtual string GetCountSql() { return string.Empty; }

    protected virtual void RunBeforeCommands(IDbConnection connection) { }

    protected virtual void RunAfterCommands(IDbConnection connection) { }

    public void SetProvider() { Provider = DbInfo.GetProvider(); }

    public override void Open()
    {
        Provider = DbInfo.GetProvider();
        // The reader is flagged open before connecting, so it stays flagged open even if a step
        // below fails.
        _IsOpen = true;

        if (Connection == null)
        { CreateAndOpenConnection(); }

        // execute any custom commands if any
        try
        {
            RunBeforeCommands(Connection);
            // execute the query, using the associated command object
            ExecuteReader();
        }
        catch (Exception ex)
        {
            // Errors from the before-commands or from execution are reported through
            // RaiseUnhandledException with a localized message instead of being thrown.
            string msg = string.Format(Localizable.Messages.ErrorOpeningDatabaseReader_P0.Text, ex.Message);
            // log error
            var errorInfo = new ErrorInfo(ex)
            {
                Message = msg
            };
            RaiseUnhandledException(errorInfo);
        }
    }

    protected virtual void ExecuteReader()
    {
        string sql = GetSql();
        this.TraceWriter.WriteJobTraceSql(TraceEvent.ReaderHandleInit,
            string.Format(Localizable.Strings.ExecutingQueryForSourceP0, Name), sql);
        
        // _Command keeps the command for later cancel and dispose. A null command leaves _Reader
        // and the record count untouched.
        IDbCommand command = _Command = CreateCommand(sql);
        if (command != null)
        {
            command.CommandTimeout = DbInfo.CommandTimeOut;
            _Reader = Provider.ExecuteReader(command);

            LogQueryUri();

            // Restarting the count makes RecordIndex begin at 1 for this result set.
            CurrentRecordNumber = 0;
        }
    }

    protected void LogQueryUri()
    {
        if (_Reader is IHasQueryUri hasUri && !string.IsNullOrWhiteSpace(hasUri.QueryUri))
        {
            // Percent escapes in the query URI are decoded before it is traced.
            this.TraceWriter.WriteTraceWithUri(TraceEvent.ReaderHandleInit, "Query Uri", Uri.UnescapeDataString(hasUri.QueryUri));
        }
    }

    protected virtual IDbCommand CreateCommand(string sql)
    {
        return Provider.CreateCommand(sql, Connection, (IDbTransaction)null);
    }

    protected void CreateAndOpenConnection()
    {
        var dbInfo = DbInfo;
        
        try
        {
            // Without connection info a transfer error is raised; the return below it runs only if
            // that call returns.
            if (dbInfo is null)
            { 
                ThrowTransferException(Localizable.Messages.CannotOpenConnection_NoConnectionInfoProvided.Text); 
                return;
            }

            // Marks this reader as the connection's owner, so OnClose and Dispose will close and
            // dispose the connection.
            _OwnsConnection = true;

            Connection = CreateAndOpenConnection(dbInfo);

            TraceWriter.WriteActionTrace(TraceEvent.DbConnectionOpened, Name, dbInfo.GetDetail());
        }
        catch (DbProviderException ex)
        {
            // Provider failures are traced and raised as transfer errors; any other exception
            // passes through unchanged.
            TraceWriter.WriteActionTrace(TraceEvent.DbConnectionOpenFailed, Name, dbInfo?.GetDetail());
            ThrowTransferException(ex.Message, ex);
        }
    }

    protected virtual IDbConnection CreateAndOpenConnection(DatabaseInfo dbInfo)
    {
        return dbInfo.CreateAndOpenConnection(Context.ProcessId);
    }

    protected override void OnClose()
    {
        try
        {
			var connection = Connection;
            // With no connection there is nothing to release; the finally still runs base.OnClose.
            if (connection is null) return;

            _IsOpen = false;

            var reader = _Reader;

            // Release order: the reader is closed, then the command is disposed, then
            // RunAfterCommands runs on the still-open connection, and finally an owned connection
            // is closed.
            if (reader != null && !reader.IsClosed)
            {
				CallWithExceptionSuppress(reader.Close);
            }

            var command = _Command;
            if (command != null)
				CallWithExceptionSuppress(command.Dispose);

            try
            {
                RunAfterCommands(connection);
            }
            finally
            {
                // An owned connection is closed even if the after-commands throw.
                if (_OwnsConnection)
                {
                    CallWithExceptionSuppress(connection.Close);
                    CallWithExceptionSuppress(connection.Dispose);

                    TraceWriter.WriteJobTrace(TraceEvent.ReaderHandleInit, $"{Name}: {nameof(DbReaderBase)} Connection closed");
                }
            }

            TraceWriter.WriteActionTrace(TraceEvent.ReaderProcessClose, Name);
            TraceWriter.WriteActionTrace(TraceEvent.DbConnectionClosed, Name);
        }
        catch (Exception)
        {
            // Exceptions can be raised if termination occurs before Open is called
            return;
        }
        finally
        {
            base.OnClose();
        }
    }

    protected override void Dispose(bool disposing)
    {
        try
        {
            // The finalizer path releases nothing here.
            if (!disposing)
                return;

            var command = _Command;
            var reader = _Reader;

            if (reader != null)
                CallWithExceptionSuppress(reader.Dispose);
            
            if (command != null)
                CallWithExceptionSuppress(command.Dispose);

            var connection = Connection;
            // Only a connection this reader opened is disposed.
            if (connection != null && _OwnsConnection)
                CallWithExceptionSuppress(Connection.Dispose);
        }
        finally
        {
            base.Dispose(disposing);
        }
    }

    protected override void OnTerminate()
    {
        // cancel running query and close reader
        var reader = _Reader;
        if (reader != null)
        {
            CallWithExceptionSuppress(_Command.Cancel);
            CallWithExceptionSuppress(reader.Dispose);
        }

        // the command needs to be cancelled only once
        var command = _Command;
        // The flag keeps repeated terminate calls from cancelling the command again. It also makes
        // ReadRecord treat later DbExceptions as the end of data.
        if (command != null && !_CommandCanceled)
        {
            CallWithExceptionSuppress(() => command.Cancel());
        }
        _CommandCanceled = true;
        // With _Command cleared, OnClose and Dispose have no command left to dispose.
        _Command = null;

        // terminate
        CallWithExceptionSuppress(base.OnTerminate);

        var connection = Connection;
        if(connection != null)
        {
            // The connection is closed here whether or not this reader owns it.
            CallWithExceptionSuppress(connection.Close);
        }
    }
}
