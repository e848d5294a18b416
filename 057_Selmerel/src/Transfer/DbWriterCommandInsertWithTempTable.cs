namespace Selmerel.Transfer;

/// <summary>
/// Represents a class that performs Insert based on a comparison between
/// the destination table and a temporary table
/// </summary>  
internal class DbWriterCommandInsertWithTempTable : DbWriterCommandWithTempTable
{
    public DbWriterCommandInsertWithTempTable(CommandSetBase commandSet) : base(commandSet)
    {
        _TempTableName = "INSYNC";
        _KeysOnly = false;
        DoRaiseWriteCompleted = true;
    }

    protected override void RecordAdded(RecordObject record)
    {
        // The lock keeps the base bookkeeping and the action stamp together when several threads
        // call this.
        lock (_Locker)
        {
            base.RecordAdded(record);
            record.DatabaseAction = DatabaseAction.Inserted;
        }
    }

    protected override string[] GetSql()
    {
        // Generates the sync insert from the INSYNC temp table, which holds full rows since
        // _KeysOnly is false.
        return GetSql(false, true);
    }
}
