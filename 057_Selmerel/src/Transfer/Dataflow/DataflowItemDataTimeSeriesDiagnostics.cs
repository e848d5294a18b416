/*
 * Configures a dataflow step that runs a selected set of time series diagnostic tests, either
 * before or after model estimation. DiagnosticsType is the switch for the whole class. It picks
 * the template type and decides which field properties can be edited. It decides whether the input
 * layout is mapped by the user or rebuilt from Residuals/Fitted columns, and which tests add
 * output metadata. Inbound, outbound and display metadata are built from SupportedTests and the
 * Perform flags on first access, then kept in backing fields. GetModifiedLayout records the
 * positions of the time and response columns, and CreateProcessor passes this object to the
 * processor.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("Time Series Diagnostics")]
public class DataflowItemDataTimeSeriesDiagnostics : DataflowItemDataAnalytics, INeedsTimeSeriesVariable, ISupportsDisablingColumns
{
    /// <summary>
    /// Zero-based position of the time-variable column, set by GetModifiedLayout; it keeps its
    /// previous value if no field is flagged.
    /// </summary>
    public int Tindex { get; set; }
    /// <summary>
    /// Each entry holds its own Perform flag, estimation type and output metadata. GetProperty
    /// takes the first entry whose Property matches, and the checked lists below follow this
    /// array's order.
    /// </summary>
    public TimeSeriesDiagnosticsTestProperties[] SupportedTests = { new ShapiroWilkTestProperties(), new AugmentedDickeyFullerTestProperties(), new PhillipsPerronTestProperties(), new LagrangeMultiplierTestProperties(), 
        new DurbinWatsonTestProperties(), new ChowTestProperties(), new GrangerCausalityTestProperties(), new BreuschGodfreyTestProperties(), new LagSelectionStatisticProperties() ,new TheilUStatisticProperties() ,new PortmanteauTestProperties()};
    /// <summary>
    /// ToggleDiagnosticsType leaves this true only in pre-estimation mode.
    /// </summary>
    public bool HasTimeVariable { get; set; } = true;
    public DataflowItemDataTimeSeriesDiagnostics()
    {
        Layout = new RecordLayout();
    }
    public int ResponseVariableIndex { get; set; }
    public DiagnosticsType DiagnosticsType { get; set; }

    /// <summary>
    /// Any mode other than PreEstimation, including Both, maps to post-analytics testing.
    /// </summary>
    public override FlowActionTemplateType TemplateType =>
        DiagnosticsType == DiagnosticsType.PreEstimation ? FlowActionTemplateType.PreAnalyticsTesting : FlowActionTemplateType.PostAnalyticsTesting;

    /// <summary>
    /// Recomputed on every read, in SupportedTests order; tests marked Both appear here and in
    /// PostestimationCheckedTests.
    /// </summary>
    [XmlIgnore]
    public List<bool> PreestimationCheckedTests =>
        SupportedTests
            .Where(x => x.TestEstimationType == DiagnosticsType.PreEstimation || x.TestEstimationType == DiagnosticsType.Both)
            .Select(x => x.Perform)
            .ToList();

    [XmlIgnore]
    public List<bool> PostestimationCheckedTests =>
        SupportedTests
            .Where(x => x.TestEstimationType == DiagnosticsType.PostEstimation || x.TestEstimationType == DiagnosticsType.Both)
            .Select(x => x.Perform)
            .ToList();


    public TimeFrequency TimeFrequencyType { get; set; }

    public TimeSeriesAggregateType AggregateType { get; set; }

    public TimeFrequency AggregateFrequencyType { get; set; }

    /// <summary>
    /// Evaluated on each read, so it follows the current mode.
    /// </summary>
    public override FieldPropertyTypes[] SupportedFieldProperties => GetSupportedFieldProperties();


    public override bool SupportsTreeLayout => false;

    public override bool IsBlocking => true;

    /// <summary>
    /// Built only while _InboundMeta is null; after that, changes to the mode or the Perform flags
    /// do not alter the object returned here.
    /// </summary>
    public override IMetaObject InboundMeta
    {
        get
        {
            if (_InboundMeta == null)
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
            // Building display metadata runs AddInboundObjects, which in post-estimation mode
            // clears and refills Layout.
            if (_DisplayMeta == null) BuildDisplayMeta();
            return _DisplayMeta;
        }
    }

    public override IMetaObject OutboundMeta
    {
        get
        {
            if (_OutboundMeta == null)
            {
                _OutboundMeta = new MetaObject(Name);
                AddOutbound(_OutboundMeta);
            }

            return _OutboundMeta;
        }
    }

    public void SetPerform(TimeSeriesDiagnosticsTestType type, bool check)
    {
        // The type must be present in SupportedTests; otherwise GetProperty returns null and this
        // assignment throws.
        var property = GetProperty(type);
        property.Perform = check;
    }

    public string GetDescription(TimeSeriesDiagnosticsTestType type)
    {
        var property = GetProperty(type);
        return property.Description;
    }
    public string GetRequirement(TimeSeriesDiagnosticsTestType type)
    {
        var property = GetProperty(type);
        return property.Requirement;
    }

    /// <summary>
    /// Fields are cleared because the two modes use different layouts: pre-estimation fields are
    /// mapped by the user, while post-estimation fields are generated in AddInboundObjects.
    /// </summary>
    public void ToggleDiagnosticsType(DiagnosticsType type)
    {
        DiagnosticsType = type;

        HasTimeVariable = DiagnosticsType == DiagnosticsType.PreEstimation;
        Layout.ClearFields();
    }

    public TimeSeriesDiagnosticsTestProperties GetProperty(TimeSeriesDiagnosticsTestType type)
    {
        // Yields null when no entry matches.
        var prop =  SupportedTests.Where(x => x.Property.Equals(type)).FirstOrDefault();
        return prop;
    }

    /// <summary>
    /// Uses exact equality, so tests marked Both are left out unless type is Both itself, unlike
    /// the checked lists and the metadata builders.
    /// </summary>
    public TimeSeriesDiagnosticsTestType[] GetDiagnosticTests(DiagnosticsType type)
    {
        return SupportedTests.Where(x => x.TestEstimationType.Equals(type)).Select(x => x.Property).ToArray();
    }

    
    /// <summary>
    /// Pre-estimation exposes the time, response and calculation flags. Post-estimation exposes
    /// only name and type, and DisabledFieldProperties then disables even those.
    /// </summary>
    public FieldPropertyTypes[] GetSupportedFieldProperties()
    {
        if (DiagnosticsType == DiagnosticsType.PreEstimation)
        {
            return new[]
            {
                FieldPropertyTypes.Name, 
                FieldPropertyTypes.DataType, 
                FieldPropertyTypes.IsTimeVariable,
                FieldPropertyTypes.IsResponseVariable,
                FieldPropertyTypes.Calculation
            };
        }

        return new[]
        {
            FieldPropertyTypes.Name,
            FieldPropertyTypes.DataType 
        };
    }
    

    /// <summary>
    /// In post-estimation mode the layout is regenerated from the selected tests. For example, if
    /// one performed test has HasResiduals and another has HasFitted, the layout becomes Residuals
    /// then Fitted, both Real. If no test is selected, the layout is empty. Pre-estimation fields
    /// are left as the user mapped them.
    /// </summary>
    void AddInboundObjects(MetaObject meta)
    {
        if (DiagnosticsType == DiagnosticsType.PostEstimation)
        {
            var testsToPerform = SupportedTests.Where(x => (x.TestEstimationType.Equals(DiagnosticsType) || x.TestEstimationType.Equals(DiagnosticsType.Both)) && x.Perform).ToList();
            
            Layout.ClearFields();
            if (testsToPerform.Any(x => x.HasResiduals))
            {
                Layout.AddField("Residuals", DataType.Real);
            }
            if (testsToPerform.Any(x => x.HasFitted))
            {
                Layout.AddField("Fitted", DataType.Real);
            }
        }
        
        var inputMetaObject = MetaObjectBuilder.Build(Layout.Meta);
        
        var metaObject = new MetaObject(inputMetaObject, "Input");
        meta.Referenced.Add(metaObject);
    }
    /// <summary>
    /// Adds one child per selected test that matches the current mode or Both, in SupportedTests
    /// order; with nothing selected, Output has no children.
    /// </summary>
    void AddOutbound(MetaObject meta)
    {
        
        var outputParent = new MetaObject("Output");
        var testsToPerform = SupportedTests.Where(x => (x.TestEstimationType.Equals(DiagnosticsType) || x.TestEstimationType.Equals(DiagnosticsType.Both)) && x.Perform).ToList();
        
        foreach (var property in testsToPerform)
        {
            outputParent.Children.Add(property.OutBoundMeta);
        }

        meta.Referenced.Add(outputParent);
    }
    /// <summary>
    /// Combines the inbound and outbound parts in one object and assigns the cache directly, so
    /// each call replaces _DisplayMeta.
    /// </summary>
    public void BuildDisplayMeta()
    {
        var _meta = new MetaObject(Name);

        AddInboundObjects(_meta);


        AddOutbound(_meta);



        _DisplayMeta = _meta;
    }

    /// <summary>
    /// The time column is always emitted as Date, whatever its declared type. If several fields
    /// carry a flag, the last one wins. For example, fields Date(time), Sales(response), Price give
    /// Tindex 0 and ResponseVariableIndex 1.
    /// </summary>
    public override DelimitedLayout GetModifiedLayout(BaseLayout layout)
    {
        var delimitedLayout = new DelimitedLayout();
        var index = 0;
        foreach (var field in layout.Meta.Elements.Cast<RecordField>())
        {
            if (field.IsTimeVariable)
            {
                delimitedLayout.AddField(field.Name, DataType.Date);
                Tindex = index;
            }
            else
            {
                delimitedLayout.AddField(field.Name, field.DataType);
            }

            if (field.IsResponseVariable)
            {
                ResponseVariableIndex = index;
            }

            index++;
        }

        return delimitedLayout;
    }


    public override IProcessor CreateProcessor(DataflowRuntimeContext context)
    {
        return new TimeSeriesDiagnosticsTransformationProcessor(context, this);
    }

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);

        // Stops if messages already exist under this item's Name; note that the errors below are
        // added under the name parameter.
        if (verifier.Messages.ContainsKey(Name) && verifier.Messages[Name].Count > 0)
            return;

        // Only pre-estimation layouts are checked here, since post-estimation inputs are
        // generated. Each failed check returns, so at most one of the first three errors is added.
        if (DiagnosticsType == DiagnosticsType.PreEstimation)
        {
            if (!IsTimeVariableSet())
            {
                verifier.AddError(name, Localizable.Messages.IsTimeVariableNotSet.Text);
                return;
            }

            if (!IsResponseVariableSet())
            {
                verifier.AddError(name, Localizable.Messages.IsResponseVariableNotSet.Text);
                return;
            }

            // At least two fields are required: the time variable plus one data field, hence the
            // count 1 in the message.
            if(Layout.Fields.Count < 2)
            {
                verifier.AddError(name, string.Format(Localizable.Messages.TimeSeriesDiagnosticsMapP0DataField.Text, 1));
                return;
            }

            // Assumes the Granger entry is a GrangerCausalityTestProperties instance. That test
            // needs three fields, meaning two data fields besides time.
            var property = (GrangerCausalityTestProperties)GetProperty(TimeSeriesDiagnosticsTestType.GrangerCausalityTest);
            if (property.Perform && Layout.Fields.Count < 3)
            {
                var description = EnumProcessor.GetDescription(typeof(TimeSeriesDiagnosticsTestType), property.Property);
                verifier.AddError(name, string.Format(Localizable.Messages.TimeSeriesDiagnosticsMapP0DataFieldForP1Test.Text, 2, description));
            }
        }

    }
    public bool IsTimeVariableSet()
    {
        // Post-estimation inputs are generated rather than mapped, so the check is treated as
        // passed.
        if(DiagnosticsType == DiagnosticsType.PostEstimation) { return true; }

        bool isTime = false;
        foreach (RecordField field in Layout.Fields)
        {
            if (field.IsTimeVariable == true)
            {
                isTime = true;
                break;
            }
        }
        return isTime;
    }
    public bool IsResponseVariableSet()
    {
        if (DiagnosticsType == DiagnosticsType.PostEstimation) { return true; }

        bool isResponse = false;
        foreach (RecordField field in Layout.Fields)
        {
            if (field.IsResponseVariable == true)
            {
                isResponse = true;
                break;
            }
        }
        return isResponse;
    }

    public override bool CanAddElement(string objectPath)
    {
        // Post-estimation fields come from the selected tests, so manual additions are blocked.
        if( DiagnosticsType == DiagnosticsType.PostEstimation ) { return false; }

        return base.CanAddElement(objectPath);
    }
    public FieldPropertyTypes[] DisabledFieldProperties => DiagnosticsType == DiagnosticsType.PostEstimation ? GetSupportedFieldProperties() : Array.Empty<FieldPropertyTypes>();
    public bool DisableEditCommands => DiagnosticsType == DiagnosticsType.PostEstimation;
}
