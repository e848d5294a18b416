/*
 * Connects the Teradata provider to the driver framework. It gives the Teradata type list and
 * TdFactory to the base, builds Teradata connection-string builders and providers, and runs
 * array-bound commands and bulk inserts. Both execute methods return a status array sized by the
 * caller's count but left at default values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Packaging;
using Teradata.Client.Provider;

namespace Selmerel.Database;

[DbProvider("Teradata", DataProviderType.Teradata, "Teradata")]
public class TeradataDbProviderDriver : DbProviderDriverBase
{
    public TeradataDbProviderDriver() : base(new TeradataDataTypes(), TdFactory.Instance)
    {
    }

    protected override IConnectionStringBuilder CreateConnectionStringBuilderEx()
    {
        return new TeradataConnectionStringBuilder();
    }
    protected override IDbProvider CreateProviderImp()
    {
        return new TeradataDbProvider(this);
    }

    /// <summary>
    /// Casts to TdCommand, so any other command type raises InvalidCastException, then runs the
    /// command once through Provider.ExecuteNonQuery. rowCount only sizes the returned array of
    /// default-valued entries.
    /// </summary>
    public override RowStatus[] ExecuteArrayBindCommand(IDbCommand command, int rowCount)
    {
        var tdCommand = (TdCommand)command;
        var rowStatus = new RowStatus[rowCount];

        Provider.ExecuteNonQuery(tdCommand);

        return rowStatus;
    }

    public override RowStatus[] ExecuteBulkInsertEx(IEnumerator<object[]> records, BulkInsertOptions options, IDbConnection connection)
    {
        // The connection must be a TeradataBulkCopyWrapper. The using declaration disposes it when
        // the method exits, whether after success or after the rethrow.
        using var teradataBulkCopyWrapper = (TeradataBulkCopyWrapper)connection;

        var rowStatus = new RowStatus[options.itemCount];

        try
        {
            teradataBulkCopyWrapper.BulkCopy.WriteToServer(
                teradataBulkCopyWrapper.TdBulkCopyColumns, records);
        }
        catch (Exception e)
        {
            // On any failure the existing bulk-copy session is terminated before the error is
            // rethrown as DbProviderException, with the original kept as the inner exception.
            teradataBulkCopyWrapper.BulkCopy.TerminateExistingSession(
                teradataBulkCopyWrapper.TdBulkCopyColumns, false);

            throw new DbProviderException(e.Message, e);
        }

        return rowStatus;
    }
}
