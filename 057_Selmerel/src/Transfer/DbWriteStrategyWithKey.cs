/*
 * Adds existence checking for strategies that match records by key, delegating to the command
 * set's select command.
 */
using System.Collections.Generic;

namespace Selmerel.Transfer;

internal abstract class DbWriteStrategyWithKey : DbWriteStrategyBase
{
    public List<string> KeyFields = [];

    public DbWriteStrategyWithKey(DbWriterBase writer, DbLayout layout, IFlowRuntimeContext context) : base(writer, layout, context)
    {
    }

    protected bool RecordExists(RecordObject record)
    {
        return CommandSet.Select.Exists(record);
    }
}
