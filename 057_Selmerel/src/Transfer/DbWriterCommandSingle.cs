/*
 * Base class for commands that write one row at a time. ParamToObjMap links command parameters to
 * record fields. ExecuteCommand fills those parameters and runs DbCommand under a lock, so
 * parameter values from two records never mix. After a successful insert it reads back an identity
 * or sequence value into the record. A failure is rethrown when the connection is no longer open
 * or the context is realtime; otherwise it is attached to the record as a message so that writing
 * continues.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

/// <summary>
/// Represents a class that performs a single row Insert, Insert/Update or Update into the
/// database
/// </summary>
internal abstract class DbWriterCommandSingle : DbWriterCommandBase
{
    private readonly object _Locker = new();
    protected readonly List<ParameterToObjectMap> ParamToObjMap = new();
    /// <summary>
    /// -1 means no key is read back; at most one of these two indexes is set.
    /// </summary>
    private int SequenceObjectFieldIndex = -1;
    private int SystemGeneratedKeyIndex = -1;
    protected SyncEltHelper Helper;
    protected TableWriterContext TableWriterContext;

    protected DbWriterCommandSingle(CommandSetBase commandSet) : base(commandSet)
    {
        DoRaiseWriteCompleted = true;
        SetSystemGeneratedKeyIndex(commandSet);
    }

    /// <summary>
    /// An identity key is preferred over a sequence, and both must be integer fields. Example: with
    /// a supporting provider and an integer SystemGeneratedKeyIndex of 0, this index becomes 0 and
    /// the sequence index stays -1.
    /// </summary>
    private void SetSystemGeneratedKeyIndex(CommandSetBase commandSet)
    {
        var layout = commandSet.Layout;
        if (Provider.SupportsSystemGeneratedKeys && layout.SystemGeneratedKeyIndex >= 0 &&
            layout.Fields[layout.SystemGeneratedKeyIndex].DataType == DataType.Integer)
        {
            SystemGeneratedKeyIndex = layout.SystemGeneratedKeyIndex;
        }
        else if (Provider.SupportsSequenceObjects && layout.SequenceObjectFieldIndex >= 0 &&
                 layout.Fields[layout.SequenceObjectFieldIndex].DataType == DataType.Integer)
        {
            SequenceObjectFieldIndex = layout.SequenceObjectFieldIndex;
        }
    }

    protected override void OnInitialize()
    {
        base.OnInitialize();
        Helper = new SyncEltHelper(CommandSet.Layout, DbInfo, TableInfo, null, WriterOptions.KeyFields.ToArray());
        TableWriterContext = new TableWriterContext(CommandSet.Layout, DbInfo, DatabaseAction, WriterOptions.KeyFields.ToArray())
        {
            DbWriter = CommandSet.Writer,
            WriteType = TableWriteType.Single
        };
    }

    private void SetParameters(RecordObject record)
    {
        foreach (var p in ParamToObjMap)
        {
            TableWriterContext.DbInfo.GetProvider().SetParameterValue(DbCommand, p.ParamIndex,
                record[p.FieldIndex] ?? DBNull.Value, DataType.Unknown);
        }
    }

    protected virtual void ExecuteWrite(RecordObject record)
    {
        ExecuteCommand(record, DbCommand);
    }

    private void ExecuteCommand(RecordObject record, IDbCommand command)
    {
        // While terminating, the record is skipped without being written.
        if (IsTerminating)
            return;
        var connection = AcquireConnection();
        try
        {
            // The parameters belong to a command shared by all callers, so filling and running
            // them must not interleave.
            lock (_Locker)
            {
                SetParameters(record);
                command.Connection = connection;
                command.Transaction = CommandSet.Transaction;
                CheckConnectionState(command.Connection);
                var provider = Provider;
                var rows = provider.ExecuteNonQuery(command);
                record.DatabaseAction = DatabaseAction;
                if (SystemGeneratedKeyIndex >= 0 || SequenceObjectFieldIndex >= 0)
                {
                    // A key is fetched only when a row was affected and generated ids are not
                    // being preserved from the source.
                    if (rows > 0 && !WriterOptions.PreserveSystemGeneratedIds)
                    {
                        SetSystemGeneratedValue(record, connection);
                    }
                }
            }
            TraceWriter.WriteRecordTrace(TraceEvent.WriteCommandValue, Layout.Name, record, null);
        }
        catch (Exception ex)
        {
            // A closed connection or a realtime context makes the error fatal for the write.
            if (connection.State != ConnectionState.Open || Context.IsRealtime)
            {
                throw new WriterException(ex.Message, ex);
            }
            var message = string.Format(Localization.Localizable.Messages.ErrorWritingDestinationRecord_P0CausedByCommandP1.Text, ex.Message, command.CommandText);
            record.Messages.Add(new LogMessageInfo(-1, null, message, Layout.Name)
            {
                ErrorInfo = new ErrorInfo(ex) { Message = ex.Message }
            });
        }
        finally
        {
            ReleaseConnection(connection);
        }
    }

    private void SetSystemGeneratedValue(RecordObject record, IDbConnection connection)
    {
        // Updates do not create keys, so read-back runs only for inserts.
        if (DatabaseAction != DatabaseAction.Inserted)
            return;
        if (Provider.SupportsSystemGeneratedKeys && SystemGeneratedKeyIndex >= 0)
        {
            var key = Provider.GetSystemGeneratedKey(connection, CommandSet.Transaction, WriterOptions.TableInfo.Name, ((DbLayoutField)Layout.Fields[SystemGeneratedKeyIndex]).ColumnName);
            record.SetValue(SystemGeneratedKeyIndex, key);
        }
        else if (Provider.SupportsSequenceObjects && SequenceObjectFieldIndex >= 0)
        {
            var key = Provider.GetSystemGeneratedKeyFromSequence(connection, CommandSet.Transaction, ((DbLayoutFieldBase)CommandSet.Layout.Fields[SequenceObjectFieldIndex]).SequenceObjectName);
            record.SetValue(SequenceObjectFieldIndex, key);
        }
    }

    public override void Execute(RecordObject record)
    {
        try
        {
            ExecuteWrite(record);
        }
        finally
        {
            // WriteCompleted is raised even when the write threw.
            if (DoRaiseWriteCompleted)
                RaiseWriteCompleted(record);
        }
    }
}
