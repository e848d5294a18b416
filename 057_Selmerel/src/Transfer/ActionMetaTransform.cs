/*
 * Holds an action's layout transforms for individual nodes, each keyed by a dotted object path,
 * and runs operations over the whole set. RemoveInvalid drops transforms whose path no longer
 * resolves against the top meta object and trims the element transforms of the rest. Renamed
 * rewrites the leading path node after a rename, and Verify hands the verifier to each node
 * transform. BuildDisplayLayout builds a MetaObjectTransformer from the given source's own
 * transform and raw meta.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class ActionMetaTransform
    {
        public bool IsEmpty => Transforms.Count == 0;

        public MetaObjectNodeTransformList Transforms { get; } = new MetaObjectNodeTransformList();

        /// <summary>
        /// Every node's expressions, each paired with a setter, so callers can rewrite expression
        /// text in place across the whole action.
        /// </summary>
        public IEnumerable<ExpressionWithSetter> Expressions => Transforms.SelectMany(item => item.Expressions);

        public void RemoveInvalid(IMetaObject topMeta)
        {
            if (topMeta == null)
            {
                return;
            }

            // Walks from the end so that removing the current entry does not shift the entries
            // still to be visited.
            for (int i = Transforms.Count-1; i >= 0; --i)
            {
                var nodeTransform = Transforms[i];

                var path = new ObjectPath(nodeTransform.Path);
                if (!path.IsValid(topMeta, topMeta.Name, true))
                {
                    Transforms.Remove(nodeTransform.Name);
                }
                else
                {
                    // A path that resolves keeps its transform, but element transforms naming
                    // elements absent from the resolved node's meta are removed.
                    nodeTransform.RemoveInvalid(path.Meta);   
                }
            }
        }

        public bool ContainsAnyDescendentOfPath(string path)
        {
            // The trailing dot limits matches to true descendants: for "Order.Lines" it matches
            // "Order.Lines.Item" but not "Order.LinesX" or "Order.Lines" itself.
            return Transforms.Any(item => item.Path.StartsWith($"{path}."));
        }

        public IMetaObject BuildDisplayLayout(ISupportsInboundMetaTransform transform)
        {
            var helper = new MetaObjectTransformer(transform);
            return helper.TransformToDisplay();
        }

        public IMetaObject BuildDisplayLayout(ISupportsOutboundMetaTransform transform)
        {
            var helper = new MetaObjectTransformer(transform);
            return helper.TransformToDisplay();
        }

        internal void Renamed(string oldName, string newName)
        {
            foreach (var node in Transforms)
            {
                // Only the first node is compared, so "Old.Lines" becomes "New.Lines" while a
                // deeper node also named "Old" is left alone.
                var firstNode = node.Path.GetFirstNode();
                if (firstNode == oldName)
                {
                    node.Path = node.Path.ReplaceNode(0, newName);
                }
            }
        }

        public void Verify(FlowDocumentVerifier verifier, IMetaObject topMeta, string actionName)
        {
            foreach (var nodeTransform in Transforms)
            {
                nodeTransform.Verify(verifier, topMeta, actionName);
            }
        }
    }
}
