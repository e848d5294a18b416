/*
 * Builds the object-level lineage view. It maps the requested path to a key of the filtered graph
 * and picks a root action. It then builds graph and grid from that action, using filtered-graph
 * lookups, and sets RootPath to the action's data source or, failing that, its name.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer;

public class ObjectLineageManager : LineageManagerBase, ILineageManager
{
    /// <summary>
    /// This initializer runs before the base constructor, so GetFilteredGraph already sees Object
    /// while the manager is being built.
    /// </summary>
    public override LineageViewMode LineageType { get; set; } = LineageViewMode.Object;

    public ObjectLineageManager(IServerComponentHost host, string path, bool hideAllTransformation)
        : base(host, path, hideAllTransformation)
    {
    }

    public override LineageVisualizer GetGraphAndGrid(bool showLineage, bool showImpact)
    {
        var itemPath = ResolveItemPathAndBuildGraph();

        var rootAction = GetRootAction(showImpact, showLineage, itemPath) ?? throw new Exception(Localizable.Messages.LineageNotExists.Text);

        var lineageVisualizer = GenerateGridAndGraph(rootAction, showLineage, showImpact, GetAction);
        var lineageAction = GetLineageAction(rootAction);
        if (lineageAction != null)
        {
            lineageVisualizer.RootPath = lineageAction.LineageDataSource ?? lineageAction.Name;
        }

        return lineageVisualizer;
    }

    private string ResolveItemPathAndBuildGraph()
    {
        var itemPath = ItemPath;
        // When the path is not a key of the filtered graph, the main graph's action for it
        // supplies the data source. For example, a LineageDataSource of src gives "Consolidated
        // Data Source||src"; without a data source, or with consolidation off, the path is kept.
        if (!FilteredGraph.DocumentActions.Contains(ItemPath))
        {
            var action = LineageManagerBase.MainGraphSource.DocumentActions.GetValueOrDefault(ItemPath);

            itemPath = Filters.ConsolidateDataSources && !string.IsNullOrEmpty(action?.LineageDataSource)
                ? $"Consolidated Data Source||{action.LineageDataSource}"
                : ItemPath;
        }

        return itemPath;
    }

    private LineageAction GetRootAction(bool showImpact, bool showLineage, string itemPath)
    {
        // Strips the consolidated prefix so the path compares with LineageDataSource; for example,
        // "Consolidated Data Source||src" becomes "src".
        var actualPath = NodeNameParser.RemoveConsolidateName(itemPath);

        var originalRootAction = FilteredGraph.DocumentActions.GetValueOrDefault(itemPath) ?? throw new Exception(Localizable.Messages.LineageNotExists.Text);
        // Impact wins when both flags are set. Impact looks for the Source action of the data
        // source and lineage-only for its Destination action; either falls back to the filtered
        // root.
        var rootAction = showImpact 
            ? GetRootActionByTemplateType(actualPath, FlowActionTemplateType.Source, originalRootAction)
            : showLineage
                ? GetRootActionByTemplateType(actualPath, FlowActionTemplateType.Destination, originalRootAction)
                : originalRootAction;
        
        if (rootAction is not null)
        {
            // When the action came from the static MainGraphSource, these writes change that
            // shared object until the graph is reloaded.
            rootAction.Name = originalRootAction.Name;
            rootAction.Dependents = originalRootAction.Dependents;
            rootAction.DependsOn = originalRootAction.DependsOn;
        }

        return rootAction;
    }

    private LineageAction GetRootActionByTemplateType(string path, FlowActionTemplateType templateType, LineageAction originalRootAction)
    {
        var action = LineageManagerBase.MainGraphSource.DocumentActions.FirstOrDefault(action =>
            action.LineageDataSource == path && action.TemplateType == templateType);

        return action ?? originalRootAction;
    }

    private LineageItem? GetAction(string path)
    {
        return FilteredGraph.DocumentActions.GetValueOrDefault(path);
    }
}
