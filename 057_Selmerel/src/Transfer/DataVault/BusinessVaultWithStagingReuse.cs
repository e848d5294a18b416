/*
 * Extends the business vault SQL builder with a staging table taken from the entity insert info.
 * The constructor records the table's name, schema and layout and declares the table to the
 * interpreter, so expressions that refer to it type-check. Model fields map to staging columns
 * either directly by column name or through hash fields linked to them. Hashes are built as MD5
 * expressions over a column list and converted to SQL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.DataTransfer.DataVault;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.DataVault;

internal abstract class BusinessVaultWithStagingReuse: BusinessVaultSqlBuilder
{
    /// <summary>
    /// Table alias used to qualify staging columns, for example by GetStagingPrimaryKeyColumn.
    /// </summary>
    protected const string StagingTableAlias = "ST";
    protected DvEntityInsertInfo? EntityInfo { get; init; }
    public TableInfo StagingTable { get; }
    protected DbLayout StagingTableLayout { get; }

    protected BusinessVaultWithStagingReuse(DbDataModel document, DvEntityInsertInfo businessVaultEntityInfo, DbProviderPushdownInfo pdInfo)
        : base(document, pdInfo)
    {
        EntityInfo = businessVaultEntityInfo;

        StagingTable = new(EntityInfo.TempTableName!, EntityInfo.TempTableSchema);

        // A missing layout throws ArgumentNullException here, before the layout is stored or
        // declared.
        ArgumentNullException.ThrowIfNull(EntityInfo.TempTableLayout, nameof(EntityInfo.TempTableLayout));
        StagingTableLayout = EntityInfo.TempTableLayout;

        // Declares the staging table so ToSqlExpression can resolve references to it.
        Interpreter.Declare(StagingTable.Name, StagingTableLayout.Meta, true);
    }

    /// <summary>
    /// An exact match between a staging field name and the model ColumnName wins. Otherwise the
    /// first hash field linked by LinkedPrimaryKey to the field Name, or by RelatedScdFieldName to
    /// its ColumnName, is used; First throws InvalidOperationException when none exists.
    /// </summary>
    public IColumn GetFieldInStagingTable(IDbMetaElement field)
    {
        var fields = StagingTableLayout.Fields;

        var column = fields.Cast<IColumn>().FirstOrDefault(stagingField => stagingField.Name == field.ColumnName);
        if (column is not null)
            return column;

        var hashes = fields.Cast<DbLayoutFieldBase>().Where(IsHashField);
        return hashes.First(stagingField => stagingField.LinkedPrimaryKey == field.Name || stagingField.RelatedScdFieldName == field.ColumnName);
    }

    protected static bool IsHashField(IColumn field)
    {
        bool result = field.ScdFieldType is
            ScdFieldType.HubBusinessKeyHashKey or
            ScdFieldType.HashSurrogateKey or
            ScdFieldType.SatelliteHashKey;

        return result;
    }

    protected SqlBase BuildHash(IEnumerable<IColumn> columns)
    {
        // Materialized once, so Any and BuildExpression do not enumerate the caller's sequence
        // twice.
        columns = columns.ToList();
        if (!columns.Any())
            throw new ArgumentException("No columns to hash");

        var expression = DvEntityInsertInfo.BuildExpression(columns);
        var md5 = DvEntityInsertInfo.ToMd5(expression);

        // Goes through ToSqlExpression, so the hashed columns must type-check against the declared
        // staging table.
        return ToSqlExpression(md5);
    }

    protected SqlColumn GetStagingPrimaryKeyColumn()
    {
        return new(GetPrimaryKeyField(StagingTableLayout).Name, StagingTableAlias);
    }

    /// <summary>
    /// Single throws unless the layout has exactly one HashSurrogateKey field.
    /// </summary>
    public static IColumn GetPrimaryKeyField(DbLayout layout)
    {
        return layout.DbFields.Single(col => col.ScdFieldType == ScdFieldType.HashSurrogateKey);
    }


    public SqlBase GetHashedFieldInStagingTable(IDbMetaElement field)
    {
        return BuildHash([GetFieldInStagingTable(field)]);
    }
}
