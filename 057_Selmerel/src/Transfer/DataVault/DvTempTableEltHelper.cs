/*
 * A variant of DvEltHelper for columns named in the FieldsSetInTempTable list held by the insert
 * infos: it copies their values straight from the temp table instead of computing them from the
 * column's SCD field type. All other columns go through the base mapping unchanged.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.DataTransfer.DataVault;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.DataVault;

internal class DvTempTableEltHelper : DvEltHelper
{
    private List<string> ColumnsToGetFromTempTable { get; }

    public DvTempTableEltHelper(DvEntityInsertInfos infos, DvEntityInsertInfo info)
        : base(infos, info)
    {
        ColumnsToGetFromTempTable = infos.FieldsSetInTempTable;
    }

    protected override SqlSelectItem GetFieldValue(DbLayoutField element)
    {
        var useColumnFromTempTable = ColumnsToGetFromTempTable.Contains(element.ColumnName);

        if (!useColumnFromTempTable)
        {
            return base.GetFieldValue(element);
        }

        // Throws when such a column cannot be resolved from the temp table, since no computed
        // value is used as a fallback for it.
        var columnFromTempTable = GetTempTableColumn(element) ?? throw new InvalidOperationException();

        var exp = ToSqlExpression(columnFromTempTable);

        var sqlExpressionSelect = new SqlSelectItemExpression
        {
            Expression = exp,
            Alias      = element.ColumnName,
        };

        return sqlExpressionSelect;
    }
}
