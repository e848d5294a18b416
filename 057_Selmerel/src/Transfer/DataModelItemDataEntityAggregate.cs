/*
 * Data model table entity for the "DmAggregate" template, starting with an empty layout and
 * dimension info and marked as an aggregate.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    [FlowTemplateName("DmAggregate")]
    public class DataModelItemDataEntityAggregate : DataModelItemDataEntityTable
    {
        public DataModelItemDataEntityAggregate()
        {
            Layout = new DbLayout();
            DimensionTableInfo = new DimensionTableInfo();
            EntityType = DataModelEntityType.Aggregate;
        }
    }
}
