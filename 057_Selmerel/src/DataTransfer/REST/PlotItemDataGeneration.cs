/*
 * Creates the visualization item used to draw a graph from the output of the previous action.
 * Bubble and scatter plots get a basic plot item, and every other plot type gets a distribution
 * plot item. Both are named "GraphItemData", keep the given plot properties and do not save the
 * plot. Their layout is a flat record built from the previous action's outbound elements, limited
 * to an optional list of names.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Visualization;

namespace Selmerel.DataTransfer.REST
{
    public class PlotItemDataGeneration
    {
        private readonly IMetaObject PrecedingActionOutboundMeta;
        private readonly List<string> ElementsToAdd;

        public PlotItemDataGeneration(IMetaObject precedingActionOutboundMeta, List<string> elementsToAdd)
        {
            PrecedingActionOutboundMeta = precedingActionOutboundMeta;
            ElementsToAdd = elementsToAdd;
        }

        internal DataflowItemDataVisualization GetGraphItemData(PlotPropertiesBase plotProperties)
        {
            // Only Bubble and Scatter choose BasicPlotItemData; every other plot type goes to the
            // distribution plot item.
            var Result = plotProperties.plotType is PlotType.Bubble or PlotType.Scatter
                ? BasicPlotItemData(plotProperties)
                : DistributionPlotItemData(plotProperties);

            return Result;
        }

        private DataflowItemDataVisualization DistributionPlotItemData(PlotPropertiesBase plotProperties)
        {
            return new DataflowItemDataDistributionPlots()
            {
                Name = "GraphItemData",
                Layout = GetPlotLayout(),
                PlotProperties = plotProperties,
                SavePlotCheckBox = false
            };
        }

        private DataflowItemDataVisualization BasicPlotItemData(PlotPropertiesBase plotProperties)
        {
            return new DataflowItemDataBasicPlots()
            {
                Name = "GraphItemData",
                Layout = GetPlotLayout(),
                PlotProperties = plotProperties,
                SavePlotCheckBox = false
            };
        }

        private BaseLayout GetPlotLayout()
        {
            var flatGraphMeta = new MetaObject("GraphItemData");

            // Only top-level MetaElements are copied, with their names and data types. When there
            // is no preceding meta, the layout is an empty "GraphItemData" record.
            PrecedingActionOutboundMeta?.Elements.OfType<MetaElement>().ForEach(element =>
            {
                if (CanAddElement(element.Name))
                    flatGraphMeta.AddElement(element.Name, element.DataType, null);
            });

            return new RecordLayout(flatGraphMeta);
        }

        /// <summary>
        /// A null list allows every element; an empty list allows none, and names must match
        /// exactly.
        /// </summary>
        private bool CanAddElement(string name) =>
            ElementsToAdd == null || ElementsToAdd.Contains(name);
    }
}
