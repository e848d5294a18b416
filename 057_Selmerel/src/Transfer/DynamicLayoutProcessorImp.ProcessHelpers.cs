/*
 * Finds the maps that leave a source's guide fields, and cascades field additions and removals
 * along them into destination actions. Guide maps are ordered by field index and expanded into
 * lineage segments. Each segment is rebuilt for a new field and passed to AddFieldAndCascade,
 * while DeleteFieldAndCascade removes maps and destination elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer;

public partial class DynamicLayoutProcessorImp
{
    private IEnumerable<FlowDocumentItemMap[]> GetGuideFieldMaps(IHasLayout source, string guideFieldName)
    {
        // The path has the form "Action.Field"; for example, source Orders and field Id give
        // "Orders.Id".
        var guideFieldPath = source.Name + "." + guideFieldName;

        var lineage = new IntraDocumentLineage();

        var maps = lineage.GetOutboundMaps(Document, guideFieldPath);

        return SplitIfMultipleOutboundMaps(maps, guideFieldPath);//single map split into multiple segments, i.e. via confitional maps
    }

    // multi outbound maps (i.e. one from conditional maps) - is a separate lineage, and lineages must start separately
    // otherwise, the first map must always be the starting path
    private static IEnumerable<FlowDocumentItemMap[]> SplitIfMultipleOutboundMaps(FlowDocumentItemMap[] maps, string path)
    {
        // For example, maps [A, B, C, D] where A and C start at path give [A, B] and [C, D]. A
        // first map that does not start at path still opens the first segment, and empty input
        // yields nothing.
        var current = new List<FlowDocumentItemMap>();
        foreach (var map in maps)
        {
            if (map.Start == path && current.Count > 0)
            {
                var segment = current.ToArray();
                current.Clear();
                yield return segment;
            }

            current.Add(map);
        }

        if (current.Count > 0) yield return current.ToArray();
    }

    private IEnumerable<FlowDocumentItemMap[]> GetGuideFieldMapGroups(IHasLayout source)
    {
        // Ordering by the guide field's index in the source layout decides which group meets a new
        // field first.
        var resFilterMaps = Document.Maps
            .GetAllOutgoingForAction(source.Name, true)
            .Where(item => item?.DynamicMapProperties?.DynamicMapType == DynamicMapType.Guide)
            .OrderBy(item => source.Layout.Fields[item.Start.GetLastNode(), true].Index);

        return resFilterMaps.SelectMany(item => GetGuideFieldMaps(source, item.Start.GetLastNode()));
    }

    private IEnumerable<FlowDocumentItemMap> BuildThroughMapsUsingGuideMaps(BaseField field, FlowDocumentItemMap[] maps)
    {
        // Lazily copies each map with the field name put in by ReplaceNode(-1, ...). On database
        // destinations whose provider does not allow case-sensitive names and uses upper case, the
        // end name is upper-cased, so orderId becomes ORDERID.
        return maps.Select(current =>
        {
            var destinationFieldName = field.Name;
            if (Document.Actions[current.TopEndNode].ItemData is DataflowItemDataDestinationDatabase dataflowItemDataDestinationDatabase)
            {
                var provider = dataflowItemDataDestinationDatabase.DbWriterOptions.DbInfo.GetProvider();
                if (!provider.AllowsCaseSensitiveFieldNames && provider.UseUpperCaseFieldNames)
                {
                    destinationFieldName = destinationFieldName.ToUpper();
                }
            }

            var res = new FlowDocumentItemMap(current.Start.ReplaceNode(-1, field.Name),
                current.End.ReplaceNode(-1, destinationFieldName));

            res.DynamicMapProperties = current.DynamicMapProperties; // store properties

            return res;
        });
    }

    private void DeleteFieldAndCascade(IEnumerable<FlowDocumentItemMap> maps)
    {
        foreach (var map in maps)
        {
            var action = Document.Actions[map.TopEndNode];
            // Maps into destinations that cannot add elements at the map's parent object are left
            // alone.
            if (!(action.ItemData is ICanAddElement dest) || !dest.CanAddElement(map.End.RemoveLastNode())) continue;

            Document.Maps.Remove(map);
            // The map is removed first; the element is removed only while the destination layout
            // still has a field with that name.
            if (action.ItemData is IHasLayout hasLayout && hasLayout.Layout.Fields.Contains(map.End.GetLastNode()))
            {
                dest.RemoveElement(map.End);
            }
        }
    }

    private void AddFieldAndCascade(IEnumerable<FlowDocumentItemMap> maps, IMetaElement template)
    {
        foreach (var map in maps)
        {
            var targetObjectName = map.End.RemoveLastNode();
            var action = Document.Actions[map.TopEndNode];
            var dest = action.ItemData as ICanAddElement;
            // pathIsValid is true when the end path already resolves in the destination's inbound
            // meta. Such a map is kept even if CanAddElement refuses it.
            var pathIsValid = dest != null && new ObjectPath(map.End).IsValid(dest.GetInboundMeta());

            if ((dest == null || !dest.CanAddElement(targetObjectName)) && !pathIsValid)
                continue;

            // An item without a layout ends the whole method, not just this map, so any later maps
            // are not handled.
            if (action.ItemData is not IHasLayout hasLayout)
                return;

            // The element is added only when it is missing, and the map is added only when no map
            // already ends at its end path.
            if (!pathIsValid) dest.AddElement(targetObjectName, template);
            if (Document.Maps[map.End] == null)
                Document.Maps.Add(map);
        }
    }
}
