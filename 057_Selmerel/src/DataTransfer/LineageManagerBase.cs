/*
 * Base for lineage managers. Each construction reloads the static MainGraphSource from the host's
 * lineage file, then sets the filters, replaces the static PathResolver, stores the item path and
 * derives FilteredGraph. Derived classes implement GetGraphAndGrid and call GenerateGridAndGraph,
 * which builds the graph from a root item and then the grid from that graph's grid items. Because
 * MainGraphSource and PathResolver are static, all instances share them and each new manager
 * replaces them.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Localization;

namespace Selmerel.DataTransfer;

public abstract class LineageManagerBase
{
    public delegate LineageItem LineageItemDelegate(string indexer);

    /// <summary>
    /// Name of the synthetic node under which consolidated data sources sit, and the delimiter of the
    /// consolidated path: prefix, data source, then element path.
    /// </summary>
    public const string ConsolidatedDataSource = "Consolidated Data Source";

    /// <summary>
    /// The same "||" literal is written out directly in NodeNameParser, LineageNodePathResolver and
    /// PathResolver.
    /// </summary>
    public const string PathDelimiter = "||";

    public static LineageGraph MainGraphSource { get; set; } = new LineageGraph();

    public virtual LineageViewMode LineageType { get; set; }

    public LineageDataFilter Filters { get; set; } = new LineageDataFilter();

    public LineageGraph FilteredGraph { get; set; } = new LineageGraph();

    public static LineageNodePathResolver PathResolver { get; set; } = new LineageNodePathResolver();

    protected string ItemPath { get; set; } = string.Empty;

    public LineageManagerBase(IServerComponentHost host, string path, bool hideAllTransformations)
    {
        // The filtered graph is derived from MainGraphSource, so the file must load first.
        // GetFilteredGraph reads the virtual LineageType before any derived constructor body runs,
        // so derived classes must set it with a property initializer, which C# runs before the
        // base constructor.
        InitializeMainGraphSource(host);

        InitializeResources(path, hideAllTransformations);

    }

    public void InitializeResources(string itemPath, bool hideAllTransformations)
    {
        // Only HideAllTransformations comes from the caller; consolidation is always on and the
        // other two hide switches are always off.
        var filters = new LineageDataFilter
        {
            ConsolidateDataSources = true,
            HideAllTransformations = hideAllTransformations,
            HideContextAndSingleton = false,
            HideSetTransformations = false
        };

        Filters = filters;

        PathResolver = new LineageNodePathResolver(filters);

        ItemPath = itemPath;

        InitializeFilteredGraph();
    }


    public static void InitializeMainGraphSource(IServerComponentHost host)
    {
        MainGraphSource = LineageGraph.Load(host.ClusterSettings.LineageFilePath);
    }

    private void InitializeFilteredGraph()
    {
        FilteredGraph = GetFilteredGraph();
    }

    protected LineageGraph GetFilteredGraph()
    {
        // Only Object and Field views are filtered. Because InitializeResources always turns
        // consolidation on, those views always get FilterGraph's result, while other views use
        // MainGraphSource itself.
        if (LineageType is LineageViewMode.Object or LineageViewMode.Field)
        {
            if (Filters.HideAllTransformations || Filters.HideContextAndSingleton ||
                Filters.HideSetTransformations || Filters.ConsolidateDataSources)
            {
                return MainGraphSource.FilterGraph(new LineageFilter
                {
                    ConsolidateDataSources = Filters.ConsolidateDataSources,
                    HideAllTransformations = Filters.HideAllTransformations,
                    HideContext = Filters.HideContextAndSingleton,
                    HideSetTransformations = Filters.HideSetTransformations,
                });
            }
        }

        return MainGraphSource;
    }

    protected LineageVisualizer GenerateGridAndGraph(LineageItem item, bool showLineage, bool showImpact, LineageItemDelegate getItemDelegate)
    {
        var graphViewManager = new GraphViewManager(LineageType);
        var (graph, gridItems) = graphViewManager.GetGraph(item, showLineage, showImpact, getItemDelegate);

        var gridViewManager = new GridViewManager(ItemPath, gridItems);
        var gridGraph = gridViewManager.BuildGrid();

        var visualizer = new LineageVisualizer
        {
            Graph = graph,
            Grid = gridGraph
        };

        return visualizer;
    }

    public abstract LineageVisualizer GetGraphAndGrid(bool showLineage, bool showImpact);

    /// <summary>
    /// An element resolves to the MainGraphSource action whose UniqueId equals its ActionId, and
    /// throws LineageNotExists when none matches. An action is returned as it is, and any other
    /// item type yields null.
    /// </summary>
    public static LineageAction? GetLineageAction(LineageItem item)
    {
        if (item is LineageElement ele)
        {
            var action = MainGraphSource.DocumentActions.FirstOrDefault(action => action.UniqueId == ele.ActionId);

            return action ?? throw new Exception(Localizable.Messages.LineageNotExists.Text);
        }

        return item as LineageAction;
    }
}
