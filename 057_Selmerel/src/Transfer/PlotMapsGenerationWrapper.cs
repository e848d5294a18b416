/*
 * Derives mapping info from an RDataflowDocument for plot map generation. It picks the start
 * actions by item data type, picks the plot action, and takes the REST request parameters when the
 * flow input is a REST request. Its Document is a new dataflow document that holds only maps from
 * the first start action's Output to the plot action's Input, one map for each plot input element.
 */
using Selmerel.DataTransfer.REST.REST_Flows;
using Selmerel.Transfer.Dataflow;
using DataflowItemDataRestRequest = Selmerel.DataTransfer.REST.DataflowItemDataRestRequest;
using Selmerel.Visualization;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class PlotMapsGenerationWrapper : IHasMappingInfo,IHasRequestLayout
    {
        public PlotMapsGenerationWrapper(RDataflowDocument metric)
        {
            StartActions = metric.Actions.Where(x => x.ItemData is DataflowItemDataSourceSqlQuery);
            // First throws when no action carries metric item data.
            PlotAction = metric.Actions.First(x => x.ItemData is DataflowItemDataMetricBase);
            // Input item data of any other type leaves RequestLayout null.
            RequestLayout = metric.GetRDataflowInput().ItemData is DataflowItemDataRestRequest info? info.Parameters : null;
            Document = FlowWithDepdentMaps();
        }

        public PlotMapsGenerationWrapper(RDataflowDocument document,PlotType plotType)
        {
            StartActions = document.Actions.Where(x => x.ItemData is DataflowItemDataSourceDatabase);
            PlotAction = document.Actions.First(x=>x.TemplateType == FlowActionTemplateType.Visualization);
            RequestLayout = document.GetRDataflowInput().ItemData is DataflowItemDataRestRequest info? info.Parameters : null;
            Document = FlowWithDepdentMaps();
        }

        public IEnumerable<FlowDocumentItemAction> StartActions { get; }
        public FlowDocumentItemAction PlotAction { get; }
        public FlowDocument Document { get; }
        public RecordLayout RequestLayout { get; }

        private DataflowDocument FlowWithDepdentMaps()
        {
            var doc = new DataflowDocument();

            var plotDestinationElements = PlotAction.InboundMeta.Referenced["Input"].Elements;

            // create one map for each element in the Plot input layout
            plotDestinationElements.Cast<IMetaElement>().ForEach(element =>
            {
                // At least one start action is required, because every map takes its source from
                // the first one. Elements are matched by name, for example Query.Output.Date maps
                // to Plot.Input.Date.
                var startPath = $"{StartActions.First().Name}.{"Output"}.{element.Name}";
                var endPath = $"{PlotAction.Name}.{"Input"}.{element.Name}";

                doc.Maps.Add(startPath, endPath, MapType.Data);
            });

            return doc;
        }
    }
}
