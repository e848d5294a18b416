using Selmerel.Core;

namespace Selmerel.Transfer.DataVault
{
    /// <summary>
    /// Options applied to a layout field; null optional values leave the field's current setting
    /// unchanged.
    /// </summary>
    public readonly record struct FieldOptions(
        bool IsPrimaryKey,
        ScdFieldType ScdFieldType,
        bool IsForeignKey,
        string? ColumnName = null,
        string? Name = null,
        bool? IsSystemGenerated = null,
        bool? AllowsNull = null,
        string? ReferencedScdField = null)
    {
        public void MapOptionsToField(DbLayoutField field)
        {
            field.IsForeignKey = IsForeignKey;
            field.IsPrimaryKey = IsPrimaryKey;
            field.ScdFieldType = ScdFieldType;
            field.ColumnName = ColumnName ?? field.ColumnName;
            field.Name = Name ?? field.Name;
            // A primary key column never allows nulls, whatever AllowsNull or the field's prior
            // setting say.
            field.AllowsNull = (AllowsNull ?? field.AllowsNull) && !IsPrimaryKey;
            field.IsSystemGenerated = IsSystemGenerated ?? field.IsSystemGenerated;
        }
    }
}
