/*
 * Turns a layout's fields into a Table definition for a given schema and name, with one
 * TableColumn per field in the order the fields enumerate. CreateColumn fills each column from its
 * field, fills gaps from the provider's default type spec for fields that are not DbLayoutField,
 * and finally derives the length and scale flags from the provider's description of the chosen
 * type name.
 */
using Selmerel.Core;
using System.Linq;

namespace Selmerel.Transfer
{
    public static class LayoutTableCreater
    {
        public static Table CreateTable(this BaseLayout layout, TableInfo tableInfo, IDbProvider provider, bool noSpacesInColumnNames = false)
        {
            var table = new Table()
            {
                Schema = tableInfo.Schema,
                Name = tableInfo.Name
            };

            // Select is lazy, so CreateColumn runs for each field as the loop reaches it; when
            // requested, each name is then passed through Common.MakeValidName before the column
            // is added.
            var columns = layout.Fields.Cast<BaseField>().Select(field => CreateColumn(field, provider));
            foreach (var item in columns)
            {
                if (noSpacesInColumnNames)
                {
                    item.Name = Common.MakeValidName(item.Name);
                }

                table.Columns.Add(item);
            }
            return table;
        }

        static TableColumn CreateColumn(BaseField field, IDbProvider provider)
        {
            var column = new TableColumn
            {
                DataType = field.DataType,
                IsPrimaryKey = field.IsPrimaryKey,
                Length = field.Length,
                AllowsNull = field.AllowsNull,
                DefaultValue = field.DefaultValue,
                Name = field.Name
            };

            if (field is DbLayoutField dbField)
            {
                column.IsDistributionKey = dbField.IsDistributionKey;
                column.IsSystemGenerated = dbField.IsSystemGenerated;
                column.DbDataTypeName = dbField.DbDataTypeName;
                column.CoreDbType = dbField.CoreDbType;
                column.DecimalLength = dbField.DecimalLength;
                column.RelatedScdFieldName = dbField.RelatedScdFieldName;
                column.FactFieldType = dbField.FactFieldType;
                column.ScdFieldType = dbField.ScdFieldType;
                column.ActiveValue = dbField.ActiveValue;
                column.InactiveValue = dbField.InactiveValue;
            }

            // A FileField's length and scale are replaced by the largest values seen while
            // building the layout.
            if (field is FileField fileField)
            {
                column.Length = fileField.MaxFieldLengthInLayoutBuilding;
                column.DecimalLength = fileField.MaxDecimalPlacesInLayoutBuilding;
            }

            if (field is not DbLayoutField)
            {
                // The spec lookup uses the field's own Length, not the column length set above.
                // Its length and scale fill only values that are still 0: with a column length of
                // 0 and a spec length of 255 the column gets 255, while a column length of 40
                // stays 40.
                var spec = provider.DbTypeProcessor.GetDefaultDbTypeSpec(field.DataType, field.Length, field.MaxDecimalPlacesInLayoutBuilding);
                if (spec is not null)
                {
                    if (column.Length == 0)
                        column.Length = spec.Length;

                    if (column.DecimalLength == 0)
                        column.DecimalLength = spec.DecimalLength;

                    column.DbDataTypeName = spec.DatabaseTypeName;
                    // CoreDbType comes from the provider's entry for the spec's type name.
                    column.CoreDbType = provider.DbTypeProcessor[column.DbDataTypeName].CoreDbType;
                }
            }
            else
            {
                column.IsDecimalAllowed = (field as DbLayoutField).IsDecimalAllowed;
                column.IsLengthRequired = (field as DbLayoutField).IsLengthRequired;
                column.IsLengthAllowed = (field as DbLayoutField).IsLengthAllowed;
            }

            // Runs after both branches, so whenever a type name is present, the provider's type
            // description overrides the three flags, including those just copied from a
            // DbLayoutField.
            if (!string.IsNullOrWhiteSpace(column.DbDataTypeName))
            {
                var dataType = provider.DbTypeProcessor[column.DbDataTypeName];

                column.IsDecimalAllowed = dataType.IsScaleSupported;
                column.IsLengthRequired = dataType.IsLengthOrPrecisionRequired;
                column.IsLengthAllowed = dataType.IsLengthOrPrecisionSupported;
            }

            return column;
        }
    }
}
