/*
 * Data model table entity for the "DmDimension" template, marked as a dimension. It also sets its
 * current-row identification type to reset.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    [FlowTemplateName("DmDimension")]
    public class DataModelItemDataEntityDimension : DataModelItemDataEntityTable
    {
        public DataModelItemDataEntityDimension()
        {
            Layout = new DbLayout();
            DimensionTableInfo = new DimensionTableInfo();
            EntityType = DataModelEntityType.Dimension;
            IsResetCurrentRowIdentificationType = true;
        }
    }
}
