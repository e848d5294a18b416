/*
 * Checks a data-model entity table against up to three optional criteria, and every criterion that
 * is set must hold. An Unknown entity type, a null table name or a null view name leaves that
 * criterion open, so a default filter matches every table.
 */
using Selmerel.Core;
using DataModelDocument = Selmerel.Transfer.DataModelDocument;
using DataModelItemDataEntityTable = Selmerel.Transfer.DataModelItemDataEntityTable;

namespace Selmerel.DataTransfer.AIFeatures.Processor;

internal class EntityFilter
{
    public DataModelEntityType EntityType { get; set; } = DataModelEntityType.Unknown;
    public string? TableName { get; set; }
    public string? ViewName { get; set; }

    public bool IsMatch(DataModelItemDataEntityTable table, DataModelDocument dataModel)
    {
        if (EntityType != DataModelEntityType.Unknown && table.EntityType != EntityType)
            return false;

        if (TableName != null && table.Name != TableName)
            return false;

        if (ViewName != null)
        {
            // A view name that the data model does not define rejects every table instead of being
            // ignored.
            if (!dataModel.Views.Contains(ViewName)) return false;
            return dataModel.Views[ViewName].Contains(table.Name);
        }

        return true;
    }
}
