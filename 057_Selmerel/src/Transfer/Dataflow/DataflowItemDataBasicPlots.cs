/*
 * Scatter-plot dataflow item that blocks the flow, exposes its layout as an "Input" metadata
 * reference and hands execution to PlotHelper's basic-plot processor. Renaming rebuilds that
 * inbound metadata under the new name and rewrites field expressions that mention the old name.
 * GetCategoryFieldIndexes and AddLayoutHeaders both read indexes from ScatterProperties to pick
 * layout fields, so PlotProperties must hold that type whenever they run.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using Selmerel.Core;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("ScatterPlot")]
public class DataflowItemDataBasicPlots : DataflowItemDataVisualization, ISupportsScope
{
    /// <summary>
    /// When set, the output layout gets a string "Data" column instead of the category field, and
    /// no category index is reported for sorting.
    /// </summary>
    public bool ContainsSizeOnly;

    public DataflowItemDataBasicPlots()
    {
        PlotProperties = new ScatterProperties();
    }

    public override bool SupportsTreeLayout => false;

    public override bool IsBlocking => true;

    protected override void OnRenamed(string oldName, string newName)
    {
        base.OnRenamed(oldName, newName);

        // A new meta object named after the current Name replaces the old one before the "Input"
        // reference is attached to it.
        _InboundMeta = new MetaObject(Name);
        AddInboundObjects(_InboundMeta);

        foreach (var field in Layout.Fields.Cast<BaseField>().Where(field => !string.IsNullOrWhiteSpace(field.Expression)))
        {
            field.Expression = RenameExpressionPaths(field.Expression, oldName, newName);
        }
    }

    private void AddOutboundObjects(MetaObject meta)
    {
        var output = new MetaObject("Output");

        output.AddElement("HtmlText", DataType.String, null);

        if (SavePlotCheckBox)
        {
            output.AddElement("FilePath", DataType.String, null);
        }

        meta.Referenced.Add(output);
    }

    private void AddInboundObjects(MetaObject meta)
    {
        BuildMeta(meta);
    }

    private void BuildMeta(MetaObject meta)
    {
        // Input wraps what MetaObjectBuilder produces from the current layout meta, so it reflects
        // the layout as it is at the time of this call.
        var modifiedMeta = MetaObjectBuilder.Build(Layout.Meta);

        MetaObject inputMeta = new MetaObject(modifiedMeta, "Input");
        meta.Referenced.Add(inputMeta);
    }
    
    public override int[] GetCategoryFieldIndexes()
    {
        var categoryFieldIndexes = new List<int>();

        // Only plots that need sorting report category fields; otherwise, and also when
        // ContainsSizeOnly is set, the result is an empty array.
        if (!PlotProperties.NeedsSorting)
        {
            return categoryFieldIndexes.ToArray();
        }

        if (ContainsSizeOnly)
        {
            return categoryFieldIndexes.ToArray();
        }

        if (((ScatterProperties)PlotProperties).IncludeCategories)
        {
            var category = ((ScatterProperties)PlotProperties).CategoryIndex;
            categoryFieldIndexes.Add(category);
        }
        return categoryFieldIndexes.ToArray();
    }

    public override IProcessor CreateProcessor(DataflowRuntimeContext context)
    {
        return PlotHelper.CreateBasicPlotProcessor(context, this);
    }

    /// <summary>
    /// Columns follow a fixed order: X, Y, optional size, then either "Data" or the category field.
    /// For X=0, Y=2, no size and CategoryIndex 3, the result holds fields 0, 2 and 3 with their
    /// names and types. Each index must point into Layout.Fields.
    /// </summary>
    public override DelimitedLayout AddLayoutHeaders()
    {
        var layout = new DelimitedLayout();

        var scatterProperties = (ScatterProperties)PlotProperties;

        var field = Layout.Fields[scatterProperties.XAxisIndex];
        
        layout.AddField(field.Name, field.DataType);
        
        field = Layout.Fields[scatterProperties.YAxisIndex];

        layout.AddField(field.Name, field.DataType);

        if (scatterProperties.IncludeSize)
        {
            field = Layout.Fields[scatterProperties.CircleSizeIndex];

            layout.AddField(field.Name, field.DataType);
        }
        
        if (ContainsSizeOnly)
        {
            layout.AddField("Data", DataType.String);
        }
        else if (scatterProperties.IncludeCategories)
        {
            field = Layout.Fields[scatterProperties.CategoryIndex];

            layout.AddField(field.Name, field.DataType);
        }

        return layout;
    }

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);
    }
}
