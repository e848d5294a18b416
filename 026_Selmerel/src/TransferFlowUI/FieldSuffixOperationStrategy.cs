/*
 * Returns an XML-serialized copy of a table entity in which each named field gets Context.Suffix
 * on its column name, its logical name, or both, as Context.ApplyType selects. Any other kind of
 * entity yields null. Fields are matched by exact logical Name, and the passed entity is left
 * untouched.
 */
using System.Linq;
using System.Collections.Generic;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;

namespace Selmerel.TransferFlowUI
{
    public class FieldSuffixOperationStrategy : BulkOperationStrategy
    {
        protected override string Description => Messages.AddSuffixToSpecifiedFields.Text;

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
                // A name listed twice is suffixed twice under Physical, so "Amt" with suffix "_x"
                // becomes "Amt_x_x". Under Logical or Both the renamed field is no longer found.
                var dbLayoutField = dataModelItemDataEntity.DbFields.FirstOrDefault(f => f.Name == fieldName);

                // A missing name is skipped, so the names after it still get the suffix.
                if (dbLayoutField == null)
                {
                    continue;
                }

                if (Context.ApplyType == ApplyType.Physical ||
                    Context.ApplyType == ApplyType.Both)
                {
                    dbLayoutField.ColumnName += Context.Suffix;
                }

                if (Context.ApplyType == ApplyType.Logical ||
                    Context.ApplyType == ApplyType.Both)
                {
                    // Saving ColumnName and assigning it back after the rename keeps the column
                    // name exactly as it was before this block, even under Both.
                    string physicalColumnName = dbLayoutField.ColumnName;
                    dbLayoutField.Name += Context.Suffix;
                    dbLayoutField.ColumnName = physicalColumnName;
                }
            }

            return copyEntity;
        }
    }
}
