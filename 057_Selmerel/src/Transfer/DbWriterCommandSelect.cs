/*
 * Checks whether a record already exists in the destination table. OnInitialize builds one
 * parameterized existence query from the key fields and fills ParamToObjectMap. Exists then copies
 * the mapped record fields into the query's parameters, runs it and treats any non-null scalar
 * result as a match.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

/// <summary>
/// Represent a class that writes records by executing a SELECT command for
/// each record
/// </summary>
internal class DbWriterCommandSelect : DbCommandBase
{
    /// <summary>
    /// Filled by BuildExistsSelect; each entry links a command parameter index to a record field
    /// index.
    /// </summary>
    private readonly List<ParameterToObjectMap> ParamToObjectMap = new();

    /// <summary>
    /// -1 means the count has not been computed yet.
    /// </summary>
    private int _FieldsUsedInConditionsCount = -1;
    private SyncEltHelperBase Helper;
    private TableWriterContext WriterContext;

    public DbWriterCommandSelect(CommandSetBase commandSet) : base(commandSet)
    {
    }

    public DbStatementSelect SelectStatement { get; set; }

    public IDbCommand ExistsCommand { get; private set; }

    public bool[] DbFieldsUsedInConditions => SelectStatement.DbFieldsUsedInConditions;

    /// <summary>
    /// Example: for conditions [true, false, true] the count is 2. The count is computed on first
    /// access and cached, which requires SelectStatement to be set by then.
    /// </summary>
    public int FieldsUsedInConditionsCount
    {
        get
        {
            if (_FieldsUsedInConditionsCount == -1)
            {
                var count = 0;
                foreach (var t in DbFieldsUsedInConditions)
                {
                    if (t)
                        count++;
                }

                _FieldsUsedInConditionsCount = count;
            }

            return _FieldsUsedInConditionsCount;
        }
    }

    protected override void OnInitialize()
    {
        base.OnInitialize();
        Helper = new SyncEltHelper(CommandSet.Layout, DbInfo, WriterOptions.TableInfo, null, WriterOptions.KeyFields.ToArray());
        WriterContext = new TableWriterContext(CommandSet.Layout, DbInfo, DatabaseAction.Unknown, WriterOptions.KeyFields.ToArray())
        {
            DbWriter = CommandSet.Writer,
            WriteType = TableWriteType.Single
        };
        ExistsCommand = Provider.CreateCommand();
        Helper.BuildExistsSelect(WriterContext, ExistsCommand, ParamToObjectMap);
    }

    protected override void OnClose()
    {
        base.OnClose();
        // The null-conditional call covers a close that happens before OnInitialize has created
        // the command.
        ExistsCommand?.Dispose();
    }

    /// <summary>
    /// Verify if a record already exists in a database
    /// </summary>
    /// <param name="record">The record to check</param>
    /// <returns>True is existing, false otherwise</returns>
    /// <exception cref="WriterException"></exception>
    public virtual bool Exists(RecordObject record)
    {
        var connection = AcquireConnection();
        try
        {
            SetParameters(record);
            ExistsCommand.Connection = connection;
            // The transaction is assigned only when the command set has one.
            if (CommandSet.Transaction != null)
                ExistsCommand.Transaction = CommandSet.Transaction;
            var exists = Provider.ExecuteScalar(ExistsCommand);
            return exists != null;
        }
        catch (WriterRecordException)
        {
            // A WriterRecordException is treated as "not found" rather than as an error.
            return false;
        }
        catch (DbException ex)
        {
            var message = string.Format(Localization.Localizable.Messages.ErrorCheckingForExistingRecord_P0.Text, ex.Message);
            // Database errors are wrapped in a WriterException with a localized message.
            throw new WriterException(message, ex);
        }
        finally
        {
            ReleaseConnection(connection);
        }
    }

    private void SetParameters(RecordObject record)
    {
        foreach (var p in ParamToObjectMap)
        {
            // A null field value is sent as DBNull.Value.
            WriterContext.DbInfo.GetProvider().SetParameterValue(ExistsCommand, p.ParamIndex,
                record[p.FieldIndex] ?? DBNull.Value, DataType.Unknown);
        }
    }
}
