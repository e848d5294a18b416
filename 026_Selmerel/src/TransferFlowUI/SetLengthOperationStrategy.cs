using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;

namespace Selmerel.TransferFlowUI
{
    /// <summary>
    /// Sets the length from Context on each named field of a copy of a table entity.
    /// </summary>
    public class SetLengthOperationStrategy : BulkOperationStrategy
    {
        protected override string Description => Messages.SetLengthForSpecifiedFields.Text;

        protected override FlowDocumentItemAction ProcessFields(FlowDocumentItemAction entity, List<string> fields)
        {
            var editedEntity = entity.CloneWithXmlSerialization();
            // Anything other than a table entity comes back unchanged.
            if (editedEntity.ItemData is not DataModelItemDataEntityTable dataModelItemDataEntity)
            {
                return entity;
            }

            // Names missing from the entity are skipped, so the rest are still updated.
            foreach (var fieldName in fields)
            {
                var dbLayoutField = dataModelItemDataEntity.DbFields.FirstOrDefault(f => f.Name == fieldName);

                if (dbLayoutField == null)
                {
                    continue;
                }

                dbLayoutField.Length = Context.Length;
            }

            // The edits are made on the copy only, so the passed entity keeps the old values.
            return editedEntity;
        }
    }
}
