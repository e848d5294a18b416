/*
 * Base item data for plot steps in a dataflow, tying together plot settings, a layout verifier, a
 * meta builder and input sorting. Setting PlotProperties picks a layout verifier by plot type. The
 * LayoutChanged event and element removals keep that verifier up to date, and Verify runs it
 * before the base checks. Inbound, display and outbound meta are built lazily by the meta builder
 * chosen in the constructor and are cached in base fields. Sort keys, case sensitivity and null
 * ordering feed the comparers used to order input.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Visualization;
using System;
using System.Collections.Generic;

namespace Selmerel.Transfer.Dataflow;

public abstract class DataflowItemDataVisualization : DataflowItemDataMultiGroupTransformation, ISupportsScope, ICanControlSortOptimization, INeedsInplaceSorting, IRequiresOrderedInput, ISupportsVisualization, ISupportsHTMLRendering
{
    public DataflowItemDataVisualization() : base()
    {
        Layout = new RecordLayout();
        // The meta builder is chosen by passing this instance before any derived constructor body
        // has run, so it sees only the state set so far.
        MetaBuilder = MetaBuilderBase.GetMetaBuilder(this);
        LayoutChanged += DataflowItemDataVisualization_LayoutChanged;
    }

    public override FieldPropertyTypes[] SupportedFieldProperties
    {
        get
        {
            return new FieldPropertyTypes[] {
                    FieldPropertyTypes.Name,
                    FieldPropertyTypes.DataType,
                    FieldPropertyTypes.Calculation
                };
        }
    }

    public override FlowActionTemplateType TemplateType
    {
        get { return FlowActionTemplateType.Visualization; }
    }

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        // verification should happen first, since layout will be needed while verifying stats
        _LayoutVerifier?.Verify(name, verifier);

        base.Verify(name, verifier);

        // Stops after the base checks if any message is already recorded under Name. The plot
        // mapping is therefore checked only for an item with no earlier errors. The save path is
        // checked only when the mapping is valid and SavePlotCheckBox is set.
        if (verifier.Messages.ContainsKey(Name) && verifier.Messages[Name].Count > 0)
        {
            return;
        }

        var isValidMapping = PlotProperties.CheckMapping(Layout.Fields.Count, out var message);

        if (!isValidMapping)
        {
            verifier.AddMessage(name, message);
        }
        else
        {
            if (SavePlotCheckBox)
                ValidateFilePath(SavePlotPath, name, verifier);
        }
    }

    #region Properties

    private PlotPropertiesBase _PlotProperties;

    public virtual PlotPropertiesBase PlotProperties
    {
        get => _PlotProperties;
        set
        {
            // Every assignment replaces the layout verifier to match the new plot type, built over
            // the current Layout.
            _PlotProperties = value;
            _LayoutVerifier = GetLayoutVerifier(value);
        }
    }

    /// <summary>
    /// Plot types outside the listed cases give null. Every caller reaches the verifier through a
    /// null check, so such plots skip layout verification.
    /// </summary>
    private LayoutVerifierBase GetLayoutVerifier(PlotPropertiesBase plotProperties)
    {
        LayoutVerifierBase layoutVerifier;
        var layout = Layout as RecordLayout;

        switch (plotProperties.plotType)
        {
            case PlotType.Line:
                layoutVerifier = new LineLayoutVerifier(layout, plotProperties);
                break;
            case PlotType.Bar:
                layoutVerifier = new BarLayoutVerifier(layout, plotProperties);
                break;
            case PlotType.StackBar:
                layoutVerifier = new StackBarLayoutVerifier(layout, plotProperties);
                break;
            case PlotType.Scatter:
                layoutVerifier = new ScatterLayoutVerifier(layout, plotProperties);
                break;
            case PlotType.Pie:
                layoutVerifier = new PieLayoutVerifier(layout, plotProperties);
                break;
            case PlotType.NestedPie:
                layoutVerifier = new NestedPieLayoutVerifier(layout, plotProperties);
                break;
            case PlotType.Radar:
                layoutVerifier = new RadarLayoutVerifier(layout, plotProperties);
                break;
            case PlotType.Symmetry:
                layoutVerifier = new SymmetryLayoutVerifier(layout, plotProperties);
                break;
            case PlotType.Histogram:
                layoutVerifier = new HistogramLayoutVerifier(layout, plotProperties);
                break;
            default:
                layoutVerifier = null;
                break;
        }

        return layoutVerifier;
    }

    #endregion

    #region Metadata

    public override void RemoveElement(string elementPath)
    {
        base.RemoveElement(elementPath);
        // Removing elements changes the layout the verifier checks, so the verifier is told after
        // the base removal completes.
        _LayoutVerifier?.LayoutChanged();
    }

    public override void RemoveAllElements(string elementPath)
    {
        base.RemoveAllElements(elementPath);
        _LayoutVerifier?.LayoutChanged();
    }

    public override bool CanAddElement(string objectPath)
    {
        ObjectPath path = new ObjectPath(objectPath);

        path.Validate(DisplayMeta);

        // Any path whose text contains Output, such as a field under the Output object, is refused
        // before the base check. All paths are refused when the plot properties disallow members.
        if (path.ToString().Contains("Output") || !PlotProperties.CanAddMember)
            return false;

        return base.CanAddElement(objectPath);
    }

    public virtual bool CanAddAddActionCommands(string objectPath)
    {
        // Add-action commands are refused on the item node itself and on a node named after the
        // plot type enum value, for example Line or Pie. Any other path allows them.
        if (objectPath.Equals(Name))
            return false;

        if (objectPath.Equals(PlotProperties.plotType.ToString()))
            return false;

        return true;
    }


    /// <summary>
    /// Verifies the file path and add messages in case file path is invalid
    /// </summary>
    /// <param name="filePath">file path to be verified</param>
    /// <param name="name">name of the object</param>
    /// <param name="verifier">verifier object to add messages</param>
    private void ValidateFilePath(FilePath filePath, string name,
        FlowDocumentVerifier verifier)
    {
        // A null path and a path whose UNC form is empty or whitespace both produce the same
        // message, prefixed with the localized save plot label.
        if (filePath == null)
        {
            verifier.AddMessage(name,
                $"{SavePlotDescription} {Messages.FilePathMustBeProvided1.Text}");
            return;
        }

        var uncPath = filePath.UncPath;
        if (string.IsNullOrWhiteSpace(uncPath))
            verifier.AddMessage(name,
                $"{SavePlotDescription} {Messages.FilePathMustBeProvided1.Text}");
    }

    /// <summary>
    /// Adds layout headers to first layout of transformation's Inbound meta data
    /// </summary>
    public virtual DelimitedLayout AddLayoutHeaders()
    {
        DelimitedLayout layout = new DelimitedLayout();

        // Copies each element of the first inbound reference, by name and data type, into the
        // delimited layout in enumeration order.
        foreach (var element in InboundMeta.GetReferencedAt(0).Elements)
        {
            layout.AddField(element.Name, element.DataType);
        }

        // A Categories string column is appended only for scatter plots on basic-plot items where
        // ContainsSizeOnly is true.
        if (PlotProperties is ScatterProperties scatterProperties)
        {
            if (this is DataflowItemDataBasicPlots basicPlots && basicPlots.ContainsSizeOnly)
            {
                layout.AddField("Categories", DataType.String);
            }
        }

        return layout;
    }

    private readonly string SavePlotDescription = Strings.SavePlot;

    [Parameterize("FilePath")]
    public FilePath SavePlotPath { get; set; } = new();
    public string TempFilePath { get; set; } = string.Empty;

    public string FileExtension { get; set; } = ".html";

    public StatsPreviewType previewType { get; set; } = StatsPreviewType.Visualize;


    protected LayoutVerifierBase _LayoutVerifier;
    protected MetaBuilderBase MetaBuilder;

    /// <summary>
    /// Keeps the verifier pointed at the current layout; nothing happens while either one is null.
    /// </summary>
    protected void DataflowItemDataVisualization_LayoutChanged(object sender, EventArgs e)
    {
        if (Layout != null && _LayoutVerifier != null)
            _LayoutVerifier.Layout = Layout as RecordLayout;
    }

    public void PlotLayoutChanged()
    {
        _LayoutVerifier?.LayoutChanged();
    }

    public override IMetaObject InboundMeta
    {
        get
        {
            // Built on first access and cached. If there is no meta builder or it returns null, a
            // new empty object named after the item is returned each time and nothing is cached,
            // so the next access tries again.
            if (_InboundMeta == null)
            {
                MetaObject m = new MetaObject(Name);
                _InboundMeta = MetaBuilder?.AddInbound(m);
            }

            return _InboundMeta ?? new MetaObject(Name);
        }
    }


    public override IMetaObject DisplayMeta
    {
        get
        {
            // Same lazy caching as InboundMeta, using BuildDisplayMeta.
            if (_DisplayMeta == null)
            {
                _DisplayMeta = MetaBuilder?.BuildDisplayMeta();
            }

            return _DisplayMeta ?? new MetaObject(Name);
        }
    }

    public override IMetaObject OutboundMeta
    {
        get
        {
            // Same lazy caching, with AddOutbound given a fresh object named after the item.
            if (_OutboundMeta == null)
            {
                MetaObject m = new MetaObject(Name);
                _OutboundMeta = MetaBuilder?.AddOutbound(m);
            }

            return _OutboundMeta ?? new MetaObject(Name);
        }
    }

    public bool SavePlotCheckBox { get; set; }

    #endregion

    #region Sorting

    public SortKeyList SortKeys { get; } = new SortKeyList();

    public bool SortInput { get; set; }
    public bool IsCaseSensitive { get; set; }

    public bool IsNullHighest { get; set; }

    public bool[] PerformInplaceSort
    {
        // Exposes the single SortInput flag as a one-element array. The setter reads only index 0,
        // so an empty array throws.
        get { return new bool[] { SortInput }; }
        set { SortInput = value[0]; }
    }

    /// <summary>
    /// When SortInput is set the step keeps the prior step's sequence; otherwise it declares Sorted
    /// input.
    /// </summary>
    public virtual InputOrderType InputOrder => SortInput
                                                    ? InputOrderType.MaintainPriorStepSequence
                                                    : InputOrderType.Sorted;

    public bool EnableSortOptimization
    {
        // Always reports false and ignores assignments.
        get { return false; }
        set { }
    }

    /// <summary>
    /// A plot gives at most one output for each anchor instance.
    /// </summary>
    public virtual ScopedTransformationOutputCount OutputCount => ScopedTransformationOutputCount.ZeroOrOnePerAnchor;

    public KeyComparer[] GetComparers()
    {
        // Builds one comparer over the category field indexes. The default GetCategoryFieldIndexes
        // below returns an empty array, so plots that do not override it pass no indexes.
        return new KeyComparer[] { KeyComparer.Create(GetCategoryFieldIndexes(), IsCaseSensitive) };
    }

    public virtual int[] GetCategoryFieldIndexes()
    {
        return new List<int>().ToArray();
    }

    public KeyComparer BuildComparer()
    {
        KeyComparer comparer;

        // Tree-shaped outbound meta is compared by resolved object paths and flat meta by field
        // names. Both use the case setting and each key's descending flag.
        if (OutboundMeta.IsTree())
            comparer = KeyComparer.Create(SortKeys.GetPaths(new ObjectPath(OutboundMeta)), IsCaseSensitive,
                SortKeys.GetDescending());
        else
            comparer = KeyComparer.Create(OutboundMeta, SortKeys.GetFieldNames(), IsCaseSensitive,
                SortKeys.GetDescending());

        comparer.IsNullHighest = IsNullHighest;

        return comparer;
    }

    public override void ActionModified(DesignerContext context)
    {
        base.ActionModified(context);

        // Walks backwards so that RemoveAt does not shift keys still to be checked. Keys whose
        // field no longer resolves in the inbound meta are dropped before the verifier is told the
        // layout changed.
        for (int i = SortKeys.Count - 1; i >= 0; i--)
        {
            var sortKey = SortKeys[i];
            if (!ObjectPath.IsValidWithDefault(sortKey.FieldName, InboundMeta))
                SortKeys.RemoveAt(i);
        }
        PlotLayoutChanged();
    }

    #endregion
}
