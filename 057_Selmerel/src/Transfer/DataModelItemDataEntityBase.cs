/*
 * Abstract base for data model entity items. It fixes the flow template type to DataModelEntity
 * and carries a settable data provider type, which satisfies IHasDataProviderType.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    public abstract class DataModelItemDataEntityBase : DataflowItemDataWithLayout, IHasDataProviderType
    {
        public override FlowActionTemplateType TemplateType { get => FlowActionTemplateType.DataModelEntity; }
        public DataProviderType DataProviderType { get; set; }
    }
}
