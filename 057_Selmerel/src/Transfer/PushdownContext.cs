using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

/// <summary>
/// State shared by the pushdown processors while one chain of a flow document is pushed down:
/// the chain, the sources turned into SQL query actions, the column aliases of element paths and
/// the rerouting of maps around the steps that are replaced.
/// </summary>
internal class PushdownContext : DisposableBase
{
    private IDictionary<string, FlowDocumentItemMap[]> _mapsBySource;
    private PushdownElementDictionary _contextParametersAndSingletons;

    public PushdownContext(PushdownVerifier verifier, IJobMonitoringInfo monitoringInfo)
    {
        Verifier = verifier;
        MonitoringInfo = monitoringInfo;
        Chain = new DataflowChainBuilder(Document, Verifier.DocumentContext.Job).Build();
    }

    public PushdownVerifier Verifier { get; }

    public IJobMonitoringInfo MonitoringInfo { get; }

    public FlowDocument Document => Verifier.Document;

    public DataflowChain Chain { get; }

    public TraceWriter TraceWriter => Verifier.DocumentContext.Job?.TraceWriter ?? TraceWriter.Null;

    public long JobId => (MonitoringInfo as ITaskMonitoringInfo)?.Id ?? 0;

    /// <summary>Column alias of each element path; kept across chain rebuilds.</summary>
    public Dictionary<string, string> PathAliases { get; set; } = new();

    /// <summary>Counter that makes aliases unique; kept across chain rebuilds.</summary>
    public int PathSuffix { get; set; }

    /// <summary>The SQL query action that stands for each pushed-down source, by source name.</summary>
    public Dictionary<string, FlowDocumentItemAction> ActionsPushedDown { get; } = new();

    public IDictionary<string, FlowDocumentItemMap[]> MapsBySource => _mapsBySource ??= Document.Maps.GetMapsBySource();

    /// <summary>
    /// The fields of the context parameter actions, as constants holding their values, by element path.
    /// </summary>
    public PushdownElementDictionary ContextParametersAndSingletons =>
        _contextParametersAndSingletons ??= BuildContextParametersAndSingletons();

    public FlowDocumentItemAction GetAction(string actionName) => Document.Actions[actionName];

    public IEnumerable<FlowDocumentItemMap> GetMapsBySource(string path) =>
        Document.Maps.Where(map => map.Start == path).ToArray();

    /// <summary>
    /// The SQL query action that reads <paramref name="source"/>. A source that is already a computed
    /// query is returned as it is; any other is replaced, once, by a query action whose pushdown
    /// info takes over its outgoing and incoming maps, and the source leaves the document.
    /// </summary>
    public FlowDocumentItemAction PushdownSource(FlowDocumentItemAction source)
    {
        if (source == null || source.IsPushdownComputedSource())
            return source;

        if (ActionsPushedDown.TryGetValue(source.Name, out var pushed))
            return pushed;

        var dbInfo = source.GetDbInfo();
        var pdInfo = new PushdownActionInfo(source, this, dbInfo);

        var itemData = new DataflowItemDataSourceSqlQuery
        {
            Name = pdInfo.Name,
            DbInfo = dbInfo
        };
        pushed = new FlowDocumentItemAction("SQLQuerySource", pdInfo.Name)
        {
            ItemData = itemData
        };

        pdInfo.BuildQueryAction(pushed, dbInfo);
        // No designer template check: the server, which runs pushdown, loads no templates.
        Document.AddAction(pushed, false);
        ReRouteIncompingMap(source.Name, pushed.Name);

        // The query action replaces the source; staging tables stay in the document, as in
        // PushdownActionProcessorBase.RemoveAction.
        if (source.ItemData is not DataflowItemDataStagingTable)
            Document.RemoveAction(source.Name);

        ActionsPushedDown[source.Name] = pushed;
        _mapsBySource = null;

        return pushed;
    }

    /// <summary>Runs a detached step as a SQL expression, through the processor the verifier built for it.</summary>
    public SqlExpression PushdownDetached(ExpressionToSqlConverterSettings settings, string name, SqlExpression[] args)
    {
        if (!Verifier.DetachedProcessors.TryGetValue(name, out var processor))
            throw new TransferException(string.Format(Localization.Localizable.Messages.NoPushdownInformationFoundForActionP0.Text, name));

        processor.SetDetachedContext(settings);
        return ((IDetachedPushdownProcessor)processor).Pushdown(args);
    }

    /// <summary>
    /// A column alias for <paramref name="path"/>: its last node, with a number added when another
    /// path already uses that alias. The same path always gets the same alias.
    /// </summary>
    public string CreateAliasForPath(string path, IDbProvider provider)
    {
        if (PathAliases.TryGetValue(path, out var alias))
            return alias;

        var lastDot = path.LastIndexOf('.');
        alias = lastDot < 0 ? path : path.Substring(lastDot + 1);

        if (PathAliases.ContainsValue(alias))
            alias += "_" + ++PathSuffix;

        PathAliases[path] = alias;
        return alias;
    }

    /// <summary>Points the given maps, which ended at a removed action, at <paramref name="actionName"/>.</summary>
    public void ReRouteIncompingMapping(IEnumerable<FlowDocumentItemMap> maps, string actionName)
    {
        foreach (var map in maps)
        {
            map.End = map.End.ReplaceNode(0, actionName, '.');
        }

        _mapsBySource = null;
    }

    /// <summary>Points every map that ends at action <paramref name="from"/> at action <paramref name="to"/>.</summary>
    public void ReRouteIncompingMap(string from, string to)
    {
        foreach (var map in Document.Maps.GetAllIncomingForAction(from, false).ToArray())
        {
            map.End = map.End.ReplaceNode(0, to, '.');
        }

        _mapsBySource = null;
    }

    /// <summary>
    /// For a field that passes through a step unchanged: the maps that read the field now read
    /// what the field is mapped from.
    /// </summary>
    public void RerouteOutgoingMapForPath(string path)
    {
        var incoming = Document.Maps[path];
        if (incoming?.Start == null)
            return;

        foreach (var map in GetMapsBySource(path))
        {
            map.Start = incoming.Start;
        }

        _mapsBySource = null;
    }

    /// <summary>Reroutes every outgoing map of <paramref name="chainItem"/> to what its fields are mapped from.</summary>
    public void RerouteOutgoingMapsForThruTransformation(DataflowChainItemBase chainItem)
    {
        foreach (var path in Document.Maps.GetAllOutgoingForAction(chainItem.Name).Select(map => map.Start).Distinct().ToArray())
        {
            RerouteOutgoingMapForPath(path);
        }
    }

    private PushdownElementDictionary BuildContextParametersAndSingletons()
    {
        var elements = new PushdownElementDictionary();

        foreach (var item in Chain.ContextItems)
        {
            var meta = item.OutboundMeta;
            if (meta == null)
                continue;

            foreach (IMetaElement element in meta.Elements)
            {
                var key = item.Name + "." + element.Name;
                if (elements.Contains(key))
                    continue;

                elements.Add(new PushdownElement
                {
                    Key = key,
                    Path = key,
                    ColumnName = element.Name,
                    MetaElement = element,
                    Expression = new SqlConstant((element as IHasDefaultValue)?.DefaultValue, element.DataType),
                    IsCopntextOrSingleton = true
                });
            }
        }

        return elements;
    }
}
