using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;

namespace Selmerel.TransferFlowUI
{
    /// <summary>
    /// Sets the data type and database type name from Context on each named field of a copy of a
    /// table entity.
    /// </summary>
    public class SetDataTypeOperationStrategy : BulkOperationStrategy
    {
        protected override string Description => Messages.SetDataTypeForSpecifiedFields.Text;

        protected override FlowDocumentItemAction ProcessFields(FlowDocumentItemAction entity, List<string> fields)
        {
            var editedEntity = entity.CloneWithXmlSerialization();
            // Non-table entities come back unchanged.
            if (editedEntity.ItemData is not DataModelItemDataEntityTable dataModelItemDataEntity)
            {
                return entity;
            }

            // Names missing from the entity are skipped, not treated as an error.
            foreach (var fieldName in fields)
            {
                var dbLayoutField = dataModelItemDataEntity.DbFields.FirstOrDefault(f => f.Name == fieldName);

                if (dbLayoutField == null)
                {
                    continue;
                }

                // The data type and the database type name are written together so the two stay in
                // step.
                dbLayoutField.DataType = Context.DataType;
                dbLayoutField.DbDataTypeName = Context.DbTypeName;
            }

            return editedEntity;
        }
    }
}
