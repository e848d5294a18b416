/*
 * Turns a raw meta object tree plus an action's node transforms into the tree shown for layout.
 * TransformToDisplay works on the result of MetaObjectBuilder.Build and makes two passes over it.
 * The first removes nodes and elements marked Hide. The second removes hidden elements again and
 * adds Flatten, Merge, Route and IncomingConditional copies of collection children to their
 * parent. Both passes name nodes by dotted paths built from the root name and child names, which
 * must match the transform list's keys. GetModifiedNodes separately builds a pruned tree holding
 * only nodes with transforms or transformed descendants.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;
using System;
using System.Collections;
using System.Diagnostics;
using System.Linq;

namespace Selmerel.Transfer
{
    [DebuggerDisplay("{GetType().Name} {RawMeta?.Name}")]
    public class MetaObjectTransformer
    {
        private readonly ActionMetaTransform ActionTransform;
        /// <summary>
        /// Stays null when built from an ActionMetaTransform alone; TransformToDisplay reads it
        /// whenever any transform exists.
        /// </summary>
        private readonly IMetaObject RawMeta;

        public MetaObjectTransformer(ActionMetaTransform actionTransform)
        {
            ActionTransform = actionTransform;
        }

        public MetaObjectTransformer(ISupportsOutboundMetaTransform outbound) : this(outbound.OutboundTransform)
        {
            RawMeta = outbound.OutboundRawMeta;
        }

        public MetaObjectTransformer(ISupportsInboundMetaTransform inbound) : this(inbound.InboundTransform)
        {
            RawMeta = inbound.InboundRawMeta;
        }

        private MetaObjectNodeTransformList Transforms => ActionTransform.Transforms;
        public IMetaObject GetModifiedNodes(IMetaObject meta)
        {
            // Never returns null: with no transforms, or nothing matched, the caller gets an empty
            // object carrying the root's name.
            return Transforms.Count == 0 
                ? new MetaObject(meta.Name) 
                : GetModifiedNodes(meta, meta.Name) ?? new MetaObject(meta.Name);
        }

        /// <summary>
        /// Returns null when neither this path nor any descendant has a transform, so the caller
        /// leaves the node out of the pruned tree.
        /// </summary>
        private IMetaObject GetModifiedNodes(IMetaObject meta, string path)
        {
            var containsDescendent = ActionTransform.ContainsAnyDescendentOfPath(path);

            var exists = Transforms.TryGet(path, out MetaObjectNodeTransform transform);
            if (!exists && !containsDescendent)
            {
                return null;
            }

            var target = new MetaObject(meta.Name);

            if (transform != null)
            {
                //adds all of the node's elements to target
                foreach (MetaElementTransform elemTransform in transform.Elements)
                {
                    // Only elements that have an element transform and exist in meta are copied;
                    // element transforms naming absent elements are skipped.
                    if (meta.Elements.Contains(elemTransform.Name))
                    {
                        var element = meta.Elements[elemTransform.Name];
                        target.Elements.Add( new MetaElement(element));
                    }
                }
            }

            // Without transformed descendants there is nothing to collect below, so recursion
            // stops here.
            if (!containsDescendent)
            {
                return target;
            }

            // Referenced and child nodes are recursed with the same "parent.child" path scheme;
            // the results are cast back to MetaObject before being attached.
            for (var i = 0; i < meta.Referenced.Count; i++)
            {
                var child = meta.GetReferencedAt(i);
                var result = GetModifiedNodes(child, $"{path}.{child.Name}");
                if (result != null)
                {
                    target.Referenced.Add((MetaObject)result);
                }
            }

            for (var i = 0; i < meta.Children.Count; i++)
            {
                var child = meta.GetChildAt(i);
                var result = GetModifiedNodes(child, $"{path}.{child.Name}");
                if (result != null)
                {
                    target.Children.Add((MetaObject)result);
                }
            }
            return target;
        }

        public IMetaObject TransformToDisplay()
        {
            if (Transforms.Count == 0)
            {
                // With no transforms, the raw meta object itself is returned rather than a built
                // one.
                return RawMeta;
            }

            var displayMeta = MetaObjectBuilder.Build(RawMeta, null, true);

            // Hiding runs first, so hidden nodes and elements are gone before any collection
            // copies are built from the tree.
            displayMeta = TransformToDisplayHide(displayMeta, RawMeta.Name);

            return TransformToDisplay(displayMeta, RawMeta.Name);
        }

        private MetaObject TransformToDisplayHide(MetaObject meta, string path)
        {
            if (Transforms.TryGet(path, out MetaObjectNodeTransform transform))
            {
                RemoveHiddenElements(meta, transform);
            }

            // Both loops run backwards because a Hide transform removes the entry at index i.
            for (var i = meta.Referenced.Count - 1; i >= 0; --i)
            {
                TransformReferencedHide(meta, path, i);
            }

            for (int i = meta.Children.Count - 1; i >= 0; --i)
            {
                TransformChildHide(meta, path, i);
            }

            return meta;
        }

        private void TransformReferencedHide(IMetaObject parent, string parentPath, int i)
        {
            var child = (MetaObject) parent.GetReferencedAt(i);
            var childPath = $"{parentPath}.{child.Name}";
            // A node without its own transform is recursed into, and the result is stored back at
            // the same index. A node with one is either removed (Hide) or has only its own
            // elements trimmed, and this pass does not descend below it.
            if (!Transforms.TryGet(childPath, out MetaObjectNodeTransform transform))
            {
                ((IList)parent.Referenced)[i] = TransformToDisplayHide(child, childPath);
            }
            else
            {
                if (transform.TransformationType == MetaObjectTransformType.Hide)
                {
                    parent.Referenced.RemoveAt(i);
                    return;
                }

                RemoveHiddenElements(child, transform);
            }
        }

        private void TransformChildHide(MetaObject parent, string parentPath, int childIndex)
        {
            var child = (MetaObject) parent.GetChildAt(childIndex);
            var childPath = $"{parentPath}.{child.Name}";

            // Same rule as for referenced nodes: Hide removes the child, any other transform only
            // trims its elements, and only untransformed children are recursed into.
            if (Transforms.Contains(childPath))
            {
                var childTransform = Transforms[childPath];
                if (childTransform.TransformationType == MetaObjectTransformType.Hide)
                {
                    parent.Children.RemoveAt(childIndex);
                }
                else
                {
                    RemoveHiddenElements(child, childTransform);
                }
            }
            else
            {
                TransformToDisplayHide(child, childPath);
            }
        }

        private MetaObject TransformToDisplay(MetaObject meta, string path)
        {
            // Element hiding is applied again here, which covers nodes whose descendants the first
            // pass did not visit.
            if (Transforms.TryGet(path, out MetaObjectNodeTransform transform))
            {
                RemoveHiddenElements(meta, transform);
            }

            // Referenced nodes are handled before children, so copies that child transforms append
            // to parent.Referenced are not revisited in this call.
            for (var i = meta.Referenced.Count - 1; i >= 0; --i)
            {
                TransformReferenced(meta, path, i);
            }

            for (int i = meta.Children.Count - 1; i >= 0; --i)
            {
                TransformChild(meta, path, i);
            }

            return meta;
        }

        private void TransformReferenced(IMetaObject parent, string path, int i)
        {
            var child = (MetaObject) parent.GetReferencedAt(i);
            var childPath = $"{path}.{child.Name}";
            // Both branches recurse with the child's path; only when the child has a transform is
            // the returned object stored back at index i.
            if (Transforms.TryGet(childPath, out MetaObjectNodeTransform childTransform))
            {
                ((IList)parent.Referenced)[i] = TransformToDisplay(child, childPath);
            }
            else
            {
                TransformToDisplay(child, childPath);
            }
        }

        private static void RemoveHiddenElements(MetaObject meta, MetaObjectNodeTransform transform)
        {
            foreach (MetaElementTransform elemTransform in transform.Elements)
            {
                // Matches on the last node of the element transform's name, so "Lines.Qty" and
                // "Qty" both hit element "Qty"; names not found are skipped.
                var index = meta.Elements.IndexOf(elemTransform.Name.GetLastNode());

                if (index < 0) continue;
                
                if (elemTransform.TransformType == MetaElementTransformType.Hide)
                {
                    meta.Elements.RemoveAt(index);
                }
                else if (!elemTransform.AllowInboundMapping)
                {
                    // An element that is not hidden but disallows inbound mapping stays visible
                    // and is made read-only.
                    meta.Elements[index].CanWrite = false;
                }
            }
        }

        private void TransformChild(MetaObject parent, string path, int childIndex)
        {
            var child = (MetaObject)parent.GetChildAt(childIndex);
            var childPath = $"{path}.{child.Name}";

            // The original child remains in parent.Children in every case; the transform branches
            // only add copies.
            if (Transforms.Contains(childPath))
            {
                var childTransform = Transforms[childPath];

                switch (childTransform.TransformationType)
                {
                    // A Flatten with ItemCount 0 or less fails this guard and falls through to the
                    // default branch, displaying the child as an ordinary one.
                    case MetaObjectTransformType.Flatten when childTransform.ItemCount > 0:
                        TransformCollectionFlatten(parent, child, childPath, childTransform);
                        break;
                    case MetaObjectTransformType.Merge:
                        TransformCollectionMerge(parent, child, childPath, childTransform);
                        break;
                    case MetaObjectTransformType.Route or MetaObjectTransformType.IncomingConditional:
                        TransformCollectionConditionalNodes(parent, child, childPath, childTransform);
                        break;
                    default:
                        TransformToDisplay(child, childPath);
                        break;
                }
            }
            else
            {
                TransformToDisplay(child, childPath);
            }

        }

        private void TransformCollectionConditionalNodes(MetaObject parent, MetaObject child, string childPath, MetaObjectNodeTransform childTransform)
        {
            // The child is built again and transformed on its own path, so every copy carries the
            // child's own nested transforms.
            var collection = TransformToDisplay(MetaObjectBuilder.Build(child, null, true), childPath);

            for (var i = 0; i < childTransform.RouteConditions.Count; i++)
            {
                var condition = childTransform.RouteConditions[i];

                // Inactive conditions add no node, but i still counts them, so each name comes
                // from the condition at that index.
                if (!condition.IsActive)
                {
                    continue;
                }

                var transformedNode = new MetaObject(collection, childTransform.GetFlattenedName(i))
                {
                    Indicator = MetaObjectIndicators.RouteMeta
                };

                // Route copies go to parent.Referenced; IncomingConditional copies are appended to
                // parent.Children beyond the caller's backward loop position, so they are not
                // transformed again.
                if (childTransform.TransformationType == MetaObjectTransformType.Route)
                {
                    parent.Referenced.Add(transformedNode);
                }
                else
                {
                    parent.Children.Add(transformedNode);
                }
            }
        }

        private void TransformCollectionFlatten(MetaObject parent, MetaObject child, string childPath, MetaObjectNodeTransform childTransform)
        {
            var collection = TransformToDisplay(MetaObjectBuilder.Build(child, null, true), childPath);
            
            if (childTransform.TransformationType == MetaObjectTransformType.Flatten)
            {
                // The original collection is marked with no indicator and stays readable and
                // writable.
                SetIndicators(child, MetaObjectIndicators.None, true, true);

                // With the default ItemCount of 2 and a last node "Lines", this adds referenced
                // nodes "Lines_0" and "Lines_1", each marked RouteMeta and read-only.
                for (var i = 0; i < childTransform.ItemCount; i++)
                {
                    var transformedNode = new MetaObject(collection, childTransform.GetFlattenedName(i));

                    SetIndicators(transformedNode, MetaObjectIndicators.RouteMeta, false, true);

                    parent.Referenced.Add(transformedNode);
                }
            }
        }

        private void TransformCollectionMerge(MetaObject parent, MetaObject child, string childPath, MetaObjectNodeTransform childTransform)
        {
            var collection = TransformToDisplay(MetaObjectBuilder.Build(child, null, true), childPath);

            if (childTransform.TransformationType == MetaObjectTransformType.Merge)
            {
                // The original collection is marked MergeMeta and made read-only, while each of
                // the ItemCount copies is a writable FragmentMeta fragment added to
                // parent.Referenced.
                SetIndicators(child, MetaObjectIndicators.MergeMeta, false, true);

                for (var i = 0; i < childTransform.ItemCount; i++)
                {
                    var transformedNode = new MetaObject(collection, childTransform.GetFlattenedName(i));
                    SetIndicators(transformedNode, MetaObjectIndicators.FragmentMeta, true, true);
                    parent.Referenced.Add(transformedNode);
                }
            }
        }

        /// <summary>
        /// Applies the flags and indicator to this node and, recursively, to its Children only;
        /// Referenced nodes are left unchanged and null children are skipped.
        /// </summary>
        private void SetIndicators(MetaObject meta, MetaObjectIndicators indicator, bool writeIndicator, bool readIndicator)
        {
            // set write indicator
            meta.SetElementWriteFlag(writeIndicator);
            meta.SetElementReadFlag(readIndicator);
            meta.Indicator = indicator;

            foreach (MetaObject child in meta.Children)
            {
                if (child is not null)
                {
                    SetIndicators(child, indicator, writeIndicator, readIndicator);
                }
            }
        }
    }
}
