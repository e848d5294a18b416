/*
 * Immutable options for setting a layout field's key flags, SCD type, names, null rule and
 * system-generated flag. MapOptionsToField copies them onto a field. A nullable option left null
 * keeps the field's current value; ScdFieldType is always written. Key flags are written only when
 * RemoveConstraints is set, and a primary key never allows nulls.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.DataVault
{
    public readonly record struct FieldOptions
    {
        /// <summary>
        /// IsUnique has no parameter here and can only be set with an initializer;
        /// default(FieldOptions) has RemoveConstraints false.
        /// </summary>
        public FieldOptions(
            bool isKey = false,
            ScdFieldType scdFieldType = default,
            bool isForeignKey = false,
            string? columnName = null,
            string? fieldName = null,
            bool? isSystemGenerated = null,
            bool? allowsNull = null,
            string? referencedScdField = null,
            bool isAddedByWizard = false,
            bool removeConstraints = true,
            string? columnNameOverride = null)
        {
            IsKey = isKey;
            ScdFieldType = scdFieldType;
            IsForeignKey = isForeignKey;
            // columnName wins; columnNameOverride is used only when columnName is null.
            ColumnName = columnName ?? columnNameOverride;
            Name = fieldName;
            IsSystemGenerated = isSystemGenerated;
            AllowNull = allowsNull;
            ReferencedScdField = referencedScdField;
            IsAddedByWizard = isAddedByWizard;
            RemoveConstraints = removeConstraints;
        }

        public bool IsKey { get; init; }
        public ScdFieldType ScdFieldType { get; init; }
        public bool IsForeignKey { get; init; }
        public string? ColumnName { get; init; }
        public string? Name { get; init; }
        public bool? IsSystemGenerated { get; init; }
        public bool? AllowNull { get; init; }
        public string? ReferencedScdField { get; init; }
        public bool IsAddedByWizard { get; init; }
        public bool IsUnique { get; init; }

        /// <summary>
        /// When false the field keeps the key flags it was copied with; the options' key flags are
        /// not applied.
        /// </summary>
        public bool RemoveConstraints { get; init; } = true;

        public void MapOptionsToField(DbLayoutField field)
        {
            if (RemoveConstraints)
            {
                field.IsForeignKey = IsForeignKey;
                field.IsPrimaryKey = IsKey;
            }
            // Always overwritten, even when the option holds the default enum value.
            field.ScdFieldType = ScdFieldType;
            // A null option leaves the field's existing name or column name unchanged.
            field.ColumnName = ColumnName ?? field.ColumnName;
            field.Name = Name ?? field.Name;
            // A primary key column never allows nulls, whatever AllowNull or the field's prior
            // setting say.
            field.AllowsNull = (AllowNull ?? field.AllowsNull) && !field.IsPrimaryKey;
            field.IsSystemGenerated = IsSystemGenerated ?? field.IsSystemGenerated;
        }
    }
}
