/*
 * Builds a lazily filled tree of metadata objects and their elements, in which each node can turn
 * its path into an AQL select item. A node's Expression chains the bracketed texts of its BaseNode
 * ancestors through member access. An ObjectNode starts with one NullNode placeholder. Its first
 * fill replaces the placeholder with element, referenced and child nodes taken from its
 * IMetaObject, following the tree's show flags and sort setting. UpdateMeta swaps metadata in
 * place and descends into object nodes that are already built.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Parsers.Aql;
using Selmerel.RulesEngine;

namespace Selmerel.BaseControls
{
    public abstract class BaseNode : TreeViewNodeViewModel
    {
        protected const string ELEMENT_NAME = "Column";
        protected const string COMPOSITE_COMPONENT_NAME = "CompositeFieldComponent";
        protected const string OBJECT_NAME = "Table";
        protected const string REF_OBJECT_NAME = "Ref";
        protected const string CHILD_OBJECT_NAME = "Child";
        /// <summary>
        /// Each subclass supplies what it contributes to a select list, built from Expression.
        /// </summary>
        public abstract AqlSelectItemBase SelectItem { get; }

        protected BaseNode(string text, TreeViewBaseWPF treeView, string descText = null)
            : base(text, descText, treeView)
        {
        }

        /// <summary>
        /// Recomputed on every read by walking up the parent chain, so it follows the node's
        /// current position.
        /// </summary>
        protected AeExpression Expression => BuildExpression();

        private AeExpression BuildExpression()
        {
            // A parentless node yields null, and so does one whose parent is not a BaseNode, so
            // paths start below the root. Example: root Orders, object Customer, element Name
            // gives [Customer] for Customer and a member access of [Customer] and [Name] for Name.
            if (ParentNode == null)
            {
                return null;
            }

            var input = new AeIdentifier("[" + Text + "]");

            return ((ParentNode as BaseNode)?.Expression) == null
                ? input
                : new AeMemberAccess(((ParentNode as BaseNode).Expression), input);
        }
    }

    public class ChildObjectNode : ObjectNode
    {
        public IMetaObject ParentMeta;

        public ChildObjectNode(string text, IMetaObject parent, IMetaObject child, TreeViewBaseWPF tree)
            : base(text, child, tree)
        {
            ParentMeta = parent;
            ImageKey = CHILD_OBJECT_NAME;
        }
    }

    public class ElementNode : BaseNode
    {
        public string ErrorText;
        public IMetaElement Meta;

        public ElementNode(string text, IMetaElement meta, TreeViewBaseWPF treeView) : base(text, treeView)
        {
            Meta = meta;
            ImageKey = ELEMENT_NAME;
            FontWeight = System.Windows.FontWeights.Normal;
            DescText = "(" + meta.DataType + ")";
        }

        public IMetaObject Container => (ParentNode as ObjectNode)?.Meta;

        public override AqlSelectItemBase SelectItem => new AqlSelectItem
        {
            Expression = Expression
        };
    }

    /// <summary>
    /// Placeholder child that lets an unfilled ObjectNode be expanded. It contributes no select
    /// item.
    /// </summary>
    public class NullNode : BaseNode
    {
        public NullNode(TreeViewBaseWPF treeView) : base("", treeView)
        {
        }

        public override AqlSelectItemBase SelectItem => null;
    }

    public class ObjectNode : BaseNode
    {
        /// <summary>
        /// Null when the tree control does not implement Common.IObjectTree. The parameterless
        /// FillNode passes this value on, and the fill reads show flags from it.
        /// </summary>
        private readonly Common.IObjectTree _treeView;

        public ObjectNode(string text, IMetaObject meta, TreeViewBaseWPF objectTreeWpf)
            : base(text, objectTreeWpf)
        {
            Meta = meta;
            _treeView = objectTreeWpf as Common.IObjectTree;
            ImageKey = OBJECT_NAME;
            FontWeight = System.Windows.FontWeights.Bold;
            // The placeholder keeps NeedsFilling true until the first fill replaces it.
            Add(new NullNode(objectTreeWpf));
            Expanded += OnExpanded;
        }

        private void OnExpanded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Fills only while the placeholder is the sole child, so a second expansion does not
            // rebuild. An object with no members ends up empty and is not refilled either.
            if (!(sender is ObjectNode node && node.NeedsFilling)) return;
            // An ObjectTreeWPF's SkipSort setting wins. Otherwise the node keeps its own value.
            node.SkipSort = (TreeView as ObjectTreeWPF)?.SkipSort ?? SkipSort;
            node.FillNode();
            (_treeView as ObjectTreeWPF)?.RaiseNodeFilled(this);
        }

        public IMetaObject Meta { get; set; }

        public bool SkipSort { get; internal set; }

        public bool NeedsFilling => TreeItems.Count == 1 && TreeItems[0] is NullNode;

        public override AqlSelectItemBase SelectItem => new AqlSelectItemDoubleWildCard { Prefix = Expression };

        public void FillNode()
        {
            FillNode(_treeView);
        }

        /// <summary>
        /// Fill node with from this object
        /// </summary>
        public void FillNode(Common.IObjectTree tree)
        {
            // Clearing removes the placeholder and any earlier children, so calling this again
            // rebuilds from the current Meta.
            TreeItems.Clear();

            // Objects that supply their own node sequence keep that order, mix elements with
            // related objects and ignore SkipSort.
            if (Meta is ISupportsNodeSequence)
            {
                FillNodeWithSequence(tree);
                return;
            }

            FillElementReferencedChildren(tree);
        }

        private void FillElementReferencedChildren(Common.IObjectTree tree)
        {
            if (tree.ShowElementNode) {
                AddElements();
            }

            // Referenced objects are added whatever the show flags say, after the elements and
            // before the child objects.
            AddParentAndReferenced();

            if (tree.ShowChildNodes) {
                AddChildren();
            }
        }

        private void AddChildren()
        {
            if (Meta?.Children == null) return;

            if (Meta is INeedsExpanding expanding) {
                expanding.Expand();
            }
                
            var children = Meta.Children.Cast<IMetaObject>().ToList();
            // With SkipSort set, the metadata order is kept. Otherwise nodes are ordered by Name
            // with the default string comparer, and OrderBy keeps equal names in their original
            // order.
            if (SkipSort) {
                foreach (var child in children)
                    AddChild(child);
            }
            else {
                foreach (var child in children.OrderBy(o => o.Name))
                    AddChild(child);
            }
        }

        private void AddParentAndReferenced()
        {
            if (Meta?.Referenced == null) return;
            if (Meta is INeedsExpanding expanding) {
                expanding.Expand();
            }

            // Aliases are looked up by index, and a null or empty alias falls back to the name.
            // Example: Customer with alias BillTo shows BillTo, and Customer with an empty alias
            // shows Customer.
            for (var i = 0; i < Meta.Referenced.Count; i++) {
                var reference = Meta.Referenced[i];
                var alias = Meta.Referenced.GetAlias(i);
                var name = string.IsNullOrEmpty(alias) ? reference.Name : alias;
                AddReferenced(reference, name);
            }
        }

        private void AddChild(IMetaObject child)
        {
            Add(new ChildObjectNode(child.Name, Meta, child, TreeView));
        }

        private void AddElements()
        {
            if (Meta == null) return;
            var elements = Meta.Elements.Cast<IMetaElement>().ToList();
            if (SkipSort) {
                foreach (var element in elements)
                    AddElement(element);
            }
            else {
                foreach (var element in elements.OrderBy(o => o.Name))
                    AddElement(element);
            }
        }

        private void FillNodeWithSequence(Common.IObjectTree tree)
        {
            if (Meta is INeedsExpanding expanding) {
                expanding.Expand();
            }
            
            foreach (var element in ((ISupportsNodeSequence)Meta).Nodes) {
                // Items matching neither case are skipped. An item that is both an IMetaElement
                // and an ISupportsCardinality is treated as an element.
                switch (element) {
                    case IMetaElement metaElement: {
                            if (!tree.ShowElementNode) continue;
                            AddElement(metaElement);
                            break;
                        }
                    case ISupportsCardinality supportsCardinality: {
                            // MaxOccurs of exactly 1 becomes a referenced node, which is always
                            // added. Any other value becomes a child node, and only when child
                            // nodes are shown. Both casts require the item to be an IMetaObject.
                            if (supportsCardinality.MaxOccurs != 1) {
                                if (tree.ShowChildNodes) {
                                    AddChild((IMetaObject)supportsCardinality);
                                }
                            }
                            else {
                                var secondaryNode = supportsCardinality;
                                AddReferenced((IMetaObject)secondaryNode);
                            }
                            break;
                        }
                }
            }
        }

        private void AddReferenced(IMetaObject referenced, string alias = null)
        {
            Add(new ReferencedObjectNode(alias ?? referenced.Name, Meta, referenced, TreeView));
        }

        private void AddElement(IMetaElement element)
        {
            var elementNode = new ElementNode(element.Name, element, TreeView);
            // Names containing $, for example Address$City, get the composite-component image
            // instead of the plain element image.
            if (element.Name.Contains("$"))
            {
                elementNode.ImageKey = COMPOSITE_COMPONENT_NAME;
            }
            Add(elementNode);
        }

        public void UpdateMeta(IMetaObject meta)
        {
            // Takes the first direct child whose Text equals the name and recurses only if that
            // child is an ObjectNode. An unexpanded object holds only the placeholder, and an
            // aliased referenced node has a different Text, so neither is matched.
            void UpdateDescendantMeta(IMetaObject descendentMeta)
            {
                (TreeItems.Where(node => node?.Text?.Equals(descendentMeta.Name) == true)
                   .FirstOrDefault() as ObjectNode)?.UpdateMeta(descendentMeta);
            }

            // Meta is replaced first so the loops read the new object's Referenced and Children.
            Meta = meta;
            foreach (IMetaObject referencedNode in Meta.Referenced)
            {
                UpdateDescendantMeta(referencedNode);
            }

            foreach (IMetaObject childObject in Meta.Children)
            {
                UpdateDescendantMeta(childObject);
            }
        }
    }
}
