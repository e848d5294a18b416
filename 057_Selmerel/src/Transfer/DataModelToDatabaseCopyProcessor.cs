using System.Collections.Generic;
using Selmerel.Transfer.Workflow;
using Selmerel.Core;

namespace Selmerel.Transfer;

/// <summary>
/// Copies the entities of a data model into database tables. A missing target table is created
/// from the entity layout, skipped, or turns upsert into insert, depending on the create-table
/// option.
/// </summary>
internal class DataModelToDatabaseCopyProcessor : DatabaseCopyProcessorBase
{
    public DataModelToDatabaseCopyProcessor(WorkflowRuntimeContext context, WorkflowItemDataDatabaseCopy task)
        : base(context, task)
    {
    }

    public DataModelToDatabaseCopyProcessor(WorkflowRuntimeContext context, WorkflowItemDataRunBackgroundTask task)
        : base(context, task)
    {
    }

    /// <summary>
    /// The chosen entities (or all of them) in the model's insert order, so parents load before
    /// the children that reference them.
    /// </summary>
    protected override IEnumerable<string> Items => CopyContext.GetEntitiesByOrder(CopyContext.GetEntities());

    /// <summary>
    /// Also changes shared options: an entity whose table switched upsert to insert gets upsert
    /// back when the next item is checked, before that item's own check runs.
    /// </summary>
    protected override bool SkipThisItem(object value)
    {
        if (value is not string entityName)
        {
            return false;
        }

        // With Always, the table is created anyway, so existence never causes a skip.
        if (CopyContext.DatabaseCopyTargetOptions.CreateTableAction == TableCreateAction.Always)
        {
            return false;
        }

        if (CopyContext.DatabaseCopyTargetOptions.UpsertChangedToInsert)
        {
            CopyContext.DatabaseCopyTargetOptions.Upsert = true;
            CopyContext.DatabaseCopyTargetOptions.UpsertChangedToInsert = false;
        }

        var tableInfo = GetSourceTableInfo(entityName);

        var skip = false;

        var exists = TargetDbInfo.GetProvider().DoesTableExist(TargetDbInfo,
            new TableInfo(tableInfo.Name, GetTargetSchema(tableInfo.Schema)));

        if (!exists)
        {
            if (CopyContext.DatabaseCopyTargetOptions.CreateTableAction == TableCreateAction.Never)
            {
                Context.TraceWriter?.Write(new TraceItem(TraceEvent.ItemSkipped, $"Skipping entity {entityName} because table {tableInfo.Name} does not exist in the target database")
                {
                    Severity = TraceSeverity.Error
                });

                skip = true;
            }
            else if (CopyContext.DatabaseCopyTargetOptions.Upsert)
            {
                Context.TraceWriter?.Write(new TraceItem(TraceEvent.TransferWarning, $"Changing action for table {tableInfo.Name} to insert because it does not exist in the target database")
                {
                    Severity = TraceSeverity.Error
                });

                // Upsert needs an existing table to match against, so a table that will be created
                // gets a plain insert, and the flag lets the next item undo this.
                CopyContext.DatabaseCopyTargetOptions.Upsert = false;
                CopyContext.DatabaseCopyTargetOptions.UpsertChangedToInsert = true;
            }
        }
        else if (CopyContext.DatabaseCopyTargetOptions.Upsert)
        {
            var (targetLayout, _) = GetTargetLayoutAndTableInfo(entityName);

            skip = ShouldUpsertSkip(entityName, targetLayout);
        }

        return skip;
    }

    /// <summary>
    /// A table to be created takes the entity's layout; an existing table keeps its own layout.
    /// </summary>
    protected override (DbLayout, TableInfo) GetTargetLayoutAndTableInfo(string itemName)
    {
        var sourceTableInfo = GetSourceTableInfo(itemName);

        if (ShouldCreateTable(sourceTableInfo))
        {
            return BuildTargetLayoutUsingSourceEntity(itemName);
        }

        return GetLayoutForExistingTargetTable(new TableInfo(sourceTableInfo.Name, sourceTableInfo.Schema));
    }
}
