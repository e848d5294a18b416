/*
 * Builds SQL expressions for syncing a temp table into a target table. Key columns are taken from
 * the layout fields named as keys. BuildUpdate limits which columns are compared and updated,
 * AddInsertColumn leaves out system-generated columns unless they are to be preserved, and
 * GetDmlColumnValue chooses each column's value from a survivor rule that compares the temp row
 * with the existing row.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

internal class SyncEltHelper : SyncEltHelperBase
{
    private readonly string[] KeyFields;
    public bool PreserveSystemGeneratedKeys { get; init; }

    public SyncEltHelper(IHasDbWriteStrategy sync, string tempTableName, string? mainAlias = null, string? tempAlias = null)
        : base(sync, tempTableName, mainAlias, tempAlias)
    {
        // Column names are taken from layout fields whose field name is among the sync keys, so
        // key fields missing from the layout add no column.
        KeyColumns = sync.Layout.Fields.Cast<DbLayoutField>()
                         .Where(field => sync.KeyFields.Contains(field.Name))
                         .Select(field => field.ColumnName)
                         .ToArray();

        KeyFields = sync.KeyFields.ToArray();
    }

    public SyncEltHelper(DbLayout layout, DatabaseInfo dbInfo, TableInfo tableInfo, string tempTableName, string[] keys)
        : base(layout, dbInfo, tableInfo, tempTableName)
    {
        KeyColumns = DbLayout.Fields
                             .Cast<DbLayoutField>()
                             .Where(field => keys.Contains(field.Name))
                             .Select(field => field.ColumnName)
                             .ToArray();

        KeyFields = keys;
    }

    public SqlBase BuildUpdate(Func<DbLayoutField, bool>? notEqualComparisonFilter = null)
    {
        // By default, a row counts as changed only on non-key, mapped, sync-comparison columns
        // whose survivor rule is not Existing, since an Existing rule always keeps the current
        // value.
        var filter = notEqualComparisonFilter ?? (field =>
            !KeyFields.Contains(field.Name) &&
            field.IsSyncComparison &&
            field.SurvivorValueType != SyncSurvivedValueType.Existing &&
            DbLayout.MappedFields[field.Index]);

        // Primary key, system-generated, key and unmapped fields are never written by the update.
        Func<DbLayoutField, bool> fieldsToUpdate = field =>
            !field.IsPrimaryKey &&
            !field.IsSystemGenerated &&
            !KeyFields.Contains(field.Name) &&
            DbLayout.MappedFields[field.Index];

        return BuildSyncUpdate(KeyColumns, TempTableName, fieldsToUpdate, notEqualComparisonFilter: filter);
    }

    public override void AddInsertColumn(SqlInsert insert, DbLayoutField field)
    {
        // Without PreserveSystemGeneratedKeys, system-generated columns are left out of the insert
        // column list.
        if (field.IsSystemGenerated && !PreserveSystemGeneratedKeys)
        {
            return;
        }

        base.AddInsertColumn(insert, field);
    }

    #region DML expression builders

    private SqlExpression CreateCoalesce(SqlExpression p1, SqlExpression p2)
    {
        return Provider.PushdownInfo.BuildCoalesce([p1, p2]);
    }

    private SqlExpression CreateIf(SqlExpression condition, SqlExpression thenExpr, SqlExpression elseExpr)
    {
        return DbInfo.GetProvider().PushdownInfo.BuildIf(DbInfo, condition, thenExpr, elseExpr);
    }

    #endregion

    protected override SqlExpression GetDmlColumnValue(DbLayoutField field)
    {
        var @new = new SqlColumn { Name = field.ColumnName, TableAlias = TempAlias };
        var existing = new SqlColumn { Name = field.ColumnName, TableAlias = MainAlias };

        // Worked example: with rule Higher, new 5 and existing 3 gives an IF expression that picks
        // 5; with NewValueIfExistingIsNull, COALESCE(existing, new) keeps the existing value
        // unless it is null.
        SqlExpression expr = field.SurvivorValueType switch
        {
            SyncSurvivedValueType.New => @new,
            SyncSurvivedValueType.Existing => existing,
            SyncSurvivedValueType.NewValueIfExistingIsNull => CreateCoalesce(existing, @new),
            SyncSurvivedValueType.ExistingValueIfNewIsNull => CreateCoalesce(@new, existing),
            SyncSurvivedValueType.Higher => CreateIf(new SqlBinaryOperator(@new, existing, SqlBinaryOperatorType.MoreThan), @new, existing),
            SyncSurvivedValueType.Lower => CreateIf(new SqlBinaryOperator(@new, existing, SqlBinaryOperatorType.LessThan), @new, existing),
            _ => @new,
        };

        return expr;
    }
}
