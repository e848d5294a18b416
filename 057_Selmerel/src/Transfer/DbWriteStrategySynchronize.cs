/*
 * Applies tagged actions like its base, but without delete or select commands. When records
 * missing from the source are to be deleted, each record is also passed to the temp-table delete
 * command after it is written.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

internal class DbWriteStrategySynchronize : DbWriteStrategyApplyTaggedAction
{
    public DbWriteStrategySynchronize(DbWriterBase writer, DbLayout layout, IFlowRuntimeContext context) : base(writer, layout, context)
    {
        NeedsDelete = false;
        NeedsUpdate = true;
        NeedsSelect = false;
        NeedsDeleteWithTempTable = layout.WriterOptions.RecordNotInSourceAction == RecordNotInSourceAction.Delete;
    }

    protected override void WriteRecord(RecordObject record)
    {
        base.WriteRecord(record);

        if (Options.RecordNotInSourceAction == RecordNotInSourceAction.Delete)
            CommandSet.DeleteWithTempTable.Execute(record); 
    }
}
