/*
 * Builds the visualization item data for a plot action from chosen plot properties and the
 * outbound metadata of the preceding action. GetGraphItemData picks a basic-plot item for scatter
 * and line plots and a distribution-plot item for any other type, and both get the same kind of
 * record layout. That layout is a flat meta object named "GraphItemData" holding the preceding
 * action's elements, filtered by the element-name list given at construction.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;

namespace Selmerel.DataTransfer;

public class PlotItemDataGeneration
{
    private IMetaObject PrecedingActionOutboundMeta;
    private List<string> ElementsToAdd;

    public PlotItemDataGeneration(IMetaObject precedingActionOutboundMeta, List<string> elementsToAdd)
    {
        this.PrecedingActionOutboundMeta = precedingActionOutboundMeta;
        this.ElementsToAdd = elementsToAdd;
    }

    internal DataflowItemDataVisualization GetGraphItemData(PlotPropertiesBase plotProperties)
    {
        DataflowItemDataVisualization graphItemData;

        switch (plotProperties.plotType)
        {
            case PlotType.Scatter:
            case PlotType.Line:

                graphItemData = BasicPlotItemData(plotProperties);

                break;
            default:
                // Any plot type other than Scatter and Line lands here, so it gets the
                // distribution item.
                graphItemData = DistributionPlotItemData(plotProperties);
                break;
        }

        return graphItemData;
    }

    private DataflowItemDataVisualization DistributionPlotItemData(PlotPropertiesBase plotProperties)
    {
        var graphItemData = new DataflowItemDataDistributionPlots
        {
            Name = "GraphItemData",
            Layout = GetPlotLayout(),
            PlotProperties = plotProperties,
            SavePlotCheckBox = false,
        };

        return graphItemData;
    }

    private DataflowItemDataVisualization BasicPlotItemData(PlotPropertiesBase plotProperties)
    {
        var graphItemData = new DataflowItemDataBasicPlots
        {
            Name = "GraphItemData",
            Layout = GetPlotLayout(),
            PlotProperties = plotProperties,
            SavePlotCheckBox = false
        };

        return graphItemData;
    }

    private BaseLayout GetPlotLayout()
    {
        var flatGraphMeta = new MetaObject("GraphItemData");

        // With no preceding meta the null-conditional skips the loop and the layout has no
        // elements; only elements that are MetaElement instances are copied, and only by name and
        // data type.
        PrecedingActionOutboundMeta?.Elements.OfType<MetaElement>().ForEach(element =>
        {
            if (CanAddElement(element.Name))
            {
                flatGraphMeta.AddElement(element.Name, element.DataType);
            }
        });

        var layout = new RecordLayout(flatGraphMeta);

        return layout;
    }

    private bool CanAddElement(string name)
    {
        // A null list means no filter, so every element is added, while an empty list adds none.
        return ElementsToAdd == null || ElementsToAdd.Contains(name);
    }
}
