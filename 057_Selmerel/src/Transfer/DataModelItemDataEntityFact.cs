/*
 * Data model table entity for the "DmFact" template, starting with an empty layout and dimension
 * info and marked as a fact.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    [FlowTemplateName("DmFact")]
    public class DataModelItemDataEntityFact : DataModelItemDataEntityTable
    {
        public DataModelItemDataEntityFact()
        {
            Layout = new DbLayout();
            DimensionTableInfo = new DimensionTableInfo();
            EntityType = DataModelEntityType.Fact;
        }
    }
}
