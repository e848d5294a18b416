/*
 * Holds the shared state and the fixed sequence for building a report layout region from an AI
 * region model. CreateInstance picks a table or referenced-region subclass. Generate creates the
 * region, resets token positions, and lets the subclass find tokens in GenerateLayout. It then
 * shifts the pattern so no token lies above it, sets the line count, makes the region current and
 * creates its fields. A TransferException at any step leaves Data null. The LayoutFieldGenerator
 * reads TokenInfoList, Lines, Report, Layout and Data straight from this object.
 */
using Selmerel.Core;
using Selmerel.Core.CommonAIModels;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Transfer.UiSupport;
using Selmerel.TransferControls.TextReport.AutoLayoutAI.TokenFinders;
using ReportLine = Selmerel.Transfer.ReportLine;

namespace Selmerel.TransferControls.TextReport.AutoLayoutAI.LayoutGenerators;

public abstract class LayoutGeneratorBase : ILayoutGenerator
{
    public readonly UdDocument Report;
    public ReportLayout Data;
    public readonly AutoLayoutRegionModel Region;
    protected readonly ReportLine[] FilteredLines;
    protected readonly ReportLine[] UsedLines;
    public readonly ReportLine[] Lines;
    /// <summary>
    /// Keyed by field name; a position of -1 marks a token that was not found.
    /// </summary>
    public readonly Dictionary<string, AutoLayoutTokenInfo> TokenInfoList;
    public readonly List<AutoLayoutRecordModel> Records;
    public readonly BaseLayout Layout;
    /// <summary>
    /// When null, Generate uses the report layout as parent, which also decides the region type.
    /// </summary>
    protected ReportLayout? Parent;
    protected readonly IAutoLayoutTokenFinder AutoLayoutTokenFinder;

    protected LayoutFieldGenerator LayoutFieldGenerator { get; }

    protected LayoutGeneratorBase(LayoutGeneratorProperties layoutGeneratorProperties)
    {
        Report = layoutGeneratorProperties.Report;
        Region = layoutGeneratorProperties.Region;
        Layout = layoutGeneratorProperties.Layout;
        Parent = layoutGeneratorProperties.Parent;
        FilteredLines = layoutGeneratorProperties.FilteredLines;
        UsedLines = layoutGeneratorProperties.UsedLines;
        Lines = layoutGeneratorProperties.Lines;
        AutoLayoutTokenFinder = new AutoLayoutTokenFinderWithoutPositions();
        // Region must already be set, because the field generator reads its fields in its
        // constructor.
        LayoutFieldGenerator = new LayoutFieldGenerator(this);
        TokenInfoList = new Dictionary<string, AutoLayoutTokenInfo>();
        Records = GetAllRecords();
    }

    private List<AutoLayoutRecordModel> GetAllRecords()
    {
        // Explicit rows win. Otherwise flat fields become one record, and with neither the list is
        // empty.
        if(Region.Rows is { Count: > 0 })
            return Region.Rows;

        var rows = new List<AutoLayoutRecordModel>();
        if (Region.Fields is { Count: > 0 })
        {
            var row = new AutoLayoutRecordModel { RowFieldItems = Region.Fields };
            rows.Add(row);
        }

        return rows;
    }

    public static LayoutGeneratorBase? CreateInstance(LayoutGeneratorProperties layoutGeneratorProperties)
    {
        // layout.Parent must be non-null here, or the children check throws.
        var layout = layoutGeneratorProperties.Layout;
        //If the parent layout contains the current layout in its children list, then it is a table region layout
        var isTableRegion = layout.Parent.Children.Contains(layout);
        if (isTableRegion)
            return new TableRegionLayoutGenerator(layoutGeneratorProperties);

        return new ReferencedRegionLayoutGenerator(layoutGeneratorProperties);
    }

    public void Generate()
    {
        try
        {
            var parent = Parent ?? Report.ReportLayout;
            // An append region only for a referenced region placed directly under the report layout
            // when the report has a data layout.
            Data = CreateRegion(parent == Report.ReportLayout && Report.DataLayout is not null && this is ReferencedRegionLayoutGenerator? RegionType.Append : RegionType.Data);
            // Resets positions left by an earlier run before GenerateLayout fills them; the keys
            // stay.
            ClearTokenPositions();
            GenerateLayout();
            // Must run after GenerateLayout and before the line count and fields, because it moves
            // PatternMatchLineIndex, which both use.
            SetPatternApplyToLine();
            // At least 1 even when no field has token info, since GetMaxLineIndex then returns -1.
            Data.LineCount = Math.Max(GetMaxLineIndex(), 1);
            Report.CurrentLayout = Data;
            LayoutFieldGenerator.GenerateFields();
        }
        catch (TransferException)
        {
            Data = null;
        }

    }

    protected abstract void GenerateLayout();

    private void SetPatternApplyToLine()
    {
        //Find the index of the line where the token was found
        var minIndex = Int32.MaxValue;

        foreach (var (_, tokenInfo) in TokenInfoList)
        {
            // Not-found tokens at line -1 are skipped so they do not lower the minimum.
            if (tokenInfo.Position.LineIndex < 0)
                continue;
            minIndex = Math.Min(tokenInfo.Position.LineIndex, minIndex);
        }

        //Checks if there are tokens that are found above the pattern match line index
        if (minIndex < LayoutFieldGenerator.PatternMatchLineIndex)
        {
            Data.Pattern.ApplyToLine = LayoutFieldGenerator.PatternMatchLineIndex - minIndex;
            LayoutFieldGenerator.PatternMatchLineIndex -= Data.Pattern.ApplyToLine;
        }
    }

    protected ReportLayout CreateRegion(RegionType regionType)
    {
        // Unlike Generate, this falls back to the current layout; the parent is used only to make
        // a unique default name.
        var parentLayout = Parent ?? Report.CurrentLayout;
        return new ReportLayout
        {
            Name = Region.Name ?? parentLayout.Meta.GetUniqueName(Strings.Data),
            LineCount = 1, RegionType = regionType, Pattern = new LinePattern(),
        };
    }

    private void ClearTokenPositions()
    {
        foreach (var token in TokenInfoList.Keys)
        {
            TokenInfoList[token] =
                new AutoLayoutTokenInfo(new AutoLayoutTokenPosition(-1, -1), 0, 0);
        }

    }

    /// <summary>
    /// Returns the lowest bottom edge of any field in region-relative lines, or -1 if no field has
    /// token info.
    /// </summary>
    protected int GetMaxLineIndex()
    {
        var fields = LayoutFieldGenerator.Fields;
        if (fields is not { Count: > 0 })
            return -1;
        
        var indexes = fields.Where(field => TokenInfoList.ContainsKey(field.Name)).Select((field) => GetLineIndexRelativeToRegion(field) + TokenInfoList[field.Name].LineCount).ToArray();

        if (!indexes.Any())
            return -1;
        
        return indexes.Max();
    }
    
    int GetLineIndexRelativeToRegion(AutoLayoutFieldModel field)
    {
        return LayoutFieldGenerator.GetLineIndexRelativeToRegion(field);
    }

    protected static bool IsPositionValid(AutoLayoutTokenPosition position)
    {
        // A position counts as valid unless both indexes are -1.
        return (position.LineIndex != -1 || position.ColumnIndex != -1);
    }
}

/// <summary>
/// Bundles the inputs a layout generator copies in its constructor; Parent is optional.
/// </summary>
public struct LayoutGeneratorProperties
{
    public LayoutGeneratorProperties(UdDocument report, ReportLine[] lines, ReportLine[] filteredLines,
        ReportLine[] usedLines, AutoLayoutRegionModel region, BaseLayout layout, ReportLayout? parent = null)
    {
        Report = report;
        FilteredLines = filteredLines;
        Lines = lines;
        UsedLines = usedLines;
        Region = region;
        Layout = layout;
        Parent = parent;
    }

    public UdDocument Report { get; private set; }
    public ReportLine[] FilteredLines { get; private set; }
    public ReportLine[] UsedLines { get; private set; }
    public ReportLine[] Lines { get; private set; }
    public AutoLayoutRegionModel Region { get; private set; }
    public BaseLayout Layout { get; private set; }
    public ReportLayout? Parent { get; private set; }
}
