/*
 * Turns a Table's column metadata into a DataTable named "Schema" with one row per column. The
 * Primary Key and Identity columns exist only when the provider supports them, and the row filler
 * checks the same flags, so it never writes to a missing column.
 */
using System.Data;
using Selmerel.Core;

namespace Selmerel.QueryEditor;

public class SchemaDataTableBuilder
{
    private const string _ColumnName      = "Column Name";
    private const string _DataType        = "Data Type";
    private const string _Length          = "Length";
    private const string _NumericPrecision = "Numeric Precision";
    private const string _NumericScale    = "Numeric Scale";
    private const string _NullAllowed     = "Null Allowed";
    private const string _PrimaryKey      = "Primary Key";
    private const string _IsSystemGenerated = "Identity";

    /// <summary>
    /// The provider is resolved once, so the table layout and every row use the same capability
    /// flags.
    /// </summary>
    public DataTable BuildDataTable(Table table, DatabaseInfo dbInfo)
    {
        var provider = dbInfo.GetProvider();
        var dataTable = BuildSchemaDataTable(provider);

        foreach (TableColumn column in table.Columns)
        {
            var row = dataTable.NewRow();
            FillDataTableRowWithColumn(row, column, provider);
            dataTable.Rows.Add(row);
        }

        return dataTable;
    }

    private DataTable BuildSchemaDataTable(IDbProvider provider)
    {
        var dataTable = new DataTable("Schema");
        dataTable.Columns.Add(new DataColumn(_ColumnName, typeof(string)));
        dataTable.Columns.Add(new DataColumn(_DataType, typeof(string)));
        dataTable.Columns.Add(new DataColumn(_NullAllowed, typeof(bool)));

        // Column order is name, type, nullability, optional primary key, then length, precision,
        // scale and optional identity.
        if (provider.SupportsPrimaryKeys)
            dataTable.Columns.Add(new DataColumn(_PrimaryKey, typeof(bool)));

        dataTable.Columns.Add(new DataColumn(_Length,          typeof(long)));
        dataTable.Columns.Add(new DataColumn(_NumericPrecision, typeof(int)));
        dataTable.Columns.Add(new DataColumn(_NumericScale,     typeof(int)));

        if (provider.SupportsSystemGeneratedKeys)
            dataTable.Columns.Add(new DataColumn(_IsSystemGenerated, typeof(bool)));

        return dataTable;
    }

    private void FillDataTableRowWithColumn(DataRow row, TableColumn column, IDbProvider provider)
    {
        row[_ColumnName]   = column.Name;
        row[_DataType]     = column.DbDataTypeName;
        row[_NullAllowed]  = column.AllowsNull;

        if (provider.SupportsPrimaryKeys)
            row[_PrimaryKey] = column.IsPrimaryKey;

        // For numeric types the column's Length is stored as Numeric Precision and Length stays
        // DBNull. For other types it goes to Length and Numeric Precision stays DBNull. A Decimal
        // of length 10, for example, shows 10 under Numeric Precision.
        var isNumeric = column.DataType is DataType.Integer
                              or DataType.Integer
                              or DataType.Decimal;
        if (isNumeric)
            row[_NumericPrecision] = column.Length;
        else
            row[_Length] = column.Length;

        // Scale is written for every column, whatever its type.
        row[_NumericScale] = column.DecimalLength;

        if (provider.SupportsSystemGeneratedKeys)
            row[_IsSystemGenerated] = column.IsSystemGenerated;
    }
}
