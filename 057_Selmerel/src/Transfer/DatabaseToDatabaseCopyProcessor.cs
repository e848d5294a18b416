/*
 * Copies tables from one database to another, by table name. Items yields the source tables' full
 * names, and SkipThisItem checks each one against the target before it is copied. The layout
 * override decides whether the target layout is built from the source table or read from the
 * existing target table. SkipThisItem also switches the shared Upsert option between tables, so
 * its result for one item depends on the item before it.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Transfer.Workflow;
using Selmerel.Core;

namespace Selmerel.Transfer;

internal class DatabaseToDatabaseCopyProcessor : DatabaseCopyProcessorBase
{
    public DatabaseToDatabaseCopyProcessor(WorkflowRuntimeContext context, WorkflowItemDataDatabaseCopy task)
        : base(context, task)
    {
    }

    public DatabaseToDatabaseCopyProcessor(WorkflowRuntimeContext context, WorkflowItemDataRunBackgroundTask task)
        : base(context, task)
    {
    }

    protected override bool SkipThisItem(object value)
    {
        // Non-string values are never skipped, and neither is any table when tables are always
        // created.
        if (value is not string tableName)
        {
            return false;
        }

        if (CopyContext.DatabaseCopyTargetOptions.CreateTableAction == TableCreateAction.Always)
        {
            return false;
        }
        
        // When an earlier missing table switched Upsert off, it is switched back on here before
        // this table is checked.
        if (CopyContext.DatabaseCopyTargetOptions.UpsertChangedToInsert)
        {
            CopyContext.DatabaseCopyTargetOptions.Upsert = true;
            CopyContext.DatabaseCopyTargetOptions.UpsertChangedToInsert = false;
        }

        var tableInfo = TableInfo.CreateFromFullName(tableName, null, null);

        var skip = false;

        var exists = TargetDbInfo.GetProvider().DoesTableExist(TargetDbInfo, 
            new TableInfo(tableInfo.Name, GetTargetSchema(tableInfo.Schema)));

        // A missing table with Never is skipped with an error trace. A missing table with Upsert
        // on is inserted instead, and the flag lets the next item restore Upsert.
        if (!exists)
        {
            if (CopyContext.DatabaseCopyTargetOptions.CreateTableAction == TableCreateAction.Never)
            {
                Context.TraceWriter?.Write(new TraceItem(TraceEvent.ItemSkipped, $"Skipping table {tableInfo.Name} because it does not exist in the target database")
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

                CopyContext.DatabaseCopyTargetOptions.Upsert = false;
                CopyContext.DatabaseCopyTargetOptions.UpsertChangedToInsert = true;
            }
        }

        else
        {
            if (CopyContext.DatabaseCopyTargetOptions.Upsert)
            {
                // For an existing table with upsert on, ShouldUpsertSkip decides from the target
                // layout.
                var (targetLayout, _) = GetTargetLayoutAndTableInfo(tableName);
                
                skip = ShouldUpsertSkip(tableName, targetLayout);
            }
        }

        return skip;
    }

    protected override IEnumerable<string> Items
    {
        get { return GetItems(); }
    }

    private IEnumerable<string> GetItems()
    {
        IEnumerable<TableInfo> tableInfos;

        var isAllTables = false;

        // Blank TableNames means all tables, put into insert order using the source database; a
        // given list keeps its own order.
        if (string.IsNullOrWhiteSpace(CopyContext.TableNames))
        {
            isAllTables = true;
        }

        if (isAllTables)
        {
            tableInfos = DataModelDocument.GetTableInfosByInsertOrder(SourceDbInfo, CopyContext.GetTableInfos());
        }
        else
        {
            tableInfos = CopyContext.GetTableInfos();
        }

        return tableInfos.Select(item => item.FullName);
    }

    protected override TableInfo GetSourceTableInfo(string itemName)
    {
        return TableInfo.CreateFromFullName(itemName, null, null);
    }


    protected override (DbLayout, TableInfo) GetTargetLayoutAndTableInfo(string itemName)
    {
        var sourceTableInfo =  TableInfo.CreateFromFullName(itemName, null, null);
        
        // Whether the table is to be created decides where the layout comes from: built from the
        // source table, or read from the existing target table.
        if (ShouldCreateTable(sourceTableInfo))
        {
           return BuildTargetLayoutUsingSourceTable(sourceTableInfo);
        }
        
        return GetLayoutForExistingTargetTable(sourceTableInfo);
    }
}
