/*
 * Collapses a flow document's field maps into a shorter list. Maps are grouped by the action names
 * before the first dot of their start and end paths. For each pair of actions that both have
 * layouts, FindCommonFields looks for parent paths whose mapped child names match on both sides.
 * When any are found, one action-level wildcard map replaces the maps under those parents, and all
 * other maps pass through unchanged.
 */
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer.Descriptions
{
    public static class FlowDocumentItemMapDescriptor
    {
        public static FlowDocumentMapList GetSimplifiedMapList(this FlowDocument flowDocument)
        {
            var rootLevelMaps = new FlowDocumentMapList();

            // Group maps by source and target actions
            var gMaps = flowDocument.Maps.GroupBy(m => new {
                SourceAction = m.Start.Split('.')[0],
                TargetAction = m.End.Split('.')[0]
            });

            // Maps share a group only when both action names are equal; a start or end with no dot
            // uses its whole text as the action name.
            foreach (var g in gMaps)
            {
                var sourceAction = flowDocument.Actions[g.Key.SourceAction];
                var targetAction = flowDocument.Actions[g.Key.TargetAction];

                var sourceLayoutNode = sourceAction.ItemData.GetLayoutStructure();
                var targetLayoutNode = targetAction.ItemData.GetLayoutStructure();

                // Without both layouts nothing can be compared, so every map of this pair is kept
                // as given.
                if (sourceLayoutNode == null ||
                    targetLayoutNode == null)
                {
                    foreach (var map in g)
                    {
                        rootLevelMaps.Add(map);
                    }
                    continue;
                }

                // Get all actual mappings between these actions
                var actualMappings = g.Select(m => (m.Start, m.End)).ToList();

                var commonFields = FindCommonFields(sourceLayoutNode, targetLayoutNode, actualMappings);

                if (commonFields.Any())
                {
                    // One wildcard map between the two action names stands for every matched
                    // parent, however many there are, and takes the MapValueType of the group's
                    // first map.
                    var rootMap = new FlowDocumentItemMap
                    {
                        Start = g.Key.SourceAction + ".*",
                        End = g.Key.TargetAction + ".*",
                        MapValueType = g.First().MapValueType
                    };
                    rootLevelMaps.Add(rootMap);
                }

                // TrimEnd('*') turns "A.Order.*" into the prefix "A.Order.", so a map such as
                // A.Order.Id->B.Order.Id is dropped only when both its start and its end lie under
                // the same matched pair of parents.
                var remainingMaps = actualMappings.Where(m =>
                    !commonFields.Any(c => m.Start.StartsWith(c.Start.TrimEnd('*')) &&
                                         m.End.StartsWith(c.End.TrimEnd('*')))).ToList();

                foreach (var field in remainingMaps)
                {
                    // When the same start and end occur more than once, each copy takes the
                    // MapValueType of the first such map.
                    var originalMap = g.First(m => m.Start == field.Start && m.End == field.End);
                    rootLevelMaps.Add(new FlowDocumentItemMap
                    {
                        Start = field.Start,
                        End = field.End,
                        MapValueType = originalMap.MapValueType
                    });
                }
            }

            return rootLevelMaps;
        }

        /// <summary>
        /// Example: for A.Order.Id-&gt;B.Order.Id and A.Order.Name-&gt;B.Order.Name, the source
        /// group A.Order holds {Id, Name}. The first target group with two entries is B.Order with
        /// {Id, Name}. The sets match and both parents are non-empty, so (A.Order.*, B.Order.*) is
        /// returned.
        /// </summary>
        private static List<(string Start, string End)> FindCommonFields(
            MetadataTreeNode source,
            MetadataTreeNode target,
            List<(string Start, string End)> mappedFields)
        {
            var commonFields = new List<(string Start, string End)>();

            // Group mapped fields by their parent paths for better analysis
            var sourceGroups = mappedFields.GroupBy(m => GetParentPath(m.Start));
            var targetGroups = mappedFields.GroupBy(m => GetParentPath(m.End));

            // For each source group, check if all its direct children are mapped to a corresponding target group
            foreach (var sourceGroup in sourceGroups)
            {
                var sourceParent = sourceGroup.Key;
                var sourceFields = sourceGroup.Select(m => GetLastSegment(m.Start)).ToHashSet();

                // Find corresponding target group
                var targetGroup = targetGroups.FirstOrDefault(g =>
                    g.Count() == sourceGroup.Count());

                // A target group is chosen only because it has as many entries as the source
                // group, not by name; only the first such group is tried, and its last-segment set
                // must then equal the source's.
                if (targetGroup != null)
                {
                    var targetParent = targetGroup.Key;
                    var targetFields = targetGroup.Select(m => GetLastSegment(m.End)).ToHashSet();

                    // If all fields in source group are mapped to fields in target group
                    if (sourceFields.SetEquals(targetFields) &&
                        !string.IsNullOrEmpty(sourceParent) &&
                        !string.IsNullOrEmpty(targetParent))
                    {
                        commonFields.Add((sourceParent + ".*", targetParent + ".*"));
                    }
                }
            }

            return commonFields;
        }

        /// <summary>
        /// "A.Order.Id" gives "A.Order"; a path with no dot, or whose only dot is its first
        /// character, gives an empty string, and such parents never collapse.
        /// </summary>
        private static string GetParentPath(string path)
        {
            var lastDot = path.LastIndexOf('.');
            if (lastDot <= 0) return string.Empty;
            return path.Substring(0, lastDot);
        }

        /// <summary>
        /// "A.Order.Id" gives "Id"; a path without a dot is returned whole.
        /// </summary>
        private static string GetLastSegment(string path)
        {
            var lastDot = path.LastIndexOf('.');
            if (lastDot < 0) return path;
            return path.Substring(lastDot + 1);
        }
    }
}
