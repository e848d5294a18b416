/*
 * Converts data at a workflow task boundary. WrapInbound applies mapped inbound values to the
 * task's item data. It first turns the record's first referenced element into a .NET object when
 * the inbound meta's first reference is a NetMetaObject and the item data is not a start-flow-job
 * type. WrapOutbound nests a result object as element 0 of a new object built from the outbound
 * meta.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Workflow;

internal class WorkflowInputOutputHelper
{
    internal static void WrapInbound(IFlowItemData itemData, RecordObject record, ObjectPathDictionary<object> mappedValues, IFlowRuntimeContext context)
    {
        // With a null record, no mapped values are applied.
        if (record is null) return;

        if (itemData is not WorkflowItemDataStartFlowJobBase && 
            itemData is IFlowItemDataWithTypes flowItemDataWithTypes && 
            flowItemDataWithTypes.GetInboundMeta().GetReferencedAt(0) is NetMetaObject netMetaObject)
        {
            var dotNetObject = netMetaObject.ToDotNet(record.GetReferenced(0));
            ((IWorkflowTaskWithInboundMap)itemData).ApplyInboundMapValues(dotNetObject , mappedValues, context);

        }
        else
        {
            ((IWorkflowTaskWithInboundMap)itemData).ApplyInboundMapValues(record, mappedValues, context);
        }

    }

    public static CDataObject WrapOutbound(IWorkflowItemData itemData, IDataObject data)
    {
        var wrapper = new CDataObject(itemData.GetOutboundMeta());
        ((CDataObject)data).Meta = wrapper.Meta.GetReferencedAt(0);
        wrapper.SetReferenced(data, 0);
        return wrapper;
    }
    
}
