/*
 * Defines a step that renders incoming records as an HTML table through TableProcessor. Its
 * display meta holds an "Input" referenced object mirroring each record field of the layout as a
 * write-only element, plus the outbound objects. The table's column names come from the layout's
 * field headers.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Visualization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

/// <summary>
/// This Dataflow Item is used for Table Rendering using HTML. It requires Metric Properties
/// to checked since that is being used to set the render properties;
/// </summary>
[FlowTemplateName("Table")]
public class DataflowItemDataTable : DataflowItemDataMetricBase
{
    public DataflowItemDataTable()
    {
        // TableProcessor casts MetricProperties to TableMetricProperties to read the header, so
        // this type must be kept.
        MetricProperties = new TableMetricProperties();
    }

    public override FieldPropertyTypes[] SupportedFieldProperties => new[]
    {
        FieldPropertyTypes.Name,
        FieldPropertyTypes.Header,
        FieldPropertyTypes.DataType
    };

    public override IReadOnlyList<DataType> SupportedDataTypes => DataTypeExtensionMethods.AllTypes;

    public override LayoutBuildingModes SupportedLayoutBuildingModes => LayoutBuildingModes.Default;

    public override bool IsDestination => false;

    public override FlowActionTemplateType TemplateType => FlowActionTemplateType.SetTransformation;

    protected override void AddInboundObjects(MetaObject meta)
    {
        // Each record field becomes an element that can be written but not read; TableProcessor
        // looks this object up by the name "Input".
        var referencedX = new MetaObject("Input");

        Layout.Fields
              .OfType<RecordField>()
              .ForEach(x => referencedX.Elements.Add
               (
                   new MetaElement(x.Name, x.DataType)
                   {
                       CanWrite = true,
                       CanRead = false
                   }
               ));
        meta.Referenced.Add(referencedX);

    }

    /// <summary>
    /// Gets the Html table column names.
    /// </summary>
    internal IEnumerable<string> GetColumnNames()
    {

        return Layout.Fields.GetHeaders();
    }

    /// <summary>
    /// Rebuilds the display meta on every call and replaces the cached _DisplayMeta.
    /// </summary>
    protected override void BuildDisplayMeta()
    {
        var meta = new MetaObject(Name);
        AddInboundObjects(meta);
        AddOutboundObjects(meta);
        _DisplayMeta = meta;
    }

    public override IProcessor CreateProcessor(DataflowRuntimeContext context)
    {
        return new TableProcessor(this, context);
    }
}
