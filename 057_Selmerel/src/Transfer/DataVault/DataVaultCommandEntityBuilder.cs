/*
 * Adds a field to a layout item under a name not yet used there, applies FieldOptions to a copy of
 * it, and registers the copy on the item through the modifier.
 */
using System;
using Selmerel.Core;
using Selmerel.DataModel;

namespace Selmerel.Transfer.DataVault;

public class DataVaultCommandEntityBuilder : DataVaultEntityBuilder
{
    public DataVaultCommandEntityBuilder(DataModelDocument document) : base(document)
    {
    }

    /// <summary>
    /// Renames the passed field in place, copies it with DbDataTypeName carried over, then lets
    /// options override flags and names before the copy is added; the copy is returned.
    /// </summary>
    public override DbLayoutField AddField(DbLayoutField field, IHasDbLayout itemData, FieldOptions options)
    {
        if (itemData == null)
        {
            throw new ArgumentNullException(nameof(itemData));
        }

        if (field == null)
        {
            throw new ArgumentNullException(nameof(field));
        }

        field.Name = GetUniqueFieldName(itemData, field.Name);

        var elem = new DbLayoutField(field)
        {
            DbDataTypeName = field.DbDataTypeName
        };

        options.MapOptionsToField(elem);

        Modifier.AddElementToMultipleActions([itemData.Name], elem);
        return elem;
    }

    /// <summary>
    /// The counter goes on the original name each time: if "Amount" and "Amount1" exist, the result
    /// is "Amount2".
    /// </summary>
    protected string GetUniqueFieldName(IHasDbLayout itemData, string fieldName)
    {
        var uniqueName = fieldName;
        var i = 1;
        while (itemData.DbLayout.Fields.Contains(uniqueName))
        {
            uniqueName = $"{fieldName}{i}";
            i++;
        }

        return uniqueName;
    }
}
