/*
 * Moves record data into and out of workflow task items: WrapInbound applies inbound map values to
 * an item, and WrapOutbound wraps a result in the item's outbound record.
 */
using System.Collections.Concurrent;
using Selmerel.Core;
using Selmerel.DataTransfer.Dataflow;
using Selmerel.Localization;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer.Workflow
{
    internal class WorkflowHelper
    {
        internal static void WrapInbound(IFlowItemData itemData, RecordObject record, ObjectPathDictionary<object> mappedValues)
        {
            if (record == null) return;

            // A null record returns before this cast, and an item that doesn't implement
            // IWorkflowTaskWithInboundMap makes the cast throw InvalidCastException.
            IWorkflowTaskWithInboundMap taskItem = (IWorkflowTaskWithInboundMap)itemData;

            // For typed items other than start-flow-job items, the record's first referenced
            // object is converted to a .NET object through the inbound meta. All other items
            // receive the record itself.
            if (!(itemData is WorkflowItemDataStartFlowJobBase) && itemData is IFlowItemDataWithTypes)
            {
                var dataObject = ((NetMetaObject)itemData.GetInboundMeta()
                    .GetReferencedAt(0))
                    .ToDotNet(record.GetReferenced(0));

                taskItem.ApplyInboundMapValues(dataObject, mappedValues, null);
                return;
            }

            taskItem.ApplyInboundMapValues(record, mappedValues, null);
        }
        
        public static CDataObject WrapOutbound(IWorkflowItemData itemData, IDataObject data)
        {
            var record = new CDataObject(itemData.GetOutboundMeta());
            ((CDataObject) data).Meta = record.Meta.GetReferencedAt(0);
            record.SetReferenced(data, 0);

            return record;
        }
    }
}
