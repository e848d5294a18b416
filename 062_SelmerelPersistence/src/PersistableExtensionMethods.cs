/*
 * Builds a Table schema description from a .NET type through reflection. The table name comes from
 * a PersistableTableAttribute, inherited ones included, or else from the type's name. Each
 * PersistableColumnAttribute on a public instance property becomes a column whose database type is
 * either set explicitly or defaulted by the provider's DbTypeProcessor.
 */
using System.Reflection;
using Selmerel.Core;
namespace Selmerel.Persistence;
public static class PersistableExtensionMethods
{
    public static Table CreatePersistableTable(this Type type, IDbProvider provider)
    {
        var tableAttributes = (PersistableTableAttribute[])type.GetCustomAttributes(typeof(PersistableTableAttribute), true);
        var tbl = new Table
        {
            Name = tableAttributes.Length == 0 || tableAttributes[0].TableName == null
               ? type.Name
               : tableAttributes[0].TableName
        };

        foreach (var p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy))
            AddColumn(tbl, p, provider);

        return tbl;
    }

    private static void AddColumn(Table table, PropertyInfo propInfo, IDbProvider provider)
    {
        var attributes = (PersistableColumnAttribute[])propInfo.GetCustomAttributes(typeof(PersistableColumnAttribute), true);

        // A property without a PersistableColumnAttribute adds no column; a property with several
        // adds one column per attribute.
        foreach (var att in attributes)
        {
            var column = new TableColumn
            {
                Name = att.ColumnName ?? propInfo.Name,
                Length = att.Length,
                DataType = propInfo.PropertyType.GetDataTypeForNetType(),
                IsSystemGenerated = att.IsSystemGenerated,
                IsPrimaryKey = att.IsPrimaryKey,
                AllowsNull = !att.IsNotNull
            };

            // A type that maps to no known DataType ends up as String.
            if (column.DataType == DataType.Unknown)
            {
                column.DataType = propInfo.PropertyType.GetDataTypeForNetType();

                if (column.DataType == DataType.Unknown)
                {
                    column.DataType = DataType.String;
                }
            }

            // An explicit DbType is used as it is. Otherwise the provider's default spec supplies
            // the database type name, and it fills length and decimal length only where the
            // column's own value is zero, so a length given in the attribute wins.
            if (att.DbType != CoreDbType.Unsupported)
            {
                column.CoreDbType = att.DbType;
            }
            else
            {
                var dbTypeSpec = provider.DbTypeProcessor.GetDefaultDbTypeSpec(column);
                column.DbDataTypeName = dbTypeSpec.DatabaseTypeName;

                if (column.Length == 0 && dbTypeSpec.Length != 0)
                    column.Length = dbTypeSpec.Length;

                if (column.DecimalLength == 0 && dbTypeSpec.DecimalLength != 0)
                {
                    column.DecimalLength = dbTypeSpec.DecimalLength;
                }
            }

            table.Columns.Add(column);
        }
    }
}
