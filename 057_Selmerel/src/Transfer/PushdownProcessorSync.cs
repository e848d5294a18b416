/*
 * Pushes a sync (diff) action into the database as two DML statements against the target table: an
 * UPDATE of existing rows and an INSERT of new rows. Both statements draw from the preceding
 * source's current query. The constructor resolves that source and derives the matching key
 * columns and the target table. PerformPushdown then builds a destination action, attaches the
 * statements to its execution info, updates the document and removes the pushed source.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using SqlInsert = Selmerel.Core.SqlInsert;
using TableInfo = Selmerel.Core.TableInfo;

namespace Selmerel.Transfer;

[PushdownProcessor("Diff")]
internal class PushdownProcessorSync : PushdownSyncProcessorBase
{
    private readonly TableInfo _TableInfo;
    private SyncEltHelper Helper;

    public PushdownProcessorSync(DataflowChainItemBase chainItem, PushdownContext context) : base(chainItem, context)
    {
        PrecedingSource = context.PushdownSource(PrecedingSource);
        var sync = (DataflowItemDataSync)chainItem.Action.ItemData;
        // Key fields are matched by their layout name but stored as database column names.
        MatchingKeys = Layout.Fields.Cast<DbLayoutField>().Where(field => sync.KeyFields.Contains(field.Name))
            .Select((field) => field.ColumnName).ToArray();
        _TableInfo = new TableInfo(sync.TableInfo);
        // A table without its own database falls back to the connection's database.
        _TableInfo.Database ??= sync.DbInfo.Database;
    }

    protected override TableInfo TableInfo => _TableInfo;

    protected override bool PerformPushdown()
    {
        // The helper reads rows from the source's current query as a derived table and uses the
        // target-to-source map to pair columns.
        Helper = new SyncEltHelper(ItemData as DataflowItemDataSync, ChainItem.Name, ChainItem.Name,
            CommonPushdownMethods.GetPushdownInfo(PrecedingSource).SourceItemName)
        {
            SourceDerivedTable = PdActionInfo.CurrentQuery,
            TargetToSourceFieldMap = GetTargetToSourceMap()
        };

        var dest = BuildDest();

        var destData = (DataflowItemDataDestinationDatabase)dest.ItemData;
        var executionInfo = destData.PushdownExecutionInfo;

        var commands = BuildScripts();

        // commands[1] is the UPDATE returned by BuildScripts, so it is listed before the INSERT in
        // the execution info.
        executionInfo.DmlStatements.Add(new SqlCommandWithDescription()
        {
            Description = string.Format(Localization.Localizable.Strings.UpdatingExistingRecordsInTableP0,
                TableInfo.FullName),
            Command = commands[1]
        });

        executionInfo.DmlStatements.Add(new SqlCommandWithDescription()
        {
            Description = string.Format(Localization.Localizable.Strings.InsertingNewRecordsInTableP0,
                TableInfo.FullName),
            Command = commands[0]
        });

        Document.Update(dest);
        RemoveAction(PushedSource.Name);
        return true;
    }

    protected SqlBase[] BuildScripts()
    {
        // System-generated columns are left out of the insert.
        var insert = BuildSyncInsert(field => !field.IsSystemGenerated);
        SqlBase update = BuildUpdate();

        return new SqlBase[] { insert, update };
    }

    private SqlBase BuildUpdate()
    {
        var sync = (DataflowItemDataSync)ItemData;
        var columns = GetColumnValues(field => IncludeKeyFldOrUpdateableSyncFldMappedToInput(sync, field));

        var sql = Helper.BuildSyncUpdate(columns, notEqualComparisonFilter: field => IncludeKeyFldOrUpdateableSyncFldMappedToInput(sync, field));
        return sql;
    }

    /// <summary>
    /// A field takes part when it is a key. It also takes part when it is a non-system-generated,
    /// updateable comparison field that has a map into this action at "ActionName.FieldName". The
    /// same test picks both the updated columns and the not-equal comparison filter.
    /// </summary>
    private bool IncludeKeyFldOrUpdateableSyncFldMappedToInput(DataflowItemDataSync sync, DbLayoutField field)
    {
        return sync.KeyFields.Contains(field.Name) || (!field.IsSystemGenerated && field.IsSyncComparison &&
                                                       field.IsUpdateable &&
                                                       Document.Maps[$"{ChainItem.Name}.{field.Name}"] is not null);
    }
}
