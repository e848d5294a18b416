/*
 * Extends a dataflow into a model comparison chain. Each input item is appended with its read
 * source as the current action. Each item then gets its own passthrough that adds a Model column,
 * and every passthrough becomes a numbered input of one shared union. A ModelComparison plot fed
 * by that union is set as the preview action. Each Get method sets CurrentAction, OutboundMeta and
 * the input name prefixes on the base creator before its AppendAction call, so the order of the
 * passes matters.
 */
using Selmerel.Core;
using Selmerel.QueryEditor;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;

namespace Selmerel.AnalyticsWorkbench;

internal class ComparisonAnalysisActionCreator : AnalyticsActionCreator
{
    /// <summary>
    /// This is the left-hand input prefix while the passthroughs take the advanced diagnostics
    /// metadata.
    /// </summary>
    private const string AdvanceDiagnosticsPath = "Diagnostics.Advance_Diagnostics.";

    public ComparisonAnalysisActionCreator(AtlScriptInfo scriptInfo)
        : base(scriptInfo) { }

    /// <summary>
    /// Filled during the passthrough pass in itemDataList order, so the union pass can take the
    /// passthrough at the same index.
    /// </summary>
    private List<FlowItemDataBase> PassthruList { get; } = new List<FlowItemDataBase>();
    /// <summary>
    /// Created lazily by whichever of GetUnion or GetPlot runs first, then shared by all union
    /// inputs and the plot.
    /// </summary>
    private DataflowItemDataUnion ItemDataUnion { get; set; }

    public DataflowDocument AppendActions(
        List<FlowItemDataBase> itemDataList,
        ComparisonMetric comparisonMetric,
        StatsPreviewType previewType = StatsPreviewType.Attribution
    )
    {
        var i = 0;

        // Fisrt process the data sources
        var j = 0;
        // j and i are separate counters, each incremented after use in its lambda. A three-item
        // list therefore reads ReadSource, ReadSource1 and ReadSource2, and adds union inputs 0, 1
        // and 2.
        itemDataList.ForEach(itemData => AppendAction(CreateContext(GetSource(itemData, j++))));

        // Now process the passthrough
        itemDataList.ForEach(itemData => AppendAction(CreateContext(GetPassthru(itemData))));

        // Now process the union
        itemDataList.ForEach(_ => AppendAction(CreateContext(GetUnion(i++))));

        // Only the plot takes the caller's preview type. A null result from AppendAction leaves
        // the preview action unchanged.
        var plot = AppendAction(CreateContext(GetPlot(comparisonMetric), previewType));
        if (plot is not null)
        {
            SetPreviewAction(plot);
        }

        return DataflowDocument;
    }

    private AnalyticsContext CreateContext(
        FlowItemDataBase itemData,
        StatsPreviewType previewType = StatsPreviewType.None
    )
    {
        // An item type without a known template gets an empty action name.
        return new AnalyticsContext
        {
            ActionName = GetActionTemplate(itemData) ?? string.Empty,
            ItemData = itemData,
            PreviewType = previewType
        };
    }

    private FlowItemDataBase GetSource(FlowItemDataBase itemData, int index)
    {
        // Index 0 uses the bare name ReadSource, and index n uses ReadSource{n}. The source only
        // becomes the current action; the caller's item data is what gets returned and appended.
        var sourceName = index == 0 ? "ReadSource" : $"ReadSource{index}";

        if (DataflowDocument.Actions[sourceName].ItemData is FlowItemDataBase sourceItemData)
        {
            SetCurrentAction(sourceItemData);
        }

        return itemData;
    }

    private FlowItemDataBase GetPassthru(FlowItemDataBase itemData)
    {
        SetCurrentAction(itemData);
        // This is null when the item does not support advanced diagnostics.
        OutboundMeta = GetAdvancedDiagnosticsMeta(itemData);
        InputNameLHS = AdvanceDiagnosticsPath;
        InputNameRHS = string.Empty;

        var passthru = GeneratePassthru();
        // The Model field defaults to the source item's name, so each passthrough's rows carry
        // that name into the union.
        AddDefaultField(passthru, itemData.Name);

        PassthruList.Add(passthru);
        return passthru;
    }

    private DataflowItemDataPassthrough2 GeneratePassthru()
    {
        var itemData = (DataflowItemDataPassthrough2)
            AnalyticsActionCreator.CreateNewAction("Passthru2").ItemData;
        // The name is made unique against the document's existing actions, so each generated
        // passthrough gets a distinct name.
        SetUniqueName();
        return itemData;

        void SetUniqueName()
        {
            var name = DataflowDocument.Actions.GetUniqueName(itemData.Name);
            itemData.Rename(itemData.Name, name);
        }
    }

    private void AddDefaultField(DataflowItemDataPassthrough2 itemData, string value)
    {
        // A null passthrough gets no Model field.
        if (itemData is null)
            return;

        itemData.Layout.AddField("Model", DataType.String);
        itemData.Layout.Fields["Model"].DefaultValue = value;
    }

    private FlowItemDataBase GetUnion(int inputNo)
    {
        if (ItemDataUnion is null)
        {
            ItemDataUnion = GenerateUnion();
        }

        // The current action becomes the passthrough at position inputNo, and its outbound
        // metadata feeds this union input.
        SetCurrentAction(PassthruList[inputNo]);
        OutboundMeta = CurrentAction?.OutboundMeta;
        InputNameLHS = string.Empty;

        AddUnionInput();
        return ItemDataUnion;

        void AddUnionInput()
        {
            // Inputs are numbered from 1. For example, inputNo 0 sets the right-hand prefix
            // Input_1. and adds input item Input_1.
            InputNameRHS = $"{"Input"}_{inputNo + 1}.";
            ItemDataUnion.InputItems.Add($"{"Input"}_{inputNo + 1}");
        }
    }

    private DataflowItemDataUnion GenerateUnion()
    {
        var itemData = (DataflowItemDataUnion)AnalyticsActionCreator.CreateNewAction("Union").ItemData;
        return itemData;
    }

    private DataflowItemDataModelComparison GetPlot(ComparisonMetric comparisonMetric)
    {
        if (ItemDataUnion is null)
        {
            ItemDataUnion = GenerateUnion();
        }

        SetCurrentAction(ItemDataUnion);
        // The plot takes the first referenced metadata of the union's outbound metadata, with the
        // prefixes Input. on the right and Output. on the left.
        OutboundMeta = CurrentAction?.OutboundMeta.Referenced[0];
        InputNameRHS = "Input.";
        InputNameLHS = "Output.";

        return GeneratePlot(comparisonMetric);
    }

    private DataflowItemDataModelComparison GeneratePlot(ComparisonMetric comparisonMetric)
    {
        var itemData = (DataflowItemDataModelComparison)AnalyticsActionCreator.CreateNewAction("ModelComparison").ItemData;

        itemData.ComparisonMetric = comparisonMetric;
        return itemData;
    }

    private void SetCurrentAction(FlowItemDataBase itemData)
    {
        var action = new FlowDocumentItemAction
        {
            ItemData = itemData,
            Name = itemData.Name,
            ActionTemplateName = GetActionTemplate(itemData)
        };

        CurrentAction = action;
    }

    /// <summary>
    /// Matches exact runtime types only, so a subclass of any listed type falls through to an empty
    /// template name.
    /// </summary>
    private string GetActionTemplate(FlowItemDataBase itemData) =>
        itemData.GetType() switch
        {
            { } n when n == typeof(DataflowItemDataLinearRegression) => "LinearRegression",
            { } n when n == typeof(DataflowItemDataGeneralizedLinearModel) => "GeneralizedLinearModel",
            { } n when n == typeof(DataflowItemDataPassthrough2) => "Passthru2",
            { } n when n == typeof(DataflowItemDataUnion) => "Union",
            { } n when n == typeof(DataflowItemDataModelComparison) => "ModelComparison",
            { } n when n == typeof(DataflowItemDataDecisionTree) => "DecisionTree",
            _ => string.Empty,
        };

    private static IMetaObject GetAdvancedDiagnosticsMeta(FlowItemDataBase itemData) =>
        (itemData as ISupportsAdvancedDiagnostics)?.GetAdvancedDiagnosticsMeta();
}
