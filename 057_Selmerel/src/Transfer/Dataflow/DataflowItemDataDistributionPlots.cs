/*
 * Histogram-style distribution plot item that blocks the flow and runs through PlotHelper's
 * distribution-plot processor. It publishes its layout as an "Input" metadata reference, which is
 * rebuilt under the new name on rename, and field expressions are rewritten at the same time.
 * Category indexes for sorting are positions in the first referenced object of InboundMeta,
 * filtered by plot type through IgnoreField.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using Selmerel.Core;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("Histogram")] 
public class DataflowItemDataDistributionPlots : DataflowItemDataVisualization, ISupportsScope
{
    public DataflowItemDataDistributionPlots()
    {
        PlotProperties = new HistogramProperties();
    }

    public override bool SupportsTreeLayout => false;
    public override bool IsBlocking => true;

    protected override void OnRenamed(string oldName, string newName)
    {
        base.OnRenamed(oldName, newName);

        // The old meta object is dropped and rebuilt under the new Name before any expressions are
        // rewritten.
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
        var modifiedMeta = MetaObjectBuilder.Build(Layout.Meta);

        MetaObject inputMeta = new MetaObject(modifiedMeta, "Input");
        
        meta.Referenced.Add(inputMeta);
    }

    public override IProcessor CreateProcessor(DataflowRuntimeContext context)
    {
        return PlotHelper.CreateDistributionPlotProcessor(context, this);
    }

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);
    }

    public override int[] GetCategoryFieldIndexes()
    {
        var categoryFieldIndexes = new List<int>();

        if (!PlotProperties.NeedsSorting)
        {
            return categoryFieldIndexes.ToArray();
        }

        // IgnoreField compares by name against a Layout field, while the index collected is the
        // position in this referenced metadata object.
        for (int fieldCounter = 0; fieldCounter < InboundMeta.GetReferencedAt(0).Elements.Count; fieldCounter++)
        {
            var field = InboundMeta.GetReferencedAt(0).Elements[fieldCounter];

            if (!IgnoreField(field.Name))
            {
                categoryFieldIndexes.Add(fieldCounter);
            }
        }

        return categoryFieldIndexes.ToArray();
    }

    /// <summary>
    /// Radar plots keep only the field whose name matches their category field, and symmetry plots
    /// keep only their data field; other plot types keep every field. For a radar plot over [Sales,
    /// Region, Year] with category field Region, the result is [1].
    /// </summary>
    private bool IgnoreField(string fieldname)
    {
        if (PlotProperties.plotType == PlotType.Radar)
        {
            var category = ((RadarProperties)PlotProperties).CategoryIndex;
            return !fieldname.Equals((Layout.Fields[category]).Name);
        }
        else if (PlotProperties.plotType == PlotType.Symmetry)
        {
            var category = ((SymmetryProperties)PlotProperties).DataIndex;
            return !fieldname.Equals((Layout.Fields[category]).Name);
        }
        return false;
    }
}
