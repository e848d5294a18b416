/*
 * Deletes destination rows by comparing them with a key-only temp table named DELSYNC. The
 * constructor flag chooses whether rows that are present in the temp table or rows that are absent
 * from it are deleted.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

internal class DbWriterCommandDeleteWithTempTable : DbWriterCommandWithTempTable
{
    public DbWriterCommandDeleteWithTempTable(CommandSetBase commandSet, bool deleteInTempTable) : base(commandSet)
    {
        DeleteInTempTable = deleteInTempTable;
        _TempTableName = "DELSYNC";
        _KeysOnly = true;
    }

    private bool DeleteInTempTable { get; }

    protected override string[] GetSql()
    {
        return new[] {
        DeleteInTempTable ? TempTable.BuildDeleteStatementForExistsInTempTable() : TempTable.BuildDeleteStatementForNotExistsInTempTable()
        };
    }
}
