/*
 * Configures a blocking dataflow item that plots time-series data, builds its metadata and checks
 * its field choices before a run. The inbound, outbound and display meta objects are built on
 * first use and cached in the base class fields; the display meta joins the inbound and outbound
 * objects. CreateProcessor picks a script-based or direct processor from the plot properties.
 * Verify reads Tindex, which GetModifiedLayout or SetTimeIndex sets, so index checks compare
 * against the time field recorded by whichever of them ran last.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Visualization;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("TimeSeriesPlots")]
public class DataflowItemDataTimeSeriesPlots : DataflowItemDataVisualization, INeedsTimeSeriesVariable,ISupportsScope,ISupportsAnalytics
{
    /// <summary>
    /// Defaults to seasonal plot properties; the plot type in these properties names the inbound
    /// child object and selects the verification path and the output headers.
    /// </summary>
    public override PlotPropertiesBase PlotProperties { get; set; } = new SeasonalPlotProperties();

    public bool HasTimeVariable { get; set; } = true;

    public DataflowItemDataTimeSeriesPlots() 
    {
        Layout = new RecordLayout();
    }

    public override FieldPropertyTypes[] SupportedFieldProperties => new[]
    {
        FieldPropertyTypes.Name,
        FieldPropertyTypes.DataType,
        FieldPropertyTypes.IsTimeVariable,
        FieldPropertyTypes.Calculation
    };

    #region Metadata
    public override IMetaObject InboundMeta
    {
        get
        {
            // Built once and cached; OnRenamed replaces the cached object so it carries the new
            // name.
            if (_InboundMeta is null)
            {
                _InboundMeta = new MetaObject(Name);
                AddInboundObjects(_InboundMeta);
            }

            return _InboundMeta;
        }
    }

    public override IMetaObject DisplayMeta
    {
        get
        {
            if (_DisplayMeta is null)
            {
                BuildDisplayMeta();
            }

            return _DisplayMeta;
        }
    }

    public override IMetaObject OutboundMeta
    {
        get
        {
            if (_OutboundMeta is null)
            {
                _OutboundMeta = new MetaObject(Name);
                AddOutboundObjects(_OutboundMeta);
            }

            return _OutboundMeta;
        }
    }
    #endregion

    public override bool SupportsTreeLayout => false;
    public override bool IsBlocking => true;
    
    /// <summary>
    /// Copies every field in order, retyping the time-variable field as Date and storing its
    /// position in Tindex. For fields Sales, Month (time), Region, the result is Sales, Month as
    /// Date, Region, and Tindex becomes 1. If several fields are marked as time variables, the last
    /// one sets Tindex.
    /// </summary>
    public DelimitedLayout GetModifiedLayout(BaseLayout layout)
    {
        var modifiedLayout = new DelimitedLayout();
        int index = 0;
        foreach (RecordField recordField in layout.Meta.Elements)
        {
            if (recordField.IsTimeVariable)
            {
                modifiedLayout.AddField(recordField.Name, DataType.Date);
                Tindex = index;
            }
            else
            {
                modifiedLayout.AddField(recordField.Name, recordField.DataType);
            }
            index += 1;
        }
        return modifiedLayout;
    }
    
    /// <summary>
    /// Builds a separate meta object with the same inbound and outbound objects, so the display
    /// meta shares no instance with the cached inbound or outbound meta.
    /// </summary>
    private void BuildDisplayMeta()
    {
        var meta = new MetaObject(Name);

        // add input elements to display meta
        AddInboundObjects(meta);

        // add reference objects to display meta
        AddOutboundObjects(meta);

        _DisplayMeta = meta;
    }

    /// <summary>
    /// Rebuilds the inbound meta object and renames the references in calculated fields to the new meta object name.
    /// </summary>
    protected override void OnRenamed(string oldName, string newName)
    {
        base.OnRenamed(oldName, newName);

        // Rebuilt before the expressions are rewritten, so the inbound meta takes the new Name.
        _InboundMeta = new MetaObject(Name);
        AddInboundObjects(_InboundMeta);

        // renaming references in expressions
        foreach (var field in Layout.Fields.Cast<BaseField>().Where(field => !string.IsNullOrWhiteSpace(field.Expression)))
        {
            field.Expression = RenameExpressionPaths(field.Expression, oldName, newName);
        }
    }

    private void AddOutboundObjects(MetaObject meta)
    {
        MetaObject output = new MetaObject("Output");

        // FilePath is exposed only when plots are saved, so expressions can refer to it only in
        // that case.
        if (SavePlotCheckBox)
        {
            output.AddElement("FilePath", DataType.String);
        }

        meta.Referenced.Add(output);

    }
    private void AddInboundObjects(MetaObject meta)
    {
        BuildMeta(meta);
    }
    
    void BuildMeta(MetaObject meta)
    {
        // Inbound elements are the layout fields, nested under a child object named after the plot
        // type, which puts the plot type into every inbound path.
        var childMeta = MetaObjectBuilder.Build(Layout.Meta);

        var childElement = new MetaObject(childMeta, PlotProperties.plotType.ToString());
        meta.Referenced.Add(childElement);
    }

    public override IProcessor CreateProcessor(DataflowRuntimeContext context)
    {
        
        // Plot types that need script processing get the transformation processor; all others read
        // the layout meta directly.
        if (PlotProperties.NeedsScriptProcessing)
        {
            return new TimeSeriesPlotsTransformationProcessor(context, this);
        }
        return new TimeSeriesPlotsProcessor(context, this, Layout.Meta);
    }
    
    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);

        // Stops if the base checks already left messages under this item's Name, so plot-specific
        // messages are added only to an otherwise valid item.
        if (verifier.Messages.ContainsKey(Name) && verifier.Messages[Name].Count > 0) 
        {
            return;
        }

        if (!IsTimeVariableSet())
        {
            verifier.AddError(name,Localizable.Messages.IsTimeVariableNotSet.Text);
            return;
        }

        var plotType = PlotProperties.plotType;
        // Only the time-series line plot has lower and upper bound fields; every other plot type
        // checks one data field through its properties' runtime type.
        switch (plotType)
        {
            case PlotType.TimeSeriesLine:
                VerifyTSLineLayout(name, verifier);
                break;
            default:
                VerifyPlotLayout(name, verifier, PlotProperties.GetType());
                return;
        }
    }

    private void VerifyPlotLayout(string name, FlowDocumentVerifier verifier,Type plotProperty)
    {
        // Used through dynamic so DataIndex can be read and reset whatever concrete properties
        // type is configured.
        dynamic p = Convert.ChangeType(PlotProperties, plotProperty);
        int DataIndex = p.DataIndex;
        // An index past the end of the field list, for example 5 with 3 fields, is reset to 0 on p
        // before checking, so a shrunken layout falls back to the first field.
        if (DataIndex >= Layout.Fields.Count)
        {
            dynamic dt = p;
            dt.DataIndex = 0;
            p = dt;
            DataIndex = 0;
        }

        if (!CompareTimeIndex(DataIndex, "Data", name, verifier))
        {
            return;
        }
        
        var dataType = Layout.Fields[DataIndex].DataType;
        // A non-numeric data field is reported, but nothing is checked after it here.
        if (!dataType.Equals(DataType.Real) && !dataType.Equals(DataType.Integer) && !dataType.Equals(DataType.Decimal))
        {
            BaseField field = Layout.Fields[DataIndex];
            verifier.AddMessage(name, string.Format(Localizable.Messages.AnalyticsNonNumericData.Text, field));
        }

    }
    
    private void VerifyTSLineLayout(string name, FlowDocumentVerifier verifier)
    {
        var properties = (TimeSeriesLineProperties)PlotProperties;
        int DataIndex = properties.DataIndex;
        int LowerBoundIndex = properties.LowerBoundIndex;
        int UpperBoundIndex = properties.UpperBoundIndex;
        // Each stored index that is out of range is reset to 0 both locally and on the properties;
        // with two fields and all three indices out of range, all become 0 and the equality checks
        // below report the clash.
        if (DataIndex >= Layout.Fields.Count)
        {
            DataIndex = properties.DataIndex = 0;
        }

        if (LowerBoundIndex >= Layout.Fields.Count)
        {
            LowerBoundIndex = properties.LowerBoundIndex = 0;
        }

        if (UpperBoundIndex >= Layout.Fields.Count)
        {
            UpperBoundIndex = properties.UpperBoundIndex = 0;
        }

        // The checks run in a fixed order and return on the first failure, so each run reports at
        // most one problem: time index clash, then equal fields, then non-numeric types.
        if (!CompareTimeIndex(DataIndex, "Data", name, verifier))
        {
            return;
        }

        if (!CompareTimeIndex(LowerBoundIndex, "Lower_Bound", name, verifier))
        {
            return;
        }

        if (!CompareTimeIndex(UpperBoundIndex, "Upper_Bound", name, verifier))
        {
            return;
        }

        if (DataIndex == LowerBoundIndex)
        {
            verifier.AddMessage(name , string.Format(Localizable.Messages.ScatterPlotFieldsCannotBeSame.Text, "Data" , "Lower_Bound"));
            return;
        }

        if (DataIndex == UpperBoundIndex) 
        {
            verifier.AddMessage(name, string.Format(Localizable.Messages.ScatterPlotFieldsCannotBeSame.Text, "Data", "Upper_Bound"));
            return;
        }

        if (LowerBoundIndex == UpperBoundIndex)
        {
            verifier.AddMessage(name , string.Format(Localizable.Messages.ScatterPlotFieldsCannotBeSame.Text, "Lower_Bound" , "Upper_Bound"));
            return;
        }

        var dataType = Layout.Fields[DataIndex].DataType;
        if (!dataType.Equals(DataType.Real) && !dataType.Equals(DataType.Integer) && !dataType.Equals(DataType.Decimal))
        {
            BaseField field = Layout.Fields[DataIndex];
            verifier.AddMessage(name, string.Format(Localizable.Messages.AnalyticsNonNumericData.Text, field));
            return;
        }

        dataType = Layout.Fields[LowerBoundIndex].DataType;
        if (!dataType.Equals(DataType.Real) && !dataType.Equals(DataType.Integer) && !dataType.Equals(DataType.Decimal))
        {
            BaseField field = Layout.Fields[LowerBoundIndex];
            verifier.AddMessage(name, string.Format(Localizable.Messages.AnalyticsNonNumericData.Text, field));
            return;
        }
        dataType = Layout.Fields[UpperBoundIndex].DataType;
        if (!dataType.Equals(DataType.Real) && !dataType.Equals(DataType.Integer) && !dataType.Equals(DataType.Decimal))
        {
            BaseField field = Layout.Fields[UpperBoundIndex];
            verifier.AddMessage(name, string.Format(Localizable.Messages.AnalyticsNonNumericData.Text, field));
            return;
        }


    }

    /// <summary>
    /// Returns false and adds a message when the chosen field is the recorded time field, since a
    /// field can't be both the time axis and a plotted value; for Tindex 1 and a data index of 1
    /// the check fails.
    /// </summary>
    private bool CompareTimeIndex (int index , string field,string name , FlowDocumentVerifier verifier) 
    {
        if (index == Tindex) 
        {
            string propertyName = EnumProcessor.GetDescription(FieldPropertyTypes.IsTimeVariable);
            verifier.AddMessage(name, string.Format(Localizable.Messages.ScatterPlotFieldsCannotBeSame.Text, propertyName , field));
            return false;
        }
        return true;
    }

    /// <summary>
    /// Reads the IsTimeVariable flag on the layout fields and does not depend on Tindex.
    /// </summary>
    public bool IsTimeVariableSet()
    {
        foreach (RecordField field in Layout.Fields)
        {
            if (field.IsTimeVariable)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Builds the output columns for the current plot type: decomposition gives Time and Data,
    /// autocorrelation gives only Data, and any other plot type yields an empty layout.
    /// </summary>
    public DelimitedLayout AddOutputLayoutHeaders(BaseLayout layout)
    {
        var modifiedLayout = new DelimitedLayout();
        switch (PlotProperties.plotType)
        {
            case PlotType.Decomposition:
                AddDecompositionPlotLayout(modifiedLayout);
                break;
            case PlotType.Autocorrelation:
                AddAutocorrelationPlotLayout(modifiedLayout);
                break;
        }

        return modifiedLayout;
    }

    private void AddDecompositionPlotLayout(DelimitedLayout modifiedLayout)
    {
        modifiedLayout.AddField("Time" , DataType.String);
        modifiedLayout.AddField("Data" , DataType.Real);
        return;
    }

    private void AddAutocorrelationPlotLayout(DelimitedLayout modifiedLayout)
    {
        modifiedLayout.AddField("Data", DataType.Real);
    }
    /// <summary>
    /// Position of the time-variable field in the layout, set by GetModifiedLayout or SetTimeIndex
    /// and read by CompareTimeIndex.
    /// </summary>
    public int Tindex { get; set; }

    public TimeFrequency TimeFrequencyType { get; set; }
    
    public TimeFrequency AggregateFrequencyType { get; set; }
    public TimeSeriesAggregateType AggregateType  { get; set; } 

    public void SetTimeIndex(int index)
    {
        Tindex = index;
    }
}
