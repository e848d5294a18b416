/*
 * Creates data maps between two actions of a dataflow document and adds them to its map list. Each
 * map links dotted paths of the form action.prefix.element, and the prefix part is left out when
 * no prefix applies. AddMaps links elements by equal name from the source's outbound meta to the
 * target's inbound meta; it can narrow either side to a meta referenced by prefix and filter names
 * through ShouldMap. BuildMap and BuildMapByIndex only construct a map, while AddMap and AddMaps
 * also add it to the document. AddMapOptions carries the direction, the filter and prefixes that
 * override the actions' own.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

public class AtlFlowMapBuilder
{
    private readonly DataflowDocument Dataflow;

    public AtlFlowMapBuilder(DataflowDocument dataflow)
    {
        Dataflow = dataflow;
    }

    public void AddMaps(FlowDocumentItemAction source, FlowDocumentItemAction target, bool fromTarget = false, Func<string, bool> shouldMap = null)
    {
        var options = new AddMapOptions { FromTarget = fromTarget, ShouldMap = shouldMap };

        AddMaps(source, target, options);
    }

    public void AddMaps(FlowDocumentItemAction source, FlowDocumentItemAction target, AddMapOptions options)
    {
        var sourceMeta = source.OutboundMeta;
        var targetMeta = target.InboundMeta;

        // A prefix given in the options replaces the action's own; an empty or whitespace prefix
        // keeps the top-level meta.
        string sourcePrefix = options.sourcePrefix ?? source.ItemData.OutboundPrefix;
        string targetPrefix = options.targetPrefix ?? target.ItemData.InboundPrefix;


        if (!string.IsNullOrWhiteSpace(sourcePrefix))
        {
            sourceMeta = sourceMeta.Referenced[sourcePrefix];
        }

        if (!string.IsNullOrWhiteSpace(targetPrefix))
        {
            targetMeta = targetMeta.Referenced[targetPrefix];
        }

        // If either meta is missing, for example because a prefix names no referenced meta, no
        // maps are added.
        if (sourceMeta == null || targetMeta == null)
        {
            return;
        }

        // Walks the target's elements and maps only those whose name also exists in the source;
        // both ends of each map use the same name.
        if (options.FromTarget)
        {
            targetMeta.Elements.Cast<IMetaElement>().ForEach(targetElement =>
            {
                // ShouldMap can only reject a name by returning false; when it is null, every name
                // passes.
                if (options.ShouldMap?.Invoke(targetElement.Name) == false)
                {
                    return;
                }

                if (!sourceMeta.Elements.Contains(targetElement.Name))
                {
                    return;
                }

                add(targetElement);
            });

            return;
        }

        // By default the source's elements are walked, the target's elements are not consulted,
        // and each map uses the source element's name on both ends.
        sourceMeta.Elements.Cast<IMetaElement>().ForEach(targetElement =>
        {
            if (options.ShouldMap?.Invoke(targetElement.Name) == false)
            {
                return;
            }

            if (!sourceMeta.Elements.Contains(targetElement.Name))
            {
                return;
            }

            add(targetElement);
        });

        void add(IMetaElement targetElement)
        {
            var map = BuildMap(source, target, targetElement.Name, targetElement.Name, options);

            Dataflow.Maps.Add(map);
        }
    }

    public FlowDocumentItemMap BuildMapByIndex(FlowDocumentItemAction source, FlowDocumentItemAction target, int sourceIndex, int targetIndex, AddMapOptions options = null)
    {
        // The elements are read by position, so an index outside either list throws.
        string sourceElement = ((IMetaElement)((System.Collections.IList)source.OutboundMeta.Elements)[sourceIndex]).Name;
        string targetElement = ((IMetaElement)((System.Collections.IList)target.InboundMeta.Elements)[targetIndex]).Name;

        return BuildMap(source, target, sourceElement, targetElement, options);
    }

    public FlowDocumentItemMap BuildMap(
        FlowDocumentItemAction source, FlowDocumentItemAction target,
        string sourceElement, string targetElement, AddMapOptions options = null)
    {
        string sourcePrefix = options?.sourcePrefix ?? source.ItemData.OutboundPrefix;
        string targetPrefix = options?.targetPrefix ?? target.ItemData.InboundPrefix;

        // E.g. source "Read" with element "Id" gives "Read.Id", or "Read.Out.Id" with prefix
        // "Out".
        string sourcePath = string.IsNullOrEmpty(sourcePrefix)
            ? source.Name + "." + sourceElement
            : $"{source.Name}.{sourcePrefix}.{sourceElement}";

        string targetPath = string.IsNullOrEmpty(targetPrefix)
            ? target.Name + "." + targetElement
            : $"{target.Name}.{targetPrefix}.{targetElement}";

        return new FlowDocumentItemMap(sourcePath, targetPath, MapType.Data);
    }

    public void AddMap(FlowDocumentItemAction source, FlowDocumentItemAction target, string sourceElement, string targetElement, AddMapOptions options = null)
    {
        var map = BuildMap(source, target, sourceElement, targetElement, options);

        Dataflow.Maps.Add(map);
    }
}

public class AddMapOptions
{
    public bool FromTarget { get; set; }
    /// <summary>
    /// A filter on element names; leaving it null maps every matching name.
    /// </summary>
    public Func<string, bool> ShouldMap;
    public string sourcePrefix { get; set; }
    public string targetPrefix { get; set; }
}
