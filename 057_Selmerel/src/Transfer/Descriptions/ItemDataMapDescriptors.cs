/*
 * Compares the layout of one flow item with another's and renders layouts as text. GetLayoutDiff
 * walks both layout trees from their roots in step, pairing data elements and child objects by
 * name. Matched elements become "source->target" path strings, and a fully matching element set
 * becomes one "parent.*->parent.*" entry. Elements or whole objects found on only one side are
 * listed as unmapped source fields or new target fields. ConsolidateMappings then drops detail
 * entries covered by a wildcard. GetActionDescription packs an indented tree listing and, when a
 * source item is given, a one-line summary of that diff.
 */
using Selmerel.Transfer.Descriptions;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Selmerel.Transfer.Descriptions
{
    public static class ItemDataMapDescriptors
    {
        /// <summary>
        /// FullLayout stays unset when the item has no layout structure, and DiffDescription stays
        /// unset when sourceItemData is null.
        /// </summary>
        public static ActionLayoutDescription GetActionDescription(this IFlowItemData itemData, string actionName, string actionType, IFlowItemData sourceItemData = null)
        {
            var description = new ActionLayoutDescription
            {
                ActionName = actionName,
                ActionType = actionType
            };

            var fullLayoutNode = itemData.GetLayoutStructure();
            if (fullLayoutNode != null)
            {
                description.FullLayout = FormatMetadataTree(fullLayoutNode);
            }

            // Get diff if source exists
            if (sourceItemData != null)
            {
                description.DiffDescription = GetDiffDescription(itemData, sourceItemData);
            }

            return description;
        }

        private static string GetDiffDescription(IFlowItemData targetItemData, IFlowItemData sourceItemData)
        {
            // The receiver of GetLayoutDiff is the side whose fields count as source. So
            // sourceItemData supplies the source paths and targetItemData supplies the target
            // paths.
            var diff = sourceItemData.GetLayoutDiff(targetItemData);
            // Example: wildcard mappings [A.*->B.*], new [B.X] and unmapped [A.Y] produce
            // "A.*->B.*, +B.X, -A.Y". Only wildcard mappings are listed here; individual field
            // mappings never appear in this text.
            var changes = new StringBuilder();

            // First find all the root object mappings
            var rootMappings = diff.Mappings.Where(m => m.EndsWith(".*")).ToList();
            if (rootMappings.Any())
            {
                changes.Append(string.Join(", ", rootMappings));
            }

            // Show new fields
            if (diff.NewTargetFields.Any())
            {
                // A separator is added only after earlier text, so the result has no leading comma
                // and is empty when nothing was found.
                if (changes.Length > 0)
                    changes.Append(", ");
                // The Join separator carries the sign for every later entry, so this Append
                // supplies it for the first entry only; the minus list below works the same way.
                changes.Append("+");
                changes.Append(string.Join(", +", diff.NewTargetFields));
            }

            // Show unmapped source fields
            if (diff.UnmappedSourceFields.Any())
            {
                if (changes.Length > 0)
                    changes.Append(", ");
                changes.Append("-");
                changes.Append(string.Join(", -", diff.UnmappedSourceFields));
            }

            return changes.ToString();
        }

        /// <summary>
        /// Each node prints as "Name [NodeType]" on its own line, indented two spaces per depth
        /// level, with each child's subtree following its parent depth-first in child order.
        /// </summary>
        private static string FormatMetadataTree(MetadataTreeNode node, int indent = 0)
        {
            if (node == null) return string.Empty;

            var sb = new StringBuilder();
            var indentStr = new string(' ', indent * 2);

            // Add current node
            sb.AppendLine($"{indentStr}{node.Name} [{node.NodeType}]");

            // Add children
            foreach (var child in node.Nodes)
            {
                sb.Append(FormatMetadataTree(child, indent + 1));
            }

            return sb.ToString();
        }

        public static LayoutDiffResult GetLayoutDiff(this IFlowItemData sourceItemData, IFlowItemData targetItemData)
        {
            var sourceLayoutNode = sourceItemData.GetLayoutStructure();
            var targetLayoutNode = targetItemData.GetLayoutStructure();

            // If either side lacks a layout, the result holds three empty arrays, not nulls.
            if (sourceLayoutNode == null || targetLayoutNode == null)
            {
                return new LayoutDiffResult
                {
                    Mappings = System.Array.Empty<string>(),
                    UnmappedSourceFields = System.Array.Empty<string>(),
                    NewTargetFields = System.Array.Empty<string>()
                };
            }

            var mappings = new List<string>();
            var unmappedSourceFields = new List<string>();
            var newTargetFields = new List<string>();

            // The recursion fills the three lists in place; both paths start empty, so every
            // produced path begins with a root node name.
            AnalyzeMappingsAndDiff(sourceLayoutNode, targetLayoutNode, "", "", mappings, unmappedSourceFields, newTargetFields);

            return new LayoutDiffResult
            {
                Mappings = ConsolidateMappings(mappings),
                UnmappedSourceFields = unmappedSourceFields.ToArray(),
                NewTargetFields = newTargetFields.ToArray()
            };
        }

        /// <summary>
        /// sourcePath and targetPath are the dotted paths of the parents of sourceNode and
        /// targetNode, not of the nodes themselves, and a full element path is parent path, node
        /// name and element name. Example: root Order with child object Lines holding Qty visits
        /// Lines with sourcePath "Order", giving "Order.Lines.Qty".
        /// </summary>
        private static void AnalyzeMappingsAndDiff(MetadataTreeNode sourceNode, MetadataTreeNode targetNode,
            string sourcePath, string targetPath, List<string> mappings,
            List<string> unmappedSourceFields, List<string> newTargetFields)
        {
            // First handle direct child data elements (only in the same root)
            var sourceElements = sourceNode.Nodes.Where(c => c.NodeType == NodeType.DataElement).ToList();
            var targetElements = targetNode.Nodes.Where(c => c.NodeType == NodeType.DataElement).ToList();

            // If all direct child elements match in this parent, map them at root level
            if (sourceElements.Count > 0 && sourceElements.Count == targetElements.Count &&
                sourceElements.All(se => targetElements.Any(te => te.Name == se.Name)))
            {
                // This branch needs at least one source element, equal counts and every source
                // name present on the target side. It then records no per-element mappings and no
                // unmapped or new elements at this level. A source with no elements falls to the
                // else branch, where each target element is reported as new.
                var sourceRoot = string.IsNullOrEmpty(sourcePath) ? sourceNode.Name : sourcePath + "." + sourceNode.Name;
                var targetRoot = string.IsNullOrEmpty(targetPath) ? targetNode.Name : targetPath + "." + targetNode.Name;
                mappings.Add(sourceRoot + ".*->" + targetRoot + ".*");
            }
            else
            {
                // Map matching direct child elements individually
                foreach (var sourceElement in sourceElements)
                {
                    // Elements are paired by name only, and the first target element with that
                    // name is taken.
                    var targetElement = targetElements.FirstOrDefault(te => te.Name == sourceElement.Name);
                    if (targetElement != null)
                    {
                        var sourceFull = string.IsNullOrEmpty(sourcePath) ?
                            sourceNode.Name + "." + sourceElement.Name :
                            $"{sourcePath}.{sourceNode.Name}.{sourceElement.Name}";
                        var targetFull = string.IsNullOrEmpty(targetPath) ?
                            targetNode.Name + "." + targetElement.Name :
                            $"{targetPath}.{targetNode.Name}.{targetElement.Name}";
                        mappings.Add(sourceFull + "->" + targetFull);
                    }
                    else
                    {
                        // Track unmapped source fields at any level
                        var path = string.IsNullOrEmpty(sourcePath) ?
                            sourceNode.Name + "." + sourceElement.Name :
                            $"{sourcePath}.{sourceNode.Name}.{sourceElement.Name}";
                        unmappedSourceFields.Add(path);
                    }
                }

                // Track new target fields
                foreach (var targetElement in targetElements)
                {
                    // A target element counts as new only when no source element at this level has
                    // its name.
                    if (!sourceElements.Any(se => se.Name == targetElement.Name))
                    {
                        var path = string.IsNullOrEmpty(targetPath) ?
                            targetNode.Name + "." + targetElement.Name :
                            $"{targetPath}.{targetNode.Name}.{targetElement.Name}";
                        newTargetFields.Add(path);
                    }
                }
            }

            // Then handle object-to-object mappings
            var sourceObjects = sourceNode.Nodes.Where(c =>
                c.NodeType == NodeType.SingleObject ||
                c.NodeType == NodeType.RepeatingObject).ToList();
            var targetObjects = targetNode.Nodes.Where(c =>
                c.NodeType == NodeType.SingleObject ||
                c.NodeType == NodeType.RepeatingObject).ToList();

            // Child objects of either kind, single or repeating, are paired by name alone, and a
            // matched pair is compared recursively with both paths extended by the current node
            // names. Node types other than DataElement, SingleObject and RepeatingObject are not
            // looked at here.
            foreach (var sourceObject in sourceObjects)
            {
                var targetObject = targetObjects.FirstOrDefault(to => to.Name == sourceObject.Name);
                if (targetObject != null)
                {
                    var newSourcePath = string.IsNullOrEmpty(sourcePath) ? sourceNode.Name : sourcePath + "." + sourceNode.Name;
                    var newTargetPath = string.IsNullOrEmpty(targetPath) ? targetNode.Name : targetPath + "." + targetNode.Name;
                    AnalyzeMappingsAndDiff(sourceObject, targetObject, newSourcePath, newTargetPath,
                        mappings, unmappedSourceFields, newTargetFields);
                }
                else
                {
                    // Source object has no match - all fields are unmapped
                    var sourceNewPath = (string.IsNullOrEmpty(sourcePath) ? sourceNode.Name : sourcePath + "." + sourceNode.Name) + "." + sourceObject.Name;
                    // The path passed in is the object's own path. AddAllFieldsAsUnmapped appends each
                    // child's name itself.
                    AddAllFieldsAsUnmapped(sourceObject, sourceNewPath, unmappedSourceFields);
                }
            }

            // Find target objects that have no source
            foreach (var targetObject in targetObjects)
            {
                // Objects that exist only on the target side have all their elements, at any
                // depth, listed as new.
                if (!sourceObjects.Any(so => so.Name == targetObject.Name))
                {
                    var targetNewPath = (string.IsNullOrEmpty(targetPath) ? targetNode.Name : targetPath + "." + targetNode.Name) + "." + targetObject.Name;
                    AddAllFieldsAsNew(targetObject, targetNewPath, newTargetFields);
                }
            }
        }

        /// <summary>
        /// basePath is the path of node itself. Each DataElement child is added as basePath plus
        /// its name; any other child is walked with its own name appended, so elements at every
        /// depth are listed.
        /// </summary>
        private static void AddAllFieldsAsUnmapped(MetadataTreeNode node, string basePath, List<string> unmappedFields)
        {
            foreach (var child in node.Nodes)
            {
                if (child.NodeType == NodeType.DataElement)
                {
                    unmappedFields.Add(basePath + "." + child.Name);
                }
                else
                {
                    AddAllFieldsAsUnmapped(child, basePath + "." + child.Name, unmappedFields);
                }
            }
        }

        /// <summary>
        /// Same walk as AddAllFieldsAsUnmapped, collecting into newFields.
        /// </summary>
        private static void AddAllFieldsAsNew(MetadataTreeNode node, string basePath, List<string> newFields)
        {
            foreach (var child in node.Nodes)
            {
                if (child.NodeType == NodeType.DataElement)
                {
                    newFields.Add(basePath + "." + child.Name);
                }
                else
                {
                    AddAllFieldsAsNew(child, basePath + "." + child.Name, newFields);
                }
            }
        }

        /// <summary>
        /// Only the consolidated mapping strings are returned; the unmapped and new field lists are
        /// discarded.
        /// </summary>
        public static string[] GetMappingDescriptions(this IFlowItemData sourceItemData, IFlowItemData targetItemData)
        {
            return sourceItemData.GetLayoutDiff(targetItemData).Mappings;
        }

        /// <summary>
        /// Wildcard entries come first in their original order, followed by the uncovered detail
        /// entries in theirs.
        /// </summary>
        private static string[] ConsolidateMappings(List<string> mappings)
        {
            var consolidated = new List<string>();

            // Group root object mappings
            var rootMappings = mappings.Where(m => m.EndsWith(".*")).ToList();
            var detailedMappings = mappings.Where(m => !m.EndsWith(".*")).ToList();

            // Add root mappings
            consolidated.AddRange(rootMappings);

            // Only add detailed mappings that aren't already covered by root mappings
            foreach (var detail in detailedMappings)
            {
                // Only the source side of a detail entry is checked against the wildcards.
                var sourcePath = detail.Split("->")[0];
                var isCovered = rootMappings.Any(root =>
                {
                    // Removing ".*" turns "Order.*->Order.*" into the source "Order", and the
                    // check is a plain prefix test on characters, so
                    // "Order.Lines.Qty->Order.Lines.Qty" counts as covered. A wildcard made at the
                    // root begins with the root name, so it covers every detail entry, since all
                    // their sources also start with that name.
                    var rootSource = root.Split("->")[0].Replace(".*", "");
                    return sourcePath.StartsWith(rootSource);
                });

                if (!isCovered)
                {
                    consolidated.Add(detail);
                }
            }

            return consolidated.ToArray();
        }
    }
}
