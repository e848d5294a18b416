/*
 * Runs a SQL file once per record by creating, initializing and starting a fresh
 * RunSqlFileProcessor, which is disposed afterwards, then writes Success onto the record, plus
 * ErrorMessage on failure.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

internal class RunSqlSingleProcessor : SingleProcessorBase
{
    private readonly IFlowItemDataRunSqlFile ItemData;

    public RunSqlSingleProcessor(DataflowRuntimeContext context, IFlowItemDataRunSqlFile itemData) : base(itemData.Name)
    {
        ItemData = itemData;
        Context  = context;
    }

    public override object Process(RecordObject mapped)
    {
        using (var processor = new Workflow.RunSqlFileProcessor(Context, ItemData))
        {
            try
            {
                processor.Initialize();
                processor.StartTask(mapped);
                mapped.SetValue("Success", true);
            }
            catch (Exception e)
            {
                // Exceptions are not rethrown; the record carries the failure and is still
                // returned.
                mapped.SetValue("Success",      false);
                mapped.SetValue("ErrorMessage", e.Message);
            }

            return mapped;
        }
    }
}
