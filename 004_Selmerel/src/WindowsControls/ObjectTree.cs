/*
 * Shows a tree of metadata objects for a NetContext that is built lazily. Each context entry
 * becomes a root ObjectNode. Each object node holds a NullNode placeholder until BeforeExpand or
 * ExpandUptoNode calls FillNode, which replaces it with element, referenced-object and
 * child-collection nodes. What FillNode adds depends on the owning tree's ShowElementNode,
 * ShowChildNodes and SkipSort, so set those before nodes are expanded; filled nodes keep their
 * contents until the tree is rebuilt. Nodes are owner-drawn: element nodes get their data type in
 * gray, aliased objects get their real name, and plain objects are bold.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.BaseControls.Common;
using DrawMode=System.Windows.Forms.TreeViewDrawMode;
using IMetaElement=Selmerel.Core.IMetaElement;
using IMetaObject=Selmerel.Core.IMetaObject;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Rules mapping tree.
    /// </summary>
    public class ObjectTree : TreeViewBase, IObjectTree
    {
        /// <summary>
        /// These names are both the keys in the image list built by AddObjectNodeImages and the
        /// ImageKey values the node classes assign, so renaming one changes which icon a node
        /// shows.
        /// </summary>
        public const string ELEMENT_NAME = "Column";
        public const string COMPOSITE_COMPONENT_NAME = "CompositeFieldComponent";
        public const string OBJECT_NAME = "Table";
        public const string REF_OBJECT_NAME = "Ref";
        public const string CHILD_OBJECT_NAME = "Child";

        #region Node Classes

        public class BaseNode : TreeNode
        {
            public BaseNode(string text) : base(text) {}
        }

        /// <summary>
        /// Placeholder child that gives an unfilled object node its expand glyph; NeedsFilling
        /// looks for it and FillNode removes it.
        /// </summary>
        public class NullNode : BaseNode
        {
            public NullNode() : base("Null") {}
        }

        /// <summary>
        /// Leaf node for one element of an object; Meta is the element itself, and
        /// GetElementDataTypeText uses it to find the data type when the parent is sequence-based.
        /// </summary>
        public class ElementNode : BaseNode
        {
            public ElementNode(string text, IMetaElement meta) : base(text)
            {
                Meta = meta;
                ImageKey = SelectedImageKey = ELEMENT_NAME;
            }

            public string ErrorText;
            public IMetaElement Meta;

            /// <summary>
            /// Gives the owning object's metadata, taken from the parent node; null when the node
            /// is a root or its parent is not an ObjectNode.
            /// </summary>
            public IMetaObject Container
            {
                get
                {
                    if (this.Parent != null && this.Parent is ObjectNode)
                    {
                        return ((ObjectNode)this.Parent).Meta;
                    }
                    return null;
                }
            }
        }

        /// <summary>
        /// Node for a metadata object whose children are created only on first expansion; SkipSort
        /// decides whether elements and children keep their source order or are sorted by name.
        /// </summary>
        public class ObjectNode : BaseNode
        {
            public IMetaObject Meta;
            public bool SkipSort;

            public ObjectNode(string text, IMetaObject meta) : base(text)
            {
                Meta = meta;
                ImageKey = SelectedImageKey = OBJECT_NAME;
                // The placeholder keeps the expand glyph visible before any children exist, and it
                // is what NeedsFilling checks for.
                Nodes.Add(new NullNode());
            }

            public bool NeedsFilling
            {
                // True only while the placeholder is the lone child; once FillNode clears it this
                // stays false even if the fill added nothing, so a node is filled once per tree
                // build.
                get { return Nodes.Count == 1 && Nodes[0] is NullNode; }
            }

            public void FillNode()
            {
                // Takes the display options from the owning TreeView, so the node must already
                // belong to an ObjectTree or another IObjectTree when this runs.
                FillNode(TreeView as IObjectTree);
            }

            public void FillNode(IObjectTree tree)
            {
                // BeginUpdate and EndUpdate stop repainting while nodes are cleared and added;
                // both are skipped when the node is not attached to a tree.
                if (TreeView != null) TreeView.BeginUpdate();
                Nodes.Clear();

                // Objects that expose an ordered node sequence are filled in that order; all
                // others are filled with elements, then referenced objects, then children.
                if (Meta is ISupportsNodeSequence)
                {
                    FillNodeWithSequence(tree);
                }
                else
                {
                    FillElementReferencedChildren(tree);
                }

                if (TreeView != null) TreeView.EndUpdate();
            }

            private void FillElementReferencedChildren(IObjectTree tree)
            {
                // Elements come first, then referenced objects, then child collections, and this
                // is the order the user sees under the node.
                if (tree.ShowElementNode) AddElements();
                AddParentAndReferenced();
                if (tree.ShowChildNodes) AddChildren();
            }

            private void FillNodeWithSequence(IObjectTree tree)
            {
                // sequence-based nodes should be re-entered multiple times, e.g. config mappings
                if (Meta is INeedsExpanding)
                {
                    ((INeedsExpanding)Meta).Expand();
                }

                // Entries are added in sequence order and SkipSort is not consulted. Elements
                // become ElementNodes, objects with cardinality become child or referenced nodes,
                // and entries of neither kind are ignored.
                foreach (var node in ((ISupportsNodeSequence)Meta).Nodes)
                {
                    if(node is IMetaElement)
                    {
                        if (tree.ShowElementNode) AddElement(node as IMetaElement);
                    }
                    else if (node is ISupportsCardinality)
                    {
                        // For example MaxOccurs 1 gives a referenced node named after the object,
                        // while any other value, such as 5, gives a child-collection node.
                        if (((ISupportsCardinality)node).MaxOccurs != 1)
                        {
                            if (tree.ShowChildNodes) AddChild(node as IMetaObject);
                        }
                        else
                        {
                            AddReferenced(node as IMetaObject);
                        }
                    }
                }
            }

            private void AddChildren()
            {
                if (Meta.Children == null) return;
                var exp = Meta as INeedsExpanding;
                // Expand runs before the children are copied into a list, so objects it adds are
                // included; a null Children returns before Expand is called.
                if (exp != null) exp.Expand();

                var children = Meta.Children.Cast<IMetaObject>().ToList();
                if (SkipSort)
                {
                    foreach (var child in children)
                    {
                        AddChild(child);
                    }
                }
                else
                {
                    // OrderBy on Name is stable, so children Orders, Address, Items appear as
                    // Address, Items, Orders, and equal names keep their source order.
                    foreach (var child in children.OrderBy(o => o.Name))
                    {
                        AddChild(child);
                    }
                }
            }

            private void AddChild(IMetaObject child)
            {
                Nodes.Add(new ChildObjectNode(child.Name, Meta, child));
            }

            // Extracted this method to ensure the load order of elements
            private void AddElements()
            {
                // Uses the same ordering rule as AddChildren: source order with SkipSort,
                // otherwise sorted by name.
                var elements = Meta.Elements.Cast<IMetaElement>().ToList();
                if (SkipSort)
                {
                    foreach (var element in elements)
                    {
                        AddElement(element);
                    }
                }
                else
                {
                    foreach (var element in elements.OrderBy(o => o.Name))
                    {
                        AddElement(element);
                    }
                }
            }

            private void AddElement(IMetaElement element)
            {
                var node = new ElementNode(element.Name, element);
                // A '$' in the name marks a composite field component and swaps in that icon, e.g.
                // for an element named Address$City.
                if (element.Name.Contains("$"))
                {
                    node.ImageKey = node.SelectedImageKey = COMPOSITE_COMPONENT_NAME;
                }
                Nodes.Add(node);
            }

            private int IndexByText(string text)
            {
                foreach (TreeNode node in Nodes)
                {
                    if (node.Text == text) return Nodes.IndexOf(node);
                }
                return -1;
            }

            private void AddParentAndReferenced()
            {
                if (Meta.Referenced == null) return;
                var exp = Meta as INeedsExpanding;
                if (exp != null) exp.Expand();

                for(int i = 0; i < Meta.Referenced.Count; i ++)
                {
                    var referenced = Meta.Referenced[i];
                    var alias = Meta.Referenced.GetAlias(i);
                    // A non-empty alias at the same index wins. For example, referenced object
                    // Customer with alias BillTo shows as BillTo, and DrawNode then appends
                    // (Customer) because text and meta name differ.
                    var effectiveName = string.IsNullOrEmpty(alias) ? referenced.Name : alias;
                    AddReferenced(referenced, effectiveName);
                }
            }

            private void AddReferenced(IMetaObject referenced, string alias = null)
            {
                // Sequence-based filling passes no alias, so the object's own name is used there.
                var fldName = alias ?? referenced.Name;
                
                Nodes.Add(new ReferencedObjectNode(fldName, Meta, referenced));
            }
        }

        /// <summary>
        /// Node for a child collection. It is still an ObjectNode with its own placeholder, so it
        /// can be expanded further, and ParentMeta keeps the object it was listed under.
        /// </summary>
        public class ChildObjectNode : ObjectNode
        {
            public IMetaObject ParentMeta;
            public ChildObjectNode(string text, IMetaObject parent, IMetaObject child) : base(text, child)
            {
                ParentMeta = parent;
                ImageKey = SelectedImageKey = CHILD_OBJECT_NAME;
            }
        }

        /// <summary>
        /// Container is the object under which the reference was listed, while Meta, set by the
        /// base constructor, is the referenced object.
        /// </summary>
        public class ReferencedObjectNode : ObjectNode
        {
            public IMetaObject Container;

            public ReferencedObjectNode(string text, IMetaObject container, IMetaObject referenced) : base(text, referenced)
            {
                Container = container;
                ImageKey = SelectedImageKey = REF_OBJECT_NAME;
            }
        }

        #endregion
        /// <summary>
        /// Bold copy of the control font taken at construction; changing Font later does not update
        /// it.
        /// </summary>
        private readonly Font _ObjectNodeFont;
        private NetContext _NetContext;
        private NodeOrder _NodeOrder;
        private ImageList _imageList;

        /// <summary>
        /// Copied into each root when it is created and into each object node just before it fills,
        /// so a change affects only nodes filled afterwards.
        /// </summary>
        public bool SkipSort { get; set; }

        private bool _ShowDataTypes = true;

        public ObjectTree()
        {
            InitializeComponent();
            // In the designer this return skips owner drawing and the expansion handler, so both
            // are active only at run time.
            if (DesignMode) return;
            DrawMode = DrawMode.OwnerDrawText;
            // FullPath, and so SelectedPath, joins node texts with this separator, e.g.
            // Order.Lines.Product; ExpandUptoNode splits paths on it.
            PathSeparator = ".";
            DrawNode += ObjectTree_DrawNode;
            BeforeExpand += ObjectTree_BeforeExpand;
            _ObjectNodeFont = new Font(Font, FontStyle.Bold);
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public NetContext NetContext
        {
            get { return _NetContext; }
            set
            {
                // The image list is created on the first assignment and reused after that.
                if (_imageList == null)
                    CreateImageList();
                _NetContext = value;
                // Every assignment, even of the same context, clears and rebuilds all roots and
                // drops their filled contents.
                BuildTree();
            }
        }

        public NodeOrder NodeOrder
        {
            get { return _NodeOrder; }
            set
            {
                if (_NodeOrder == value) return;
                _NodeOrder = value;
                // Reassigning the current context is how a change of order triggers a full
                // rebuild.
                NetContext = NetContext;
            }
        }

        public string SelectedPath
        {
            get
            {
                if (SelectedNode != null) return SelectedNode.FullPath;
                return string.Empty;
            }
        }

        public bool ShowDataTypes
        {
            get { return _ShowDataTypes; }
            set
            {
                _ShowDataTypes = value;
                // Only a repaint is needed, because the data type text is computed at draw time.
                Invalidate();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowParentNode { get; set; }

        public bool ShowElementNode { get; set; } = true;

        public bool ShowChildNodes { get; set; } = true;

        protected override void OnBeforeLabelEdit(NodeLabelEditEventArgs e)
        {
            // Label editing is always cancelled, so users cannot change the node texts that path
            // lookups match against.
            e.CancelEdit = true;
        }

        private void ObjectTree_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            var elem = e.Node as ObjectNode;
            // Object nodes without metadata are left undrawn by this handler.
            if (elem != null && elem.Meta == null) return;

            var obj = (e.Node as ObjectNode);
            // Object nodes whose text differs from the object's name, such as aliased references,
            // are drawn plainly with the real name in gray, e.g. BillTo(Customer). __Parent nodes
            // get the same treatment even when the names match.
            if (obj != null && (obj.Text == "__Parent" || obj.Text != obj.Meta.Name))
            {
                var metaName = obj.Meta != null ? "(" + obj.Meta.Name + ")" : string.Empty;
                PaintNode(e, metaName);
                return;
            }

            // Other object nodes get the bold style; everything else, including elements and
            // placeholders, goes to the data-type painter.
            if (e.Node is ObjectNode)
            {
                PaintObjectNode(e);
                return;
            }

            var dataType = GetElementDataTypeText(e.Node);
            PaintNode(e, dataType);
        }

        protected virtual void PaintObjectNode(DrawTreeNodeEventArgs e)
        {
            Font font;
            // The bold font is dropped while the node is selected, and the text turns white only
            // when the node is both selected and focused.
            if ((e.State & TreeNodeStates.Selected) == TreeNodeStates.Selected)
            {
                font = Font;
            }
            else
            {
                font = _ObjectNodeFont;
            }

            var foreColor = (e.State & TreeNodeStates.Selected) == TreeNodeStates.Selected &&
                            (e.State & TreeNodeStates.Focused) == TreeNodeStates.Focused ?
                            Brushes.White :
                            Brushes.DarkBlue;

            e.Graphics.DrawString(e.Node.Text, font, foreColor, new PointF(e.Bounds.Location.X, e.Bounds.Location.Y));
        }

        protected virtual void PaintNode(DrawTreeNodeEventArgs e, string dataType)
        {
            // Measuring with the same font places the gray data type right after the text, e.g. at
            // X + 42 when the text is 42 pixels wide.
            var size = e.Graphics.MeasureString(e.Node.Text, Font);
            
            var foreColor = (e.State & TreeNodeStates.Selected) == TreeNodeStates.Selected &&
                            (e.State & TreeNodeStates.Focused) == TreeNodeStates.Focused ?
                            Brushes.White :
                            Brushes.Black;
            e.Graphics.DrawString(e.Node.Text, Font, foreColor, new PointF(e.Bounds.Location.X, e.Bounds.Location.Y));
            if (!string.IsNullOrEmpty(dataType))
            {
                e.Graphics.DrawString(dataType, Font, Brushes.Gray, new PointF(e.Bounds.Location.X + size.Width, e.Bounds.Location.Y));
            }
        }

        protected string GetElementDataTypeText(TreeNode node)
        {
            // An empty string makes PaintNode draw the node text alone.
            if (!ShowDataTypes) return string.Empty;
            var dataType = node.Text;
            var objNode = node.Parent as ObjectNode;
            if (objNode != null)
            {
                var parent = objNode.Meta;
                if (parent != null)
                {
                    var index = -1;
                    var parentWithSeq = parent as ISupportsNodeSequence;
                    var elNode = node as ElementNode;
                    // Sequence-based parents are searched by element identity; other parents are
                    // searched by element name through Elements.IndexOf.
                    var searchBySequence = parentWithSeq != null && elNode != null;
                    if (searchBySequence)
                    {
                        index = parentWithSeq.Nodes.IndexOf(elNode.Meta);
                    }
                    else
                    {
                        index = parent.Elements.IndexOf(dataType);
                    }

                    if (index >= 0)
                    {
                        IMetaElement el = null;
                        if (searchBySequence)
                        {
                            el = (IMetaElement) parentWithSeq.Nodes[index];
                        }
                        else
                        {
                            el = parent.Elements[index];
                        }
                        // A found element produces text such as (String), which is drawn after the
                        // name.
                        dataType = string.Format("({0})", el.DataType);
                    }
                }
            }
            return dataType;
        }

        private void ObjectTree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            // Fills only while the placeholder is the sole child. SkipSort is copied first so the
            // fill uses the tree's current setting, and NodeFilled is raised once the children
            // exist.
            if (e.Node is ObjectNode && ((ObjectNode)e.Node).Meta != null && ((ObjectNode)e.Node).NeedsFilling)
            {
                var objNode = e.Node as ObjectNode;
                objNode.SkipSort = SkipSort;
                objNode.FillNode();
                RaiseNodeFilled(objNode);
            }
        }

        /// <summary>
        /// Raised from BeforeExpand or ExpandUptoNode after an object node's children are created;
        /// the event args carry the filled node.
        /// </summary>
        public event EventHandler<TreeViewEventArgs> NodeFilled;

        private void RaiseNodeFilled(TreeNode node)
        {
            if (NodeFilled != null)
                NodeFilled(this, new TreeViewEventArgs(node));
        }

        /// <summary>
        /// 32-bit colour depth keeps the icons' alpha. The list is stored in the field, which marks
        /// it as created, and in ImageList for drawing.
        /// </summary>
        protected virtual void CreateImageList()
        {
            var imageList = new ImageList();
            imageList.ColorDepth = ColorDepth.Depth32Bit;
            AddObjectNodeImages(imageList);
            ImageList = _imageList = imageList;
        }

        /// <summary>
        /// Adds each node icon under its key, so any ImageList passed in gets the same keys the
        /// node classes assign.
        /// </summary>
        public static void AddObjectNodeImages(ImageList imageList)
        {
            // NOTE: Order of added images should comform to key const values - used to assign image keys for nodes

            imageList.Images.Add(ELEMENT_NAME, WinFormsIconManager.GetImage(Localizable.Images.RuleElement16));
            imageList.Images.Add(COMPOSITE_COMPONENT_NAME, WinFormsIconManager.GetImage(Localizable.Images.RuleSubElement16));
            imageList.Images.Add(OBJECT_NAME, WinFormsIconManager.GetImage(Localizable.Images.RuleObject16));
            imageList.Images.Add("__Parent", WinFormsIconManager.GetImage(Localizable.Images.RuleParentObject16));
            imageList.Images.Add(REF_OBJECT_NAME, WinFormsIconManager.GetImage(Localizable.Images.RuleReferencedObject16));
            imageList.Images.Add(CHILD_OBJECT_NAME, WinFormsIconManager.GetImage(Localizable.Images.RuleObjectCollection16));
        }

        /// <summary>
        /// Finds a node with specific data member.
        /// </summary>
        /// <param name="path">Path to search for</param>
        /// <remarks>
        /// Assumptions:
        /// item at 0th index in path = root item of this tree
        /// path indices >= 1 are the rule objects/rule sub objects
        /// </remarks>
        public TreeNode FindNode(ObjectPath path)
        {
            // Gives null for a null or empty path, an empty tree, a first root that is not an
            // ObjectNode, or a first segment that does not match the first root's text; only
            // Nodes[0] is checked, even when there are several roots.
            if (path == null) return null;
            if (Nodes.Count == 0) return null;
            if (! (Nodes[0] is ObjectNode)) return null;
            if (path.Nodes.Count == 0) return null;
            if (Nodes[0].Text != path.Nodes[0].Name) return null;
            return FindNode(Nodes[0], path, 1);
        }

        /// <summary>
        /// Matches one segment per level against child texts and takes the first match; e.g. Order,
        /// Lines, Product finds Lines under Order, then Product under Lines. Unfilled nodes hold
        /// only the placeholder, so paths into unexpanded parts return null.
        /// </summary>
        private TreeNode FindNode(TreeNode node, ObjectPath path, int startAt)
        {
            if (path.Nodes.Count == startAt)
            {
                //path is found
                return node;
            }

            var currPath = path.Nodes[startAt];
            foreach (TreeNode curr in node.Nodes)
            {
                if (curr.Text == currPath.Name)
                {
                    return FindNode(curr, path, startAt + 1);
                }
            }
            return null;
        }

        /// <summary>
        /// Recursively traverse through the list of nodes seperated by PathSeparator 
        /// and forces nodes to build up the tree if they are not yet expanded
        /// </summary>
        /// <param name="nodePath">A dot seperated path of nodes</param>
        public void ExpandUptoNode(string nodePath)
        {
            if(string.IsNullOrEmpty(nodePath)) return;

            // BeginUpdate sits inside the try, so the finally's EndUpdate also runs on the early
            // returns below.
            try
            {
                BeginUpdate();
                // Empty segments are dropped, so Order..Lines is treated as Order.Lines.
                var path = nodePath.Split(new[] { PathSeparator }, StringSplitOptions.RemoveEmptyEntries);

                if (path == null || path.Length == 0)
                    return;

                if (Nodes.Count == 0)
                    return;

                // node holds the node matched for the previous prefix; it starts at the first
                // root, which is the node filled if the first prefix is missing.
                var node = Nodes[0];
                for (var i = 0; i < path.Length; i++)
                {
                    // Builds the prefix of the first i+1 segments; for Order.Lines.Product the
                    // loop looks up Order, then Order.Lines, then Order.Lines.Product.
                    var sb = new StringBuilder();

                    for (var j = 0; j <= i; j++)
                    {
                        if (j > 0) sb.Append(".");
                        sb.Append(path[j]);
                    }

                    // A missing prefix may mean the previously matched node still holds its
                    // placeholder, so that node is filled and NodeFilled raised before the second
                    // lookup.
                    if (base.FindNode(sb.ToString()) == null)
                    {
                        if (node is ObjectNode && ((ObjectNode)node).Meta != null && ((ObjectNode)node).NeedsFilling)
                        {
                            ObjectNode objNode = node as ObjectNode;
                            objNode.SkipSort = SkipSort;
                            objNode.FillNode();
                            RaiseNodeFilled(node);
                        }
                    }

                    // If the prefix is still not found, node becomes null; later iterations cannot
                    // fill it, so the rest of the path is not expanded.
                    node = base.FindNode(sb.ToString());

                    // Expand raises BeforeExpand, which fills the node if it still holds its
                    // placeholder.
                    if (node != null) node.Expand();
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        protected virtual void BuildTree()
        {
            // Roots follow the context's enumeration order and are not sorted; a null context
            // leaves the tree empty.
            Nodes.Clear();
            if (NetContext == null) return;
            foreach (NetContextEntry entry in NetContext)
            {
                // A non-empty ObjectName overrides the meta name, so a root can show an alias,
                // which DrawNode then marks with the real name.
                var objectName = string.IsNullOrEmpty(entry.ObjectName) ? entry.Meta.Name : entry.ObjectName; 
                AddContextObject(objectName, entry.Meta);
            }
        }

        private void AddContextObject(string objectName, IMetaObject meta)
        {
            // Roots take SkipSort here because they are created before any expansion copies it.
            var node = new ObjectNode(objectName, meta) { SkipSort = SkipSort };
            node.ImageKey = node.SelectedImageKey = OBJECT_NAME;
            Nodes.Add(node);
        }

        #region Component Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
