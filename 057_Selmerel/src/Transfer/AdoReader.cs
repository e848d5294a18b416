using Selmerel.Core;
using Selmerel.Oql.Ado;
using Type = System.Type;
using System.Collections;

namespace Selmerel.Transfer;

internal abstract class AdoReader : BaseDataReader
{
    private string[] BulkInsertDataTypes;
    protected IList Current;
    protected DbLayoutField[] InsertFields;
    protected IDbProvider Provider;

    /// <summary>
    /// Options applied to the read of source data for null values; string fields are populated to ""
    /// </summary>
    public NullStringTreatment NullStringTreatment { get; set; }

    /// <summary>
    /// Options applied to the read of source data for null values; numeric fields are populated to 0
    /// </summary>
    public NullNumberTreatment NullNumberTreatment { get; set; }

    public string NullText { get; set; }

    protected abstract object GetDataValue(int index);

    /// <summary>
    /// Maps a source value onto the column's declared type; null becomes DBNull.
    /// </summary>
    protected virtual object ProcessValue(int ordinal, DbLayoutField field, object value)
    {
        if (value is not null)
        {
            // Values already of the column type pass through unchanged.
            if (value.GetType() == field.FieldDataType) return value;

            // Handle object types - by conversion
            if (field.FieldDataType == typeof(Guid))
            {
                // string GUIDs are not convertible to guid directly
                return new Guid(value as string);
            }
            if (field.FieldDataType == typeof(string))
            {
                // Convert other types to string
                return value.ToString();
            }

            // A value equal to the field's non-blank default is written as NULL, but only when the
            // column allows nulls.
            if (!string.IsNullOrWhiteSpace(field.DefaultValue) &&
                field.DefaultValue == value.ToString() &&
                field.AllowsNull)
            {
                return DBNull.Value;
            }

            // Throws if the value cannot be converted to the column type.
            return Convert.ChangeType(value, field.FieldDataType);
        }

        return DBNull.Value;
    }

    /// <summary>
    /// Columns, insert fields and provider type names are all built from the same array, so
    /// ordinals line up across them.
    /// </summary>
    protected void Init(DbLayoutField[] elements, IDbProvider provider)
    {
        Provider = provider;

        BuildColumnList(elements.Cast<IMetaElement>().ToArray());

        InsertFields = elements;

        BuildDataTypeList(elements);
    }

    private void BuildDataTypeList(DbLayoutField[] elements)
    {
        BulkInsertDataTypes = new string[elements.Length];

        for (int ndx = 0; ndx < elements.Length; ndx++)
        {
            // Bulk insert column types come from the provider's name for each field's database
            // type.
            BulkInsertDataTypes[ndx] = Provider.DbTypeProcessor[elements[ndx].DbDataTypeName]
                .ProviderEnumName;
        }
    }

    public override object GetValue(int ordinal)
    {
        return ProcessValue(ordinal, InsertFields[ordinal], GetDataValue(ordinal));
    }

    public override string GetDataTypeName(int ordinal)
    {
        return BulkInsertDataTypes[ordinal];
    }
}
