/*
 * Database persister for ScheduledJobTransfer that fills derived fields on every insert and
 * update. UpdateObject runs before the base call so the stored row includes them.
 */
using System.Data;
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.Transfer.Server;

internal class ScheduledJobTransferPersisterWithParams : DbPersisterWithParams<ScheduledJobTransfer>
{
    public ScheduledJobTransferPersisterWithParams(DatabaseInfo dbInfo)
        : base(dbInfo, true, true, true) { }

    public override int InsertWithParameters(
        ScheduledJobTransfer obj,
        bool getId,
        IDbConnection connection,
        IDbTransaction transaction = null
    )
    {
        UpdateObject(obj);
        return base.InsertWithParameters(obj, getId, connection, transaction);
    }

    protected override int UpdateWithParameters(
        ScheduledJobTransfer obj,
        bool suppressError,
        IDbConnection connection,
        IDbTransaction transaction = null
    )
    {
        UpdateObject(obj);
        return base.UpdateWithParameters(obj, suppressError, connection, transaction);
    }

    /// <summary>
    /// An empty name is replaced by the file name from the resolved UNC path and cut to 80
    /// characters, so a 95-character name keeps its first 80. NextRunTimer is always recomputed
    /// from the schedule and Started.
    /// </summary>
    private static void UpdateObject(ScheduledJobTransfer obj)
    {
        if (string.IsNullOrEmpty(obj.Name))
        {
            obj.Name = FilePath.GetFileName(obj.FilePathResolved.UncPath);

            if (obj.Name?.Length > 80)
            {
                obj.Name = obj.Name.Substring(0, 80);
            }
        }
        obj.NextRunTimer = obj.Schedule.CalculateNextTimerUtc(obj.Started);
    }
}
