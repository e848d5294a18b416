/*
 * Turns one dimension's lookup information into a database lookup action on the aggregate dataflow
 * document. It also adds the maps that wire the source into the lookup and, optionally, the lookup
 * out to the aggregate item.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Dataflow
{
    class AggregateLoadFlowBuilderDbLookup : AggregateLoadFlowBuilderDbLookupBase
    {
        public AggregateLoadFlowBuilderDbLookup(DataModelInfo dataModelInfo, DataflowDocument aggregateDocument) : base(dataModelInfo, aggregateDocument)
        {
        }

        /// <summary>
        /// Nothing is created when the dimension has no business key maps. Otherwise the new action
        /// is also stored on dimInfo.LookupAction, and outbound maps are added before the business
        /// key maps.
        /// </summary>
        public void AddDbLookup(LoadLookupInfo dimInfo, DataModelItemAggregateWizard _itemData, string sourceName, bool createOutboundMap)
        {
            if (dimInfo.BusinessKeyMaps.Count == 0)
            {
                return;
            }
            var lookup = dimInfo.LookupAction = CreateDbLookupAction(dimInfo);
            if (createOutboundMap)
            {
                AddDblookUpOutboundMap(lookup, dimInfo, _itemData);
            }
            AddBusinessKeyMaps(sourceName, dimInfo, lookup);

        }

        /// <summary>
        /// For each related aggregate field, maps lookup name dot column to item name dot field
        /// name, e.g. lookup DbLookup_Customer, column Name, item Sales and field Cust_Name give
        /// DbLookup_Customer.Name to Sales.Cust_Name.
        /// </summary>
        void AddDblookUpOutboundMap(FlowDocumentItemAction lookup, LoadLookupInfo dimInfo, DataModelItemAggregateWizard _itemData, bool isDateDim = false)
        {
            if (isDateDim) return;
            foreach (var fld in dimInfo.RelatedFieldsForAggregates)
            {
                var srcElement = fld.Column;
                var startElement = lookup.Name + "." + srcElement;
                var endElement = _itemData.Name + "." + fld.Name;
                var map = new FlowDocumentItemMap { Start = startElement, End = endElement };
                _AggregateDocument.Maps.Add(map);
            }           
        }

        /// <summary>
        /// Rewrites each business key map. The start keeps only the node GetLastNode('.') returns,
        /// prefixed with sourceName, and the end takes the same kind of node under the lookup
        /// action's name. The rewritten maps go to the aggregate document, and dimInfo's own maps
        /// are left as they were.
        /// </summary>
        void AddBusinessKeyMaps(string sourceName, LoadLookupInfo dimInfo, FlowDocumentItemAction lookup, bool isDateDim = false)
        {
            if (isDateDim) return;
            foreach (var map in dimInfo.BusinessKeyMaps)
            {
                var srcElement = map.Start.GetLastNode('.');
                var startElement = sourceName + "." + srcElement;
                var endElement = lookup.Name + "." + map.End.GetLastNode('.');
                _AggregateDocument.Maps.Add(new FlowDocumentItemMap { Start = startElement, End = endElement });
            }
        }
    }
}
