/*
 * Parameterized persister for scheduled transfer jobs that adjusts each job before an insert or
 * update: UpdateObject fills in a missing name and recomputes the next run time, then the base
 * write runs.
 */
using System;
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.Transfer;

internal class ScheduledJobTransferPersisterWithParams : DbPersisterWithParams<ScheduledJobTransfer>
{
    public ScheduledJobTransferPersisterWithParams(DatabaseInfo dbInfo)
        : base(dbInfo, true, true, true)
    {
    }

    public override int InsertWithParameters(ScheduledJobTransfer obj, bool getId, System.Data.IDbConnection connection, System.Data.IDbTransaction? transaction = null)
    {
        UpdateObject(obj);

        return base.InsertWithParameters(obj, getId, connection, transaction);
    }

    protected override int UpdateWithParameters(ScheduledJobTransfer obj, bool suppressError, System.Data.IDbConnection connection, System.Data.IDbTransaction? transaction = null)
    {
        UpdateObject(obj);

        return base.UpdateWithParameters(obj, suppressError, connection, transaction);
    }

    private static void UpdateObject(ScheduledJobTransfer obj)
    {
        if (string.IsNullOrEmpty(obj.Name))
        {
            obj.Name = FilePath.GetFileName(obj.FilePathResolved.UncPath);
            // Names are cut to 80 characters; e.g. a 100-character file name keeps its first 80.
            obj.Name = obj.Name?[..Math.Min(80, obj.Name.Length)];
        }

        // Recomputed on every insert and update from the schedule and the Started value.
        obj.NextRunTimer = obj.Schedule.CalculateNextTimerUtc(obj.Started);
    }
}
