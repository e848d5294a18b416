/*
 * Returns an XML-serialized copy of a table entity in which each named field gets Context.Prefix
 * on its column name, its logical name, or both, as Context.ApplyType selects. Any other kind of
 * entity yields null. Fields are matched against the logical Name by exact comparison, and the
 * passed entity is never edited.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;

namespace Selmerel.TransferFlowUI
{
    public class FieldPrefixOperationStrategy : BulkOperationStrategy
    {
        protected override string Description => Messages.AddPrefixToSpecifiedFields.Text;

        protected override FlowDocumentItemAction ProcessFields(FlowDocumentItemAction entity, List<string> fields)
        {
            if (entity.ItemData is not DataModelItemDataEntityTable)
            {
                return null;
            }

            var copyEntity = entity.CloneWithXmlSerialization();

            if (copyEntity.ItemData is not DataModelItemDataEntityTable dataModelItemDataEntity)
            {
                return copyEntity;
            }

            foreach (var fieldName in fields)
            {
                // Lookup is by the current logical name. A name listed twice is prefixed twice
                // under Physical, so "Amt" with prefix "x_" becomes column "x_x_Amt". Under
                // Logical or Both the second lookup finds nothing, because the name has already
                // changed.
                var dbLayoutField = dataModelItemDataEntity.DbFields.FirstOrDefault(f => f.Name == fieldName);

                // A missing name is skipped, so the names after it are still prefixed.
                if (dbLayoutField == null)
                {
                    continue;
                }

                if (Context.ApplyType == ApplyType.Physical ||
                    Context.ApplyType == ApplyType.Both)
                {
                    // Prefix "x_" on column "Amt" gives "x_Amt".
                    dbLayoutField.ColumnName = Context.Prefix + dbLayoutField.ColumnName;
                }

                if (Context.ApplyType == ApplyType.Logical ||
                    Context.ApplyType == ApplyType.Both)
                {
                    // ColumnName is read before Name is set and written back after it, so after
                    // this block the column name is exactly what it was before the rename.
                    string physicalColumnName = dbLayoutField.ColumnName;
                    dbLayoutField.Name = Context.Prefix + dbLayoutField.Name;
                    dbLayoutField.ColumnName = physicalColumnName;
                }

            }

            return copyEntity;
        }
    }
}
